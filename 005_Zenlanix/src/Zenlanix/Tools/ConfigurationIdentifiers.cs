// The container ids under which the warm-up states read and change the saved isometric and data-tile configurations.
namespace Zenlanix.Tools
{
    /// <summary>
    /// The main views keep their configurations under the empty container id (IsometricViewCameraItem
    /// and the data tiles read GetIsoConfig("") and GetConfig("")), so the warm-up changes those.
    /// </summary>
    public class ConfigurationIdentifiers
    {
        public static ConfigurationIdentifiers Instance { get; } = new ConfigurationIdentifiers();

        public string IsoConfigDataName { get; } = "";
        public string TileConfigName { get; } = "";
    }
}
