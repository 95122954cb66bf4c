/*
 * Reads a resource embedded in the executing assembly into a byte array sized to the stream's
 * length; resourcePath must be the full manifest resource name.
 */
using SytaTra.Services.Interfaces;
using System.IO;
using System.Reflection;
namespace SytaTra.Services
{
    internal sealed class EmbeddedResourceService: IEmbeddedResourceService
    {
        public byte[] Read(string resourcePath)
        {
            var assembly = Assembly.GetExecutingAssembly();
            using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
            {
                byte[] templateInBytes = new byte[stream.Length];
                stream.Read(templateInBytes, 0, templateInBytes.Length);
                return templateInBytes;
            }
        }
    }
}
