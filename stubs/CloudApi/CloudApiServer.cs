// Stand-in for the product's cloud web API (the classic and the core interface), which the
// program's clients (002 SytaTra.Clients.SelmeDex, 004 ZenlanixApi) reach over HTTPS and which
// can't be had here. An HTTP server bound to 127.0.0.1 only, written from those clients' calls:
// it keeps what it is sent in memory and answers from it and from the data such a server holds
// (CloudApiServer.Data.cs), and its errors are the plain-text codes the clients match on. Licence and course activation, validation and redemption always refuse;
// subscriptions answer with none. Hosting, routing and the shared helpers are here; the route
// handlers are in CloudApiServer.Routes.cs.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace CloudApi
{
    public sealed partial class CloudApiServer : IDisposable
    {
        private enum Auth { None, Classic, Core }

        private sealed class Route
        {
            public string Method;
            public string[] Segments;
            public Auth Auth;
            public Func<Call, Reply> Handler;
        }

        /// <summary>One request: its body as a JSON object (names matched in any case), the
        /// path segments that stood for "{}" in the route, and the signed-in account.</summary>
        private sealed class Call
        {
            public HttpRequest Request;
            public JsonObject Body;
            public List<string> Args;
            public Account User;

            public string Query(string name) => Request.Query[name].ToString();

            public string Header(string name) => Request.Headers[name].ToString();

            public string Str(string name) => Text(Body?[name]);

            public Guid? GuidOf(string name) => Guid.TryParse(Str(name), out Guid value) ? value : null;

            public double? Num(string name) => Number(Body?[name]);
        }

        private sealed class Reply
        {
            public int Status = 200;
            public string Body;
            public byte[] Bytes;
            public string ContentType = "application/json";
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        private readonly int _port;
        private readonly object _lock = new object();
        private readonly List<Route> _routes = new List<Route>();
        private WebApplication _app;

        /// <param name="port">0 picks a free port.</param>
        public CloudApiServer(int port = 0)
        {
            _port = port;
            MapRoutes();
        }

        /// <summary>"http://127.0.0.1:&lt;port&gt;/" once started.</summary>
        public string BaseUrl { get; private set; }

        public void Start()
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, _port));
            _app = builder.Build();
            _app.Run(HandleAsync);
            _app.StartAsync().GetAwaiter().GetResult();
            string address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            BaseUrl = address.TrimEnd('/') + "/";
        }

        /// <summary>Blocks until the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        internal void WaitForShutdown() => _app.WaitForShutdown();

        public void Dispose()
        {
            if (_app != null)
            {
                _app.StopAsync().GetAwaiter().GetResult();
                ((IDisposable)_app).Dispose();
                _app = null;
            }
        }

        private void Map(string method, string template, Auth auth, Func<Call, Reply> handler)
        {
            _routes.Add(new Route { Method = method, Segments = template.Split('/', StringSplitOptions.RemoveEmptyEntries), Auth = auth, Handler = handler });
        }

        private async Task HandleAsync(HttpContext http)
        {
            string text;
            using (var reader = new StreamReader(http.Request.Body, Encoding.UTF8))
            {
                text = await reader.ReadToEndAsync();
            }

            Reply reply;
            lock (_lock)
            {
                reply = Dispatch(http.Request, text);
            }

            http.Response.StatusCode = reply.Status;
            foreach (KeyValuePair<string, string> header in reply.Headers)
            {
                http.Response.Headers[header.Key] = header.Value;
            }
            if (reply.Body != null)
            {
                http.Response.ContentType = reply.ContentType;
                await http.Response.WriteAsync(reply.Body);
            }
            else if (reply.Bytes != null)
            {
                http.Response.ContentType = reply.ContentType;
                await http.Response.Body.WriteAsync(reply.Bytes);
            }
        }

        /// <summary>Empty path segments are dropped, so "//api/..." (how several clients build
        /// their addresses) finds the same route as "/api/...".</summary>
        private Reply Dispatch(HttpRequest request, string text)
        {
            string[] path = request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (Route route in _routes)
            {
                if (route.Method != request.Method || route.Segments.Length != path.Length)
                {
                    continue;
                }
                var args = new List<string>();
                bool matches = true;
                for (int i = 0; i < path.Length && matches; i++)
                {
                    if (route.Segments[i] == "{}")
                    {
                        args.Add(Uri.UnescapeDataString(path[i]));
                    }
                    else
                    {
                        matches = string.Equals(route.Segments[i], path[i], StringComparison.OrdinalIgnoreCase);
                    }
                }
                if (!matches)
                {
                    continue;
                }

                var call = new Call { Request = request, Args = args, Body = ParseObject(text) };
                if (route.Auth != Auth.None)
                {
                    string token = route.Auth == Auth.Classic ? ClassicToken(call.Header("Authorization")) : call.Header("PRIBEVIO-Authorization-Token");
                    if (string.IsNullOrWhiteSpace(token))
                    {
                        return Error("AuthorizationTokenNotFound", 401);
                    }
                    call.User = Guid.TryParse(token, out Guid guid) ? UserOf(guid) : null;
                    if (call.User == null)
                    {
                        return Error("AuthorizationTokenUnknown", 401);
                    }
                }
                return route.Handler(call);
            }
            return Error("NotFound", 404);
        }

        /// <summary>"FS-Authorization-Token &lt;guid&gt;" gives the guid.</summary>
        private static string ClassicToken(string header)
        {
            const string scheme = "FS-Authorization-Token";
            return header.StartsWith(scheme, StringComparison.OrdinalIgnoreCase) ? header.Substring(scheme.Length).Trim() : null;
        }

        private static JsonObject ParseObject(string text)
        {
            try
            {
                return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, NodeOptions) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static string Text(JsonNode node)
        {
            if (node is JsonValue value)
            {
                return value.TryGetValue(out string text) ? text : value.ToJsonString();
            }
            return null;
        }

        private static double? Number(JsonNode node)
        {
            return double.TryParse(Text(node), NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : null;
        }

        private static JsonObject Copy(JsonObject body) => (JsonObject)(body?.DeepClone() ?? new JsonObject(NodeOptions));

        private static Reply Json(object value) => new Reply { Body = JsonSerializer.Serialize(value, JsonOptions) };

        /// <summary>A plain-text error code, the form the clients compare against.</summary>
        private static Reply Error(string code, int status = 400) => new Reply { Status = status, Body = code, ContentType = "text/plain" };

        /// <summary>A refusal whose body is the JSON object the clients parse for licence and
        /// course errors.</summary>
        private static Reply Refusal(object details) => new Reply { Status = 400, Body = JsonSerializer.Serialize(details, JsonOptions) };
    }
}
