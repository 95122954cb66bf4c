

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// EmbeddedResourceService's public surface.
    /// </summary>
    public interface IEmbeddedResourceService
    {
        byte[] Read(string resourcePath);
    }
}
