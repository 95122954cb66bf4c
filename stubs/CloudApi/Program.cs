// Runs the cloud web API stand-in on its own, bound to 127.0.0.1:
//     dotnet run --project stubs/CloudApi -- --port 5080
// then point the clients at it with BACKEND_CLOUD_URL=http://127.0.0.1:5080/
using System;
using System.Globalization;

namespace CloudApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            int index = Array.IndexOf(args, "--port");
            if (index >= 0 && index + 1 < args.Length)
            {
                port = int.Parse(args[index + 1], CultureInfo.InvariantCulture);
            }

            using var server = new CloudApiServer(port);
            server.Start();
            Console.WriteLine($"Cloud web API stand-in listening on {server.BaseUrl} (BACKEND_CLOUD_URL={server.BaseUrl}); Ctrl+C stops it.");
            server.WaitForShutdown();
        }
    }
}
