using System;
using System.IO;

namespace MLFrameWork
{
    /// <summary>
    /// Appends one timed line per call to Logger.Log, beside the program's Exceptions.Log.
    /// </summary>
    public static class Logger
    {
        static readonly string logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ML AWG", "Log", "Logger.Log");
        static readonly object sync = new object();

        public static void Info(string message) { Write("INFO", message); }
        public static void Warning(string message) { Write("WARNING", message); }
        public static void Exception(string message) { Write("EXCEPTION", message); }
        public static void Exception(System.Exception exception) { Write("EXCEPTION", exception.ToString()); }

        static void Write(string level, string message)
        {
            // The program calls this from its own error handlers, so a failed write is dropped
            // rather than thrown back into them.
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                    File.AppendAllText(logFile, "[" + DateTime.Now.ToString("F") + "] [" + level + "] " + message + Environment.NewLine);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
