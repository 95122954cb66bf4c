// Stand-in for Segment's Analytics-CSharp client (Segment.Analytics), written from 005_Zenlanix's
// calls. Events pass through the plugin chain as in the library and are then recorded locally, one
// JSON line each, in a file (SEGMENT_RECORD_FILE, or segment-analytics/events.jsonl under the local
// application-data folder). Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Segment.Serialization;

namespace Segment.Analytics
{
    /// <summary>Client settings; only the write key is used, to label the recorded events.</summary>
    public class Configuration
    {
        public Configuration(string writeKey)
        {
            WriteKey = writeKey ?? "";
        }

        internal string WriteKey { get; }
    }

    /// <summary>Where a plugin runs in the chain, in this order.</summary>
    public enum PluginType
    {
        Before,
        Enrichment,
        Destination,
        After,
        Utility
    }

    /// <summary>One event on its way through the plugins.</summary>
    public class RawEvent
    {
        internal string Type { get; set; }
        internal string MessageId { get; set; }
        internal string AnonymousId { get; set; }
        internal string UserId { get; set; }
        internal string Timestamp { get; set; }
        internal string Name { get; set; }
        internal JsonObject Properties { get; set; }
        internal JsonObject Traits { get; set; }
        public JsonObject Context { get; set; }

        internal JsonObject ToJson()
        {
            var json = new JsonObject
            {
                ["type"] = Type,
                ["messageId"] = MessageId,
                ["anonymousId"] = AnonymousId,
                ["timestamp"] = Timestamp
            };
            if (UserId != null) json["userId"] = UserId;
            if (Name != null) json[Type == "track" ? "event" : Type == "group" ? "groupId" : "name"] = Name;
            if (Properties != null) json["properties"] = Properties;
            if (Traits != null) json["traits"] = Traits;
            if (Context != null) json["context"] = Context;
            return json;
        }
    }

    /// <summary>A step of the event chain: it may change an event, or drop it by returning null.</summary>
    public abstract class Plugin
    {
        public virtual PluginType Type => PluginType.Enrichment;

        internal Analytics Analytics { get; private set; }

        public virtual void Configure(Analytics analytics)
        {
            Analytics = analytics;
        }

        public virtual RawEvent Execute(RawEvent incomingEvent)
        {
            return incomingEvent;
        }
    }

    /// <summary>The analytics client.</summary>
    public class Analytics
    {
        private readonly List<Plugin> _plugins = new List<Plugin>();
        private readonly object _gate = new object();
        private string _userId;
        private string _anonymousId = Guid.NewGuid().ToString();
        private JsonObject _traits = new JsonObject();

        public Analytics(Configuration configuration)
        {
            Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            Add(new Plugins.ContextPlugin());
        }

        internal Configuration Configuration { get; }

        public string Version => "2.0.0-local";

        internal List<string> RecordedEvents { get; } = new List<string>();

        public void Add(Plugin plugin)
        {
            if (plugin == null) return;
            lock (_gate) _plugins.Add(plugin);
            plugin.Configure(this);
        }

        public void Remove(Plugin plugin)
        {
            if (plugin == null) return;
            lock (_gate) _plugins.Remove(plugin);
        }

        public T Find<T>() where T : Plugin
        {
            lock (_gate) return _plugins.OfType<T>().FirstOrDefault();
        }

        public void Track(string name, JsonObject properties = null)
        {
            Process(new RawEvent { Type = "track", Name = name, Properties = properties ?? new JsonObject() });
        }

        public void Identify(string userId, JsonObject traits = null)
        {
            _userId = userId;
            if (traits != null)
            {
                foreach (var pair in traits) _traits[pair.Key] = pair.Value;
            }
            Process(new RawEvent { Type = "identify", Traits = new JsonObject(_traits.Content) });
        }

        public void Screen(string title, JsonObject properties = null)
        {
            Process(new RawEvent { Type = "screen", Name = title, Properties = properties ?? new JsonObject() });
        }

        public void Page(string title, JsonObject properties = null)
        {
            Process(new RawEvent { Type = "page", Name = title, Properties = properties ?? new JsonObject() });
        }

        public void Group(string groupId, JsonObject traits = null)
        {
            Process(new RawEvent { Type = "group", Name = groupId, Traits = traits ?? new JsonObject() });
        }

        /// <summary>Forgets the user: the id, the traits and the anonymous id start afresh.</summary>
        public void Reset()
        {
            _userId = null;
            _traits = new JsonObject();
            _anonymousId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Events go through the plugins synchronously on the calling thread here; the library
        /// processes them asynchronously.
        /// </summary>
        private void Process(RawEvent @event)
        {
            @event.MessageId = Guid.NewGuid().ToString();
            @event.AnonymousId = _anonymousId;
            @event.UserId = _userId;
            @event.Timestamp = DateTime.UtcNow.ToString("o");

            List<Plugin> chain;
            lock (_gate) chain = _plugins.OrderBy(p => p.Type).ToList();
            // Here a Destination's result is passed on to the After plugins, and a null from it
            // drops the event. In the library, each destination gets the enriched event on its
            // own, and its result never reaches the After plugins.
            foreach (var plugin in chain)
            {
                if (plugin.Type == PluginType.Utility) continue;
                @event = plugin.Execute(@event);
                if (@event == null) return;
            }

            Record(@event);
        }

        private void Record(RawEvent @event)
        {
            var json = @event.ToJson();
            json["writeKey"] = Configuration.WriteKey;
            string line = json.ToString();
            lock (_gate)
            {
                RecordedEvents.Add(line);
                try
                {
                    string path = RecordFile();
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, line + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private static string RecordFile()
        {
            string setting = Environment.GetEnvironmentVariable("SEGMENT_RECORD_FILE");
            if (!string.IsNullOrEmpty(setting)) return Path.GetFullPath(setting);
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
            return Path.Combine(root, "segment-analytics", "events.jsonl");
        }
    }
}

namespace Segment.Analytics.Plugins
{
    /// <summary>The library's own context step: it names the library in each event's context.</summary>
    public class ContextPlugin : Plugin
    {
        public override PluginType Type => PluginType.Before;

        public override RawEvent Execute(RawEvent incomingEvent)
        {
            var context = new JsonObject(incomingEvent.Context?.Content)
            {
                ["library"] = new JsonObject
                {
                    ["name"] = "Analytics-CSharp",
                    ["version"] = Analytics?.Version ?? ""
                }
            };
            incomingEvent.Context = context;
            return base.Execute(incomingEvent);
        }
    }
}

namespace Segment.Analytics.Utilities
{
    public static class SystemInfo
    {
        /// <summary>The operating system this runs on, as Segment names platforms.</summary>
        public static string GetPlatform()
        {
            if (OperatingSystem.IsWindows()) return "Windows";
            if (OperatingSystem.IsMacOS()) return "Mac";
            if (OperatingSystem.IsIOS()) return "iOS";
            if (OperatingSystem.IsAndroid()) return "Android";
            if (OperatingSystem.IsLinux()) return "Linux";
            return "Unknown";
        }
    }
}
