using System;
using System.IO;
using System.Xml.Serialization;

namespace WeighbridgeModule
{
    internal static class Program
    {
        /// <summary>The folder of the cache and the ticket number file.</summary>
        public static string AppDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WeighbridgeModule");

        public static Settings Settings { get; set; } = LoadSettingsFile<Settings>("Settings.xml");

        public static InstallationSettings InstallationSettings { get; set; } = LoadSettingsFile<InstallationSettings>("InstallationSettings.xml");

        /// <summary>
        /// Reads a settings file beside the program; a missing file gives the defaults.
        /// </summary>
        static T LoadSettingsFile<T>(string fileName) where T : new()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(path))
                return new T();
            using (var stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
