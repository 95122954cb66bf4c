/*
 * Base class for report images that come from screenshots. A report first runs
 * ExecuteAsyncFunction or ExecuteModuleFunction, which stores the captured bytes, and the PDF step
 * later wraps those bytes in a stream. Subclasses supply only the capture, in its async and direct
 * forms. The image type reported here is always Jpeg.
 */
using System.IO;
using System.Threading.Tasks;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Reports.Modules.Interfaces;
using UnityEngine;
using LogColors = Zenlanix.Tools.LogColors;

namespace Zenlanix.Reports.Modules
{
    public abstract class ConfiguredViewImageModule : SerializedImageModule, IAsyncModule
    {
        /// <summary>
        /// Fractions of the canvas edges. Range limits each one to 0..1 in the inspector.
        /// </summary>
        [Header("Screen Shot from Canvas properties")]
        [SerializeField, Range(0,1)]
        private float leftEdgePercentage;
        [SerializeField, Range(0,1)]
        private float rightEdgePercentage;
        [SerializeField, Range(0,1)]
        private float topEdgePercentage;
        [SerializeField, Range(0,1)]
        private float bottomEdgePercentage;
        

        /// <summary>
        /// Holds the last capture between the execute call and GetImageStream. It is null until one
        /// of the execute methods has run, and each run replaces it.
        /// </summary>
        private byte[] screenshotBytes;
        
        protected abstract Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource);
        
        protected abstract byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource);
        
        public async Task ExecuteAsyncFunction(DataSource dataSource)
        {
            this.LogInc(LogColors.BLACK);

            var moduleDataSource = ModuleDataSource.TryCast(dataSource);
            screenshotBytes = await GetScreenshotBytesAsync(moduleDataSource);

            this.LogInc(LogColors.BLACK);
        }

        public void ExecuteModuleFunction(DataSource dataSource)
        {
            this.LogInc(LogColors.BLACK);

            var moduleDataSource = ModuleDataSource.TryCast(dataSource);
            screenshotBytes = GetScreenshotBytes(moduleDataSource);

            this.LogInc(LogColors.BLACK);
        }

        protected override Stream GetImageStream(ModuleDataSource moduleDataSource)
        {
            // Requires a prior execute call. If screenshotBytes is still null, the MemoryStream
            // constructor throws ArgumentNullException.
            return new MemoryStream(screenshotBytes);
        }

        protected override ImageType GetImageType()
        {
            return ImageType.Jpeg;
        }
    }
}
