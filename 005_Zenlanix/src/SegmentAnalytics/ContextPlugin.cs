/*
 * A Segment plugin that runs before delivery and rewrites each event's context with app and
 * machine details read from Unity. Configure snapshots the values that do not change during a run:
 * app, CPU, device, GPU, library, OS and the editor flag. Execute merges those snapshots into a
 * copy of the event's existing context, together with values read per event: locale, platform,
 * screen size and timezone. AnalyticsCoordinator installs it in place of Segment's own context
 * plugin and passes in the library version.
 */
using Segment.Analytics;
using Segment.Analytics.Plugins;
using Segment.Analytics.Utilities;
using Segment.Serialization;
using System;
using System.Globalization;
using System.Linq;

namespace SegmentAnalytics
{
    // Segment's Analytics type: the global namespace Analytics (UnityAnalyticsManager) would hide it here.
    using Analytics = Segment.Analytics.Analytics;
    internal class ContextPlugin : Plugin
    {
        /// <summary>
        /// The library version supplied by the creator, used only as the version field of the
        /// library block.
        /// </summary>
        private string _libraryVersion;
        
        /// <summary>
        /// Cached context blocks, built once in Configure and reused for every event. They stay
        /// null until Configure has run, so Execute depends on Configure being called first.
        /// </summary>
        private JsonObject _app;
        private JsonObject _cpu;
        private JsonObject _device;
        private JsonObject _gpu;
        private JsonObject _library;
        private JsonObject _os;
        private JsonObject _unity;
        
        /// <summary>
        /// JSON key names for the context. Nested keys such as "name" and "id" repeat because each
        /// lives inside a different object, for example app.name versus gpu.name.
        /// </summary>
        private const string AppKey = "app";
        private const string AppNameKey = "name";
        private const string AppVersionKey = "version";
        private const string CPUKey = "cpu";
        private const string CPUCountKey = "count";
        private const string CPUFrequencyKey = "frequency";
        private const string CPUTypeKey = "type";
        private const string DeviceKey = "device";
        private const string DeviceIDKey = "id";
        private const string DeviceMemoryKey = "memory";
        private const string DeviceMemorySizeKey = "size";
        private const string DeviceModelKey = "model";
        private const string DeviceTypeKey = "type";
        private const string GPUKey = "gpu";
        private const string GPUAPIKey = "api";
        private const string GPUIDKey = "id";
        private const string GPUMemoryKey = "memory";
        private const string GPUMemorySizeKey = "size";
        private const string GPUNameKey = "name";
        private const string GPUShaderKey = "shader";
        private const string GPUShaderLevelKey = "level";
        private const string GPUVendorKey = "vendor";
        private const string GPUVendorIdKey = "id";
        private const string GPUVendorNameKey = "name";
        private const string LibraryKey = "library";
        private const string LibraryNameKey = "name";
        private const string LibraryVersionKey = "version";
        private const string LocaleKey = "locale";
        private const string OSKey = "os";
        private const string OSNameKey = "name";
        private const string OSVersionKey = "version";
        private const string PlatformKey = "platform";
        private const string ScreenKey = "screen";
        private const string ScreenHeightKey = "height";
        private const string ScreenWidthKey = "width";
        private const string TimezoneKey = "timezone";
        private const string UnityKey = "unity";
        private const string UnityEditorKey = "editor";
        /// <summary>
        /// Before places this plugin ahead of destination plugins, so the context is written before
        /// events are delivered.
        /// </summary>
        public override PluginType Type { get { return PluginType.Before; } }

        public ContextPlugin(string libraryVersion)
        {
            _libraryVersion = libraryVersion;
        }

        public override void Configure(Analytics analytics)
        {
            // The base call keeps Segment's own plugin setup before the blocks are built.
            base.Configure(analytics);

            _app = new JsonObject
            {
                [AppNameKey] = UnityEngine.Application.productName,
                [AppVersionKey] = UnityEngine.Application.version
            };

            _cpu = new JsonObject
            {
                [CPUCountKey] = UnityEngine.SystemInfo.processorCount,
                [CPUFrequencyKey] = UnityEngine.SystemInfo.processorFrequency,
                [CPUTypeKey] = UnityEngine.SystemInfo.processorType
            };

            // Memory sizes here and in the GPU block are Unity's figures in megabytes.
            _device = new JsonObject
            {
                [DeviceIDKey] = UnityEngine.SystemInfo.deviceUniqueIdentifier,
                [DeviceModelKey] = UnityEngine.SystemInfo.deviceModel,
                [DeviceTypeKey] = UnityEngine.SystemInfo.deviceType.ToString(),
                [DeviceMemoryKey] = new JsonObject
                {
                    [DeviceMemorySizeKey] = UnityEngine.SystemInfo.systemMemorySize
                }
            };

            _gpu = new JsonObject
            {
                [GPUAPIKey] = UnityEngine.SystemInfo.graphicsDeviceType.ToString(),
                [GPUIDKey] = UnityEngine.SystemInfo.graphicsDeviceID,
                [GPUMemoryKey] = new JsonObject
                {
                    [GPUMemorySizeKey] = UnityEngine.SystemInfo.graphicsMemorySize
                },
                [GPUNameKey] = UnityEngine.SystemInfo.graphicsDeviceName,
                [GPUShaderKey] = new JsonObject
                {
                    [GPUShaderLevelKey] = UnityEngine.SystemInfo.graphicsShaderLevel
                },
                [GPUVendorKey] = new JsonObject
                {
                    [GPUVendorIdKey] = UnityEngine.SystemInfo.graphicsDeviceVendorID,
                    [GPUVendorNameKey] = UnityEngine.SystemInfo.graphicsDeviceVendor
                }
            };

            // The library name is fixed, and only the version comes from the constructor.
            _library = new JsonObject
            {
                [LibraryNameKey] = "Analytics-CSharp",
                [LibraryVersionKey] = _libraryVersion
            };

            // Splits Unity's operating system string at spaces. The first word becomes the name,
            // and the rest, rejoined with single spaces, becomes the version: "Mac OS X 10.15.7"
            // gives name "Mac" and version "OS X 10.15.7".
            string[] osSplit = UnityEngine.SystemInfo.operatingSystem.Split(' ');
            _os = new JsonObject
            {
                [OSNameKey] = osSplit[0],
                [OSVersionKey] = string.Join(" ", osSplit.Skip(1))
            };

            _unity = new JsonObject
            {
                [UnityEditorKey] = UnityEngine.Application.isEditor
            };
        }

        public override RawEvent Execute(RawEvent incomingEvent)
        {
            // The context is written before the base call, so the event handed downstream already
            // carries it.
            ApplyContextData(incomingEvent);
            return base.Execute(incomingEvent);
        }

        private void ApplyContextData (RawEvent @event)
        {
            // Starts from the event's existing context entries and then sets each key below.
            // Earlier values under these keys are replaced, while unrelated keys are kept.
            var context = new JsonObject(@event.Context?.Content)
            {
                [AppKey] = _app,
                [CPUKey] = _cpu,
                [DeviceKey] = _device,
                [GPUKey] = _gpu,
                [LibraryKey] = _library,
                [LocaleKey] = CultureInfo.CurrentCulture.Name,
                [OSKey] = _os,
                [PlatformKey] = SystemInfo.GetPlatform(),
                [ScreenKey] = new JsonObject()
                {
                    [ScreenHeightKey] = UnityEngine.Screen.height,
                    [ScreenWidthKey] = UnityEngine.Screen.width
                },
                [TimezoneKey] = TimeZoneInfo.Local.Id,
                [UnityKey] = _unity
            };

            // Replaces the event's context with the merged object.
            @event.Context = context;
        }
    }
}
