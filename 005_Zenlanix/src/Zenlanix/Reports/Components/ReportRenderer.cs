/*
 * Builds a PDF report from a report definition by running its modules into separate flow documents
 * and joining their pages into one fixed document. The async path in Render builds content pages
 * first, then cover pages that get the finished content document, then ad pages only when the
 * subscription is below gold, and joins them as cover, content, ads. Fixed modules then draw over
 * the joined pages, and every page's graphics are compressed and closed last. The iOS path builds
 * content and cover synchronously into fields, then compiles and emits the bytes after a
 * five-second timer. Modules are expanded recursively: async and container interfaces run first,
 * and factory modules are replaced by the module and data-source pairs they produce.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Zenlanix.Repositories;
using Zenlanix.Screenshots;
using UniRx;
using UnityEngine;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Zenject;
using Object = System.Object;

namespace Zenlanix.Reports.Components
{
    /// <summary>
    /// Unity component that turns a Report plus a DataSource into PDF bytes and writes those bytes
    /// to disk.
    /// </summary>
    public class ReportRenderer : MonoBehaviour
    {
        /// <summary>
        /// Passed into every ModuleDataSource this class creates, so modules can reach it while
        /// rendering.
        /// </summary>
        [UnityEngine.SerializeField] private ScreenshotViewController screenshotViewController;
        /// <summary>
        /// Heap size in bytes, recorded at the start of GeneratePdfDocument, used as the baseline
        /// by CheckForGarbageCollection.
        /// </summary>
        private long startingMemory;
        private const int TaskDelayCount = 1000;

        /// <summary>
        /// Heap growth in bytes over startingMemory at which CheckForGarbageCollection forces a
        /// collection; 25000000 is about 25 MB.
        /// </summary>
        [UnityEngine.SerializeField]
        private long MAX_MEMORY_GROWTH_TOLERANCE = 25000000;

        /// <summary>
        /// Source of the single image page built by GenerateReportFromTexture2D.
        /// </summary>
        [UnityEngine.SerializeField] private UnityEngine.RenderTexture _renderTexture;
        /// <summary>
        /// Injected by Zenject and handed to every data source built here, so all stages share one
        /// aggregator.
        /// </summary>
        [Inject] public SessionDataAggregator _sessionDataAggregator;
        /// <summary>
        /// Width and height given to the image content in GenerateReportFromTexture2D.
        /// </summary>
        [SerializeField] private float _imageX = 800;
        [SerializeField] private float _imageY = 800;
        /// <summary>
        /// State kept between RenderForIOS building content and cover and the timer callback that
        /// compiles them, so only one iOS render should be in flight at a time.
        /// </summary>
        private PdfFixedDocument _fixedContent;
        private PdfFixedDocument _fixedCover;
        private PdfFixedDocument _fixedFinal;
        private Modules.DataSources.ModuleDataSource _moduleDataSource;
        private Report _report;

        private async Task<PdfFixedDocument> GeneratePdfDocument(Report report,
            Modules.DataSources.DataSource dataSource)
        {
            // The same defaults object is reused for the content, cover and ad flow documents, so
            // every part gets the report's rotation and margins.
            PdfFlowDocumentDefaults defaults = new PdfFlowDocumentDefaults();
            defaults.PageDefaults.Rotation = report.GetRotation();
            PdfFlowContentMargins margins = report.GetMargins().GetPdfMargins();
            defaults.PageDefaults.Margins.Bottom = margins.Bottom;
            defaults.PageDefaults.Margins.Left = margins.Left;
            defaults.PageDefaults.Margins.Right = margins.Right;
            defaults.PageDefaults.Margins.Top = margins.Top;
            // Baseline for CheckForGarbageCollection; taken without forcing a collection first.
            startingMemory = GC.GetTotalMemory(false);
            this.Log("ReportRenderer Memory:");

            //Generating Content Pages
            Modules.DataSources.ModuleDataSource moduleDataSource = new Modules.DataSources.ModuleDataSource(dataSource,
                report.GetMargins(), screenshotViewController, _sessionDataAggregator);
            PdfFlowDocument contentDocument = new PdfFlowDocument(defaults);
            var contentModules = report.GetContentModules();
            foreach (Modules.Module module in contentModules)
            {
                await ApplyModuleAsync(contentDocument, module, moduleDataSource);
            }

            // The table of contents is generated before conversion to fixed pages so it is laid
            // out with the content.
            contentDocument.GenerateTableOfContents();
            var contentFixedDocument = contentDocument.GetFixedDocument();
            // Cleared before the source is wrapped for the cover stage, so cover generation does
            // not start from the header marker left by the last content module.
            moduleDataSource.CurrentHeaderMarker = null;

            //Generating Cover Pages
            Modules.DataSources.CoverModuleDataSource coverModuleDataSource =
                new Modules.DataSources.CoverModuleDataSource(moduleDataSource, contentFixedDocument,
                    _sessionDataAggregator);
            PdfFlowDocument coverDocument = new PdfFlowDocument(defaults);
            var coverModules = report.GetCoverModules();
            foreach (Modules.Module module in coverModules)
            {
                await ApplyModuleAsync(coverDocument, module, coverModuleDataSource);
            }

            PdfFixedDocument coverFixedDocument = coverDocument.GetFixedDocument();
            coverModuleDataSource.CurrentHeaderMarker = null;


            //Combining Content and Cover Pages
            PdfFixedDocument finalDocument = new PdfFixedDocument();
            // Emptying the page list makes the final order exactly cover pages, content pages,
            // then any ad pages.
            finalDocument.Pages.Clear();


            foreach (var page in coverFixedDocument.Pages)
            {
                finalDocument.Pages.Add(page);
            }

            foreach (var page in contentFixedDocument.Pages)
            {
                finalDocument.Pages.Add(page);
            }

            //Generating Ad Pages
            bool usesAds = !ServiceLocator.Instance.SubscriptionManager.IsGoldOrBetter();


            if (usesAds)
            {
                Modules.DataSources.AdvertisementModuleDataSource adModuleDataSource =
                    new Modules.DataSources.AdvertisementModuleDataSource(moduleDataSource, contentFixedDocument,
                        _sessionDataAggregator);
                PdfFlowDocument adDocument = new PdfFlowDocument(defaults);
                var adModules = report.GetAdModules();
                foreach (Modules.Module module in adModules)
                {
                    await ApplyModuleAsync(adDocument, module, adModuleDataSource);
                }

                PdfFixedDocument adFixedDocument = adDocument.GetFixedDocument();
                adModuleDataSource.CurrentHeaderMarker = null;
                foreach (var page in adFixedDocument.Pages)
                {
                    finalDocument.Pages.Add(page);
                }
            }

            //Combining Cover, Content, and Ad Pages
            Modules.DataSources.FixedModuleDataSource finalModuleDataSource =
                new Modules.DataSources.FixedModuleDataSource(moduleDataSource, finalDocument, usesAds,
                    _sessionDataAggregator);
            var FinalReportModules = report.GetFinalReportModules();
            // A report without final modules returns null here; the joined pages are then used as
            // they are.
            if (FinalReportModules != null)
            {
                foreach (Modules.FixedModule finalReportModule in FinalReportModules)
                {
                    // Async preparation for the module and any contained modules finishes before
                    // it draws on the joined pages.
                    await this.ApplyModuleInterfacesAsync(finalReportModule, finalModuleDataSource);
                    finalReportModule.ApplyToDocument(finalDocument, finalModuleDataSource);
                }
            }

            // Runs after all fixed modules, since each page's graphics are closed here and cannot
            // take more drawing afterwards.
            foreach (PdfPage page in finalDocument.Pages)
            {
                page.Graphics.CompressAndClose();
            }

            return finalDocument;
        }

        /// <summary>
        /// Synchronous counterpart used for iOS: stores the report, data source, content and cover
        /// in fields for CompileFinalDocument, but joins no pages itself.
        /// </summary>
        private void GeneratePdfDocumentOnIos(Report report,
            Modules.DataSources.DataSource dataSource)
        {
            _report = report;
            PdfFlowDocumentDefaults defaults = new PdfFlowDocumentDefaults();
            defaults.PageDefaults.Rotation = _report.GetRotation();
            PdfFlowContentMargins margins = _report.GetMargins().GetPdfMargins();
            defaults.PageDefaults.Margins.Bottom = margins.Bottom;
            defaults.PageDefaults.Margins.Left = margins.Left;
            defaults.PageDefaults.Margins.Right = margins.Right;
            defaults.PageDefaults.Margins.Top = margins.Top;

            _moduleDataSource = new Modules.DataSources.ModuleDataSource(dataSource,
                _report.GetMargins(), screenshotViewController, _sessionDataAggregator);
            _fixedContent = GenerateContentDocument(_report, defaults, _moduleDataSource);

            // The content document is built first, as GenerateCover needs it.
            _fixedCover = GenerateCover(_report, _moduleDataSource, _fixedContent, defaults);
        }


        /// <summary>
        /// Joins cover then content pages and applies the report's fixed modules with usesAds set
        /// to false; no ad pages are added and page graphics are not compressed and closed here.
        /// </summary>
        private PdfFixedDocument CompileFinalDocument(Modules.DataSources.ModuleDataSource moduleDataSource, Report report,
            PdfFixedDocument contentFixedDocument, PdfFixedDocument coverFixedDocument)
        {
            PdfFixedDocument finalDocument = new PdfFixedDocument();
            finalDocument.Pages.Clear();
            // Called with the cover document first, so cover pages precede content pages.
            AddContentPagesToDocument(coverFixedDocument, finalDocument);
            AddCoverPagesToDocument(contentFixedDocument, finalDocument);
            Modules.DataSources.FixedModuleDataSource finalModuleDataSource =
                new Modules.DataSources.FixedModuleDataSource(moduleDataSource, finalDocument, false,
                    _sessionDataAggregator);
            var FinalReportModules = report.GetFinalReportModules();
            if (FinalReportModules != null)
            {
                foreach (Modules.FixedModule finalReportModule in FinalReportModules)
                {
                    // Uses the synchronous ExecuteModuleFunction path instead of awaiting
                    // ExecuteAsyncFunction.
                    this.ApplyModuleInterfaces(finalReportModule, finalModuleDataSource);
                    finalReportModule.ApplyToDocument(finalDocument, finalModuleDataSource);
                }
            }

            return finalDocument;
        }


        /// <summary>
        /// Builds a one-image PDF from _renderTexture: the texture is encoded as PNG, placed as
        /// flow content of size _imageX by _imageY, and the pages of an empty flow document are
        /// appended after it.
        /// </summary>
        private Task<PdfFixedDocument> GenerateReportFromTexture2D(Report report,
            Modules.DataSources.DataSource dataSource)
        {
            PdfFlowDocumentDefaults defaults = new PdfFlowDocumentDefaults()
            {
                PageDefaults = { Rotation = report.GetRotation() }
            };
            PdfFlowContentMargins margins = report.GetMargins().GetPdfMargins();
            defaults.PageDefaults.Margins.Bottom = margins.Bottom;
            defaults.PageDefaults.Margins.Left = margins.Left;
            defaults.PageDefaults.Margins.Right = margins.Right;
            defaults.PageDefaults.Margins.Top = margins.Top;
            // Overrides the rotation set in the initializer, so this image page is always
            // unrotated.
            defaults.PageDefaults.Rotation = 0;

            //Generating Content Pages
            PdfFlowDocument contentDocument =
                new PdfFlowDocument(defaults);

            // A flow document with no content converted to fixed pages; its pages are appended
            // after the image page.
            PdfFixedDocument adFixedDocument = new PdfFlowDocument(defaults).GetFixedDocument();
            // GetMemoryStream returns null if reading or encoding the texture throws.
            MemoryStream pngStream = GetMemoryStream(_renderTexture);
            PdfImage image;
            // The stream is disposed once the PNG image object has been constructed from it.
            using (pngStream)
            {
                image = new PdfPngImage(pngStream);
            }

            PdfFlowImageContent imageContent = new PdfFlowImageContent(image, _imageX, _imageY);
            contentDocument.AddContent(imageContent);

            PdfFixedDocument contentFixedDocument = contentDocument.GetFixedDocument();


            //Combining Content and Cover Pages
            PdfFixedDocument finalDocument = new PdfFixedDocument();
            finalDocument.Pages.Clear();
            // The content document itself becomes the result, so the appended pages land on it and
            // the empty document created above is discarded.
            finalDocument = contentFixedDocument;

            AddContentPagesToDocument(adFixedDocument, finalDocument);

            // All work is synchronous; the result is wrapped in a completed task.
            return Task.FromResult(finalDocument);
        }


        private MemoryStream GetMemoryStream(RenderTexture renderTexture)
        {
            try
            {
                // ReadPixels reads from the active render target, so the texture must be made
                // active first; it stays active after this method returns.
                RenderTexture.active = renderTexture;
                // Temporary texture sized to the render texture, so the full area from (0,0) is
                // copied.
                Texture2D tempTexture2D = new Texture2D(renderTexture.width, renderTexture.height);
		tempTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
                tempTexture2D.Apply(); // Apply all changes to processed texture
                MemoryStream stream = new MemoryStream(tempTexture2D.EncodeToPNG());
                // The temporary texture is destroyed once its PNG bytes are in the stream, while
                // the stream itself belongs to the caller.
                Destroy(tempTexture2D);
                return stream;
            }
            catch (Exception)
            {
                // Any exception while reading or encoding yields null instead of propagating.
                return null;
            }
        }

        /// <summary>
        /// Encodes an existing texture as PNG into a new stream, returning null if encoding throws.
        /// </summary>
        private MemoryStream GetMemoryStreamFromSprite(Texture2D tex)
        {
            try
            {
                return new MemoryStream(tex.EncodeToPNG());
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Appends every page of the first document to the second, in order, then forces a full
        /// collection; it behaves the same as AddContentPagesToDocument, so callers set page order
        /// by call order.
        /// </summary>
        private static void AddCoverPagesToDocument(PdfFixedDocument contentFixedDocument,
            PdfFixedDocument finalDocument)
        {
            foreach (var page in contentFixedDocument.Pages)
            {
                finalDocument.Pages.Add(page);
            }

            GC.Collect();
        }

        /// <summary>
        /// Same as AddCoverPagesToDocument: appends all pages of the first argument to the second,
        /// then forces a collection.
        /// </summary>
        private static void AddContentPagesToDocument(PdfFixedDocument coverFixedDocument, PdfFixedDocument finalDocument)
        {
            foreach (var page in coverFixedDocument.Pages)
            {
                finalDocument.Pages.Add(page);
            }

            GC.Collect();
        }


        /// <summary>
        /// Awaitable version of the cover stage of GeneratePdfDocument; the content document must
        /// already be built.
        /// </summary>
        private async Task<PdfFixedDocument> GenerateCoverAsync(Report report,
            Modules.DataSources.ModuleDataSource moduleDataSource, PdfFixedDocument contentFixedDocument,
            PdfFlowDocumentDefaults defaults)
        {
            Modules.DataSources.CoverModuleDataSource coverModuleDataSource =
                new Modules.DataSources.CoverModuleDataSource(moduleDataSource, contentFixedDocument,
                    _sessionDataAggregator);
            PdfFlowDocument coverDocument = new PdfFlowDocument(defaults);
            var coverModules = report.GetCoverModules();
            foreach (Modules.Module module in coverModules)
            {
                await ApplyModuleAsync(coverDocument, module, coverModuleDataSource);
            }

            PdfFixedDocument coverFixedDocument = coverDocument.GetFixedDocument();
            // Cleared after the cover is fixed so the shared header marker does not carry into
            // later stages.
            coverModuleDataSource.CurrentHeaderMarker = null;
            return coverFixedDocument;
        }

        /// <summary>
        /// Synchronous cover stage, expanding modules with ApplyModule.
        /// </summary>
        private PdfFixedDocument GenerateCover(Report report,
            Modules.DataSources.ModuleDataSource moduleDataSource, PdfFixedDocument contentFixedDocument,
            PdfFlowDocumentDefaults defaults)
        {
            Modules.DataSources.CoverModuleDataSource coverModuleDataSource =
                new Modules.DataSources.CoverModuleDataSource(moduleDataSource, contentFixedDocument,
                    _sessionDataAggregator);
            PdfFlowDocument coverDocument = new PdfFlowDocument(defaults);
            var coverModules = report.GetCoverModules();
            foreach (var module in coverModules)
            {
                ApplyModule(coverDocument, module, coverModuleDataSource);
            }

            PdfFixedDocument coverFixedDocument = coverDocument.GetFixedDocument();
            coverModuleDataSource.CurrentHeaderMarker = null;
            return coverFixedDocument;
        }

        /// <summary>
        /// Awaitable version of the content stage: modules in order, then table of contents, then
        /// fixed pages.
        /// </summary>
        private async Task<PdfFixedDocument> GenerateContentDocumentAsync(Report report,
            PdfFlowDocumentDefaults defaults, Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            PdfFlowDocument contentDocument = new PdfFlowDocument(defaults);
            var contentModules = report.GetContentModules();
            foreach (Modules.Module module in contentModules)
            {
                await ApplyModuleAsync(contentDocument, module, moduleDataSource);
            }

            contentDocument.GenerateTableOfContents();
            var contentFixedDocument = contentDocument.GetFixedDocument();
            moduleDataSource.CurrentHeaderMarker = null;
            return contentFixedDocument;
        }

        /// <summary>
        /// Synchronous content stage used by the iOS path; the caller must run it before
        /// GenerateCover.
        /// </summary>
        private PdfFixedDocument GenerateContentDocument(Report report,
            PdfFlowDocumentDefaults defaults, Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            PdfFlowDocument contentDocument = new PdfFlowDocument(defaults);
            var contentModules = report.GetContentModules();
            foreach (var module in contentModules)
            {
                ApplyModule(contentDocument, module, moduleDataSource);
            }

            contentDocument.GenerateTableOfContents();
            var contentFixedDocument = contentDocument.GetFixedDocument();
            moduleDataSource.CurrentHeaderMarker = null;
            return contentFixedDocument;
        }


        /// <summary>
        /// Runs a module's async function, then recurses depth-first into contained modules; a
        /// module can be both. For container A (async) holding B (async), A's function completes
        /// before B's starts.
        /// </summary>
        private async Task ApplyModuleInterfacesAsync(Modules.Module module,
            Modules.DataSources.DataSource dataSource)
        {
            if (module is Modules.Interfaces.IAsyncModule asyncModule)
            {
                await asyncModule.ExecuteAsyncFunction(dataSource);
            }

            if (module is Modules.Interfaces.IContainerModule containerModule)
            {
                var containedModules = containerModule.GetContainedModules();
                foreach (Modules.Module containedModule in containedModules)
                {
                    await ApplyModuleInterfacesAsync(containedModule, dataSource);
                }
            }
        }

        /// <summary>
        /// Synchronous mirror of ApplyModuleInterfacesAsync, calling ExecuteModuleFunction instead.
        /// </summary>
        private void ApplyModuleInterfaces(Modules.Module module,
            Modules.DataSources.DataSource dataSource)
        {
            if (module is Modules.Interfaces.IAsyncModule asyncModule)
            {
                asyncModule.ExecuteModuleFunction(dataSource);
            }

            if (module is Modules.Interfaces.IContainerModule containerModule)
            {
                var containedModules = containerModule.GetContainedModules();
                foreach (Modules.Module containedModule in containedModules)
                {
                    ApplyModuleInterfaces(containedModule, dataSource);
                }
            }
        }

        /// <summary>
        /// Prepares the module, then either expands a factory into (module, data source) pairs and
        /// applies each recursively with its own source, or draws the module itself; a factory
        /// module never draws itself.
        /// </summary>
        private async Task ApplyModuleAsync(PdfFlowDocument document, Modules.Module module,
            Modules.DataSources.DataSource dataSource)
        {
            await ApplyModuleInterfacesAsync(module, dataSource);

            //Gather all sub modules associated with this one
            if (module is Modules.FactoryModule factoryModule)
            {
                var contentModuleDataSourceTuples = factoryModule.GetModuleDataSourceTuples(dataSource);
                foreach (var tuple in contentModuleDataSourceTuples)
                {
                    await ApplyModuleAsync(document, tuple.Item1, tuple.Item2);
                }
            }
            else
            {
                //Apply itself to the document
                module.ApplyToDocument(document, dataSource);
            }
        }

        /// <summary>
        /// Synchronous mirror of ApplyModuleAsync with the same factory expansion and order.
        /// </summary>
        private void ApplyModule(PdfFlowDocument document, Modules.Module module,
            Modules.DataSources.DataSource dataSource)
        {
            ApplyModuleInterfaces(module, dataSource);

            //Gather all sub modules associated with this one
            if (module is Modules.FactoryModule factoryModule)
            {
                var contentModuleDataSourceTuples = factoryModule.GetModuleDataSourceTuples(dataSource);
                foreach (var tuple in contentModuleDataSourceTuples)
                {
                    ApplyModule(document, tuple.Item1, tuple.Item2);
                }
            }
            else
            {
                //Apply itself to the document
                module.ApplyToDocument(document, dataSource);
            }

        }

        private void CheckForGarbageCollection()
        {
            // With startingMemory 10000000 and a current heap of 36000000, the growth of 26000000
            // meets the 25000000 tolerance and a collection is forced.
            if (GC.GetTotalMemory(false) - startingMemory >= MAX_MEMORY_GROWTH_TOLERANCE)
            {
                System.GC.Collect();
            }
        }


        /// <summary>
        /// Awaits the full pipeline, including ads and page compression, then serialises the result
        /// into a byte array.
        /// </summary>
        public async Task<byte[]> Render(Report reportDefinition, Modules.DataSources.DataSource dataSource)
        {
            PdfFixedDocument pdfDocument = new PdfFixedDocument();
            pdfDocument = await GeneratePdfDocument(reportDefinition, dataSource);

            using (var memoryStream = new MemoryStream())
            {
                pdfDocument.Save(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Cold observable: content and cover are built synchronously on each subscription, and the
        /// final document is compiled and emitted five seconds later, followed by completion.
        /// </summary>
        public IObservable<byte[]> RenderForIOS(Report report,
            Modules.DataSources.DataSource dataSource)
        {
            return Observable.Create<byte[]>(observer =>
            {
                _report = report;
                PdfFlowDocumentDefaults defaults = new PdfFlowDocumentDefaults();
                defaults.PageDefaults.Rotation = _report.GetRotation();
                PdfFlowContentMargins margins = _report.GetMargins().GetPdfMargins();
                defaults.PageDefaults.Margins.Bottom = margins.Bottom;
                defaults.PageDefaults.Margins.Left = margins.Left;
                defaults.PageDefaults.Margins.Right = margins.Right;
                defaults.PageDefaults.Margins.Top = margins.Top;

                _moduleDataSource = new Modules.DataSources.ModuleDataSource(dataSource,
                    _report.GetMargins(), screenshotViewController, _sessionDataAggregator);
                // Content is built before the cover, because GenerateCover needs the fixed content
                // document.
                _fixedContent = GenerateContentDocument(_report, defaults, _moduleDataSource);

                // The content document is built first, as GenerateCover needs it.
                _fixedCover = GenerateCover(_report, _moduleDataSource, _fixedContent, defaults);

                // Forced collection after the two heavy build stages, before the delayed compile.
                GC.Collect();

                Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(_ =>
                {
                    PdfFixedDocument pdfDocument = new PdfFixedDocument();
                    // Reads the fields set above, so a second subscription before this fires would
                    // replace the state it compiles.
                    pdfDocument = CompileFinalDocument(_moduleDataSource, _report, _fixedContent,
                        _fixedCover);
                    using (var memoryStream = new MemoryStream())
                    {
                        pdfDocument.Save(memoryStream);
                        var bytes = memoryStream.ToArray();
                        observer.OnNext(bytes);
                        observer.OnCompleted();
                    }
                });
                

                // Disposing the subscription does not cancel the pending timer; the bytes are
                // still produced and pushed to the observer.
                return Disposable.Empty;
            });
        }


        /// <summary>
        /// Parses the PDF bytes into a document, then saves it to the path; FileMode.Create
        /// replaces an existing file.
        /// </summary>
        public void ExportReport(byte[] pdfBytes, string path)
        {
            PdfFixedDocument document = null;
            using (MemoryStream memoryStream = new MemoryStream(pdfBytes))
            {
                document = new PdfFixedDocument(memoryStream);
            }

            using (var fileStream = new FileStream(path, FileMode.Create))
                document.Save(fileStream);
        }
    }
}
