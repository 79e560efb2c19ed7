using System;
using StandInServer;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Tests against the server stand-in: each starts in a clean world (Host.Reset, which also gives it a fresh
    /// persistent folder for its files) with the server started, and stops the server when it ends.
    /// </summary>
    public abstract class ServerTests : IDisposable
    {
        protected readonly BackendServer server = new BackendServer();
        protected readonly string baseUrl;

        protected ServerTests()
        {
            Host.Reset();
            baseUrl = server.Start();
        }

        public void Dispose() => server.Dispose();
    }
}
