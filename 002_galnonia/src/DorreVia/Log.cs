/*
 * Appends each error to a file named after the current day in LogDir. Each entry holds a
 * timestamp, the message and the exception's text. One lock makes callers on different threads
 * write one at a time.
 */
using System;
using System.IO;

namespace DorreVia
{
    /// <summary>
    /// Writes errors to a daily file in the log folder given to ArbSync.Initialize. Never throws.
    /// </summary>
    internal static class Log
    {
        private static string strLogDir = "";
        private static object objLock = new object();

        internal static string LogDir
        {
            get { return strLogDir; }
            set { strLogDir = value; }
        }

        internal static void LogError(string Message, Exception ex)
        {
            try
            {
                lock (objLock)
                {
                    // Called on every write, so the folder is created if it is missing and left as
                    // it is when it exists.
                    Directory.CreateDirectory(strLogDir);
                    // The day in the name is written as yyyyMMdd, so each day starts a new file.
                    // Each entry is the time and message on one line, then ex.ToString() with its
                    // stack trace.
                    File.AppendAllText(Path.Combine(strLogDir, "Error_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + Message + Environment.NewLine + ex + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
