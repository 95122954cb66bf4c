using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SegmentAnalytics;
using Xunit;
using Zenlanix.Coordinators;
using Zenlanix.Networking;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class AnalyticsAndCrashReportingTests
    {
        private readonly AppScene _app;

        public AnalyticsAndCrashReportingTests(AppScene app) { _app = app; }

        [Fact]
        public void The_app_identifies_the_player_and_tracks_events_with_its_context()
        {
            // The analytics client writes each event it sends to the file this variable names, one
            // JSON object per line. The test reads that file back rather than watching the
            // network.
            var record = Environment.GetEnvironmentVariable("SEGMENT_RECORD_FILE");
            // Earlier tests may already have written lines. Counting them first means only this
            // test's events are read back, and a missing file counts as zero.
            var before = File.Exists(record) ? File.ReadAllLines(record).Length : 0;
            var userGuid = Guid.NewGuid().ToString();
            _app.Main(() =>
            {
                var analytics = _app.Scene.Context.Container.Resolve<AnalyticsCoordinator>();
                analytics.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Identify, userGuid, new AnalyticsIdentifyLoginData { username = "analytics-player" });
                analytics.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Average Enabled - Pro", new AnalyticsTrackData());
            });

            // The Assert.Single checks below fail if either call sent its event twice.
            var events = File.ReadAllLines(record).Skip(before).Select(JObject.Parse).ToList();
            var identify = Assert.Single(events, e => (string)e["type"] == "identify");
            Assert.Equal(userGuid, (string)identify["userId"]);
            Assert.Equal("analytics-player", (string)identify["traits"]["username"]);
            var track = Assert.Single(events, e => (string)e["type"] == "track");
            Assert.Equal("Average Enabled - Pro", (string)track["event"]);
            Assert.Equal(userGuid, (string)track["userId"]);
            // The app's own context plugin builds each event's context.
            Assert.NotNull(track["context"]["app"]);
        }

        [Fact]
        public void With_a_DSN_set_a_logged_error_reaches_it_with_the_player_and_the_environment()
        {
            using var listener = new EnvelopeListener();
            var userGuid = Guid.NewGuid().ToString();
            var marker = "crash report " + Guid.NewGuid();
            // The DSN points at the local listener, so a report is posted here and not to a remote
            // server. It is cleared in finally so later tests start without crash reporting.
            Environment.SetEnvironmentVariable(Sentry.Unity.SentryInitialization.DsnSetting, $"http://publickey@127.0.0.1:{listener.Port}/1");
            try
            {
                _app.Main(() =>
                {
                    using (Host.BootstrapScene.StartCrashReporting())
                    {
                        // The user is set before the error is logged, so the report for the marker
                        // carries this player's id.
                        _app.Scene.Context.Container.Resolve<SentryCoordinator>().SetSentryUser(userGuid, "crash-player", "crash-player@example.test");
                        Zenlanix.Tools.Logger.LogError(marker);
                    }
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable(Sentry.Unity.SentryInitialization.DsnSetting, null);
            }

            // The queue is read once, right after Main returns, with no waiting, so an envelope
            // posted later is not seen. Other envelopes may also arrive; only the one holding this
            // run's marker is checked.
            var envelope = listener.Received.FirstOrDefault(body => body.Contains(marker));
            Assert.NotNull(envelope);
            Assert.Contains(userGuid, envelope);
            Assert.Contains("\"environment\":\"" + Routing.GetEnvironment() + "\"", envelope);
        }

        /// <summary>Takes what is posted to it on 127.0.0.1 (the DSN's host) and answers 200.</summary>
        private sealed class EnvelopeListener : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
            public readonly int Port;

            public EnvelopeListener()
            {
                // Port 0 lets the system pick a free port. The probe is stopped so HttpListener
                // can bind that port, and another process could take it in between.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                _listener.Start();
                Task.Run(async () =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        // Close makes GetContextAsync throw, and the throw is what ends the loop.
                        try { context = await _listener.GetContextAsync(); }
                        catch (Exception) { return; }
                        Stream body = context.Request.InputStream;
                        // Gzip bodies are unzipped here, so the text assertions can match their
                        // contents.
                        if (context.Request.Headers["Content-Encoding"] == "gzip") body = new GZipStream(body, CompressionMode.Decompress);
                        using (var reader = new StreamReader(body)) Received.Enqueue(reader.ReadToEnd());
                        context.Response.StatusCode = 200;
                        context.Response.Close();
                    }
                });
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }
}
