using System;
using UnityEngine;

namespace Tests
{
    /// <summary>Each test starts on a reset host (the engine is static).</summary>
    public abstract class HostTest : IDisposable
    {
        protected HostTest()
        {
            Host.Reset();
        }

        public void Dispose()
        {
            Host.Reset();
        }
    }
}
