/*
 * Builds and owns two HttpClient instances, one for the classic interface and one for the core
 * interface. Their base addresses come from the environment enum, from an environment variable
 * that overrides it, or from localhost ports in the internal constructor. Callers send requests
 * through the two properties. Dispose releases both clients and clears the properties, so they
 * read null afterward.
 */
using System;
using System.Net.Http;

namespace SytaTra.Clients
{
    public class SelmeDex : IDisposable
    {
        private bool disposedValue;

        public HttpClient ClassicApiClient { get; private set; }

        public HttpClient CoreApiClient { get; private set; }

        public SelmeDex(FSXLiveEnvironment environment)
        {
            ClassicApiClient = new HttpClient();
            CoreApiClient = new HttpClient();

            // An enum value outside these four cases matches no branch, so both BaseAddress
            // properties stay null unless the environment variable below supplies one.
            switch (environment)
            {
                case FSXLiveEnvironment.Development:
                    ClassicApiClient.BaseAddress = new Uri("https://classicapi-dev.example");
                    CoreApiClient.BaseAddress = new Uri("https://coreapi-dev.example");
                    break;

                case FSXLiveEnvironment.Test:
                    ClassicApiClient.BaseAddress = new Uri("https://classicapi-test.example");
                    CoreApiClient.BaseAddress = new Uri("https://coreapi-test.example");
                    break;

                case FSXLiveEnvironment.Staging:
                    ClassicApiClient.BaseAddress = new Uri("https://classicapi-staging.example");
                    CoreApiClient.BaseAddress = new Uri("https://coreapi-staging.example");
                    break;

                case FSXLiveEnvironment.Production:
                    ClassicApiClient.BaseAddress = new Uri("https://classicapi.example");
                    CoreApiClient.BaseAddress = new Uri("https://coreapi.example");
                    break;
            }
            // BACKEND_CLOUD_URL, when set, points both interfaces at that address instead.
            if (Environment.GetEnvironmentVariable("BACKEND_CLOUD_URL") is string cloudUrl) { ClassicApiClient.BaseAddress = CoreApiClient.BaseAddress = new Uri(cloudUrl); }
        }

        // Makes it possible to use the FSX API locally (when debugging/developing)
        internal SelmeDex(int classicPort, int corePort)
        {
            // This constructor skips both the environment switch and the environment variable. For
            // example, ports 5000 and 5001 give plain-HTTP base addresses on localhost at those
            // two ports.
            ClassicApiClient = new HttpClient { BaseAddress = new Uri($"http://localhost:{classicPort}") };
            CoreApiClient = new HttpClient { BaseAddress = new Uri($"http://localhost:{corePort}") };
        }

        public void Dispose()
        {
            // The flag turns a second call into a no-op; without it, a second call would
            // dereference the properties already set to null.
            if (!disposedValue)
            {
                ClassicApiClient.Dispose();
                ClassicApiClient = null;

                CoreApiClient.Dispose();
                CoreApiClient = null;

                disposedValue = true;
            }
        }
    }
}
