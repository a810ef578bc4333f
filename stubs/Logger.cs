// Stand-in for the GenLib.Utils logger, which can't be had: it writes each entry as one
// timestamped line with its level and source to standard error.
using System;

namespace GenLib.Utils
{
    public static class Logger
    {
        public static void Info(string source, string message) { Write("INFO", source, message); }

        public static void Warn(string source, string message) { Write("WARN", source, message); }

        public static void Error(string source, string message) { Write("ERROR", source, message); }

        public static void Debug(string source, string message) { Write("DEBUG", source, message); }

        static void Write(string level, string source, string message)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-5} [{2}] {3}", DateTime.Now, level, source, message);
        }
    }
}
