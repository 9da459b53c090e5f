/*
 * Helpers that every part of the suite shares: the application log and the name of the method
 * that logs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace talnenia.Common
{
    public static class CommonUtil
    {
        private static readonly object logLock = new object();

        /// <summary>The name of the method that calls this one.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethodName()
        {
            var method = new StackFrame(1).GetMethod();
            return method == null ? string.Empty : method.DeclaringType?.Name + "." + method.Name;
        }

        public static void Log(string message)
        {
            Log(message, string.Empty, string.Empty);
        }

        public static void Log(string message, Exception ex)
        {
            Log(message, ex?.ToString(), string.Empty);
        }

        /// <summary>Appends one line to the application log; a log that can't be written is skipped.</summary>
        public static void Log(string message, string detail, string source)
        {
            try
            {
                lock (logLock)
                {
                    string file = AppProperties.Instance.AppLogFile;
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2} {3}{4}", DateTime.Now, source, message, detail, Environment.NewLine));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Has the form of Controller.ExternalLogger.</summary>
        public static int ExternalLog(string message, int category, int priority)
        {
            Log(message);
            return 0;
        }

        /// <summary>Has the form of Controller.ExternalExceptionLogger.</summary>
        public static int ExternalExceptionLog(string message, Exception ex, int category, int priority, bool isSilent = true)
        {
            Log(message, ex);
            return 0;
        }
    }
}
