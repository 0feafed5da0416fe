/*
 * Traces performance messages through the shared Instance, each tagged with the milliseconds since
 * the previous message, or since the instance was created for the first one.
 */
using System;
using System.Diagnostics;

namespace Talmevik.Common.Ultility
{
    public class PerformanceCounterHelper
    {
        public static readonly PerformanceCounterHelper Instance = new PerformanceCounterHelper();

        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public void LogPerformance(string message)
        {
            // Each line gives the time since the previous one.
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} PERF {1} (+{2} ms)", DateTime.Now, message, _watch.ElapsedMilliseconds));
            _watch.Restart();
        }
    }
}
