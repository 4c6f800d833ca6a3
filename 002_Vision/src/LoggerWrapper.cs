/*
 * Forwards a log path to the native logger library's initLoggerPath export through P/Invoke with
 * the cdecl convention.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision
{

    // C# DLL wrapper for logger.dll
    public class LoggerWrapper
    {
        // API từ logger.dll
        [DllImport(DLLPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "initLoggerPath")]
        private static extern IntPtr SetPath(string path);
        private const string DLLPath =  "lib\\logger.dll";
        public static void SetLoggerPath(string path)
        {
            // The returned pointer is ignored.
            SetPath(path);
        }
    }
}
