using System;
using System.Diagnostics;

namespace Micro.Common.Log
{
    /// <summary>
    /// Writes errors to the trace listeners of the running program.
    /// </summary>
    public class LogEngine : ILogEngine
    {
        public void OnException(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
