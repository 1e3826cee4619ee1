using System;
using System.Diagnostics;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Writes the name and the elapsed milliseconds to Debug when disposed.
    /// </summary>
    public class MeasureExecutionTime : IDisposable
    {
        private readonly string name;
        private readonly Stopwatch stopwatch;

        public MeasureExecutionTime(string name)
        {
            this.name = name;
            stopwatch = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            stopwatch.Stop();
            Debug.WriteLine($"{name}: {stopwatch.ElapsedMilliseconds} ms");
        }
    }
}
