/*
 * Contract for a sink that records exceptions; LogEngine traces them as errors.
 */
using System;

namespace Micro.Common.Log
{
    public interface ILogEngine
    {
        void OnException(Exception ex);
    }
}
