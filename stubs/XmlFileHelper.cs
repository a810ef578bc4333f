// Stand-in for the GenLib.Utils XML file helper, which can't be had: objects are written with
// XmlSerializer and the bytes are encrypted for the current user with ProtectedData.
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace GenLib.Utils
{
    public static class XmlFileHelper
    {
        /// <summary>
        /// Returns null when the file is missing.
        /// </summary>
        public static T LoadFromXmlEncrypted<T>(string path) where T : class
        {
            if (!File.Exists(path))
                return null;

            var bytes = ProtectedData.Unprotect(File.ReadAllBytes(path), null, DataProtectionScope.CurrentUser);
            using (var stream = new MemoryStream(bytes))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static void SaveToXmlEncrypted<T>(string path, T obj)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllBytes(path, ProtectedData.Protect(stream.ToArray(), null, DataProtectionScope.CurrentUser));
            }
        }
    }
}
