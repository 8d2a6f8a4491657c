using System;
using System.Diagnostics;

namespace Micro.Common.Log
{
    /// <summary>
    /// Traces one call: its input when it begins, its output and duration when it ends, and any
    /// exception in between.
    /// </summary>
    public class LogModel<TIn, TOut>
    {
        private readonly Stopwatch watch = new Stopwatch();

        public TIn Input { get; set; }
        public TOut Output { get; set; }

        public void BeginLog()
        {
            watch.Restart();
            Trace.TraceInformation("Begin {0}", Input);
        }

        public void EndLog()
        {
            watch.Stop();
            Trace.TraceInformation("End {0} after {1} ms", Output, watch.ElapsedMilliseconds);
        }

        public void ExceptionLog(Exception ex)
        {
            new LogEngine().OnException(ex);
        }
    }
}
