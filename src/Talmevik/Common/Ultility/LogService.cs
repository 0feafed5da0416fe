/*
 * Writes timestamped ERROR and FATAL lines through Trace, so they reach whatever trace listeners
 * are set up; Error is static, while Fatal goes through the shared Logger instance.
 */
using System;
using System.Diagnostics;

namespace Talmevik.Common.Ultility
{
    public class LogService
    {
        public static readonly LogService Logger = new LogService();

        public static void Error(string message, Exception ex)
        {
            Write("ERROR", message, ex);
        }

        public void Fatal(Exception ex)
        {
            Write("FATAL", string.Empty, ex);
        }

        private static void Write(string level, string message, Exception ex)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}", DateTime.Now, level, message, ex));
        }
    }
}
