/*
 * Tests of the report and export paths in the running app scene, each body run through
 * AppScene.Main. Two tests record a session with SessionWithShots and end it in a finally block:
 * one drives the layout page's report popup and reads the produced PDF back with PDFsharp, the
 * other presses the reports page's export button and reads the CSV it writes. The other two tests
 * build reports over EmptyComparison, a data source with no shot groups. They check that the iOS
 * render hands its cover modules the contents document, and that a cell's background reaches its
 * PDF cell.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DataSystem;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using UnityEngine;
using Zenlanix.DataStructures.Shot;
using UniRx;
using Zenlanix.Coordinators;
using Zenlanix.Reports;
using Zenlanix.Reports.Components;
using Zenlanix.Reports.Modules;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Repositories;
using Xunit;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class ReportAndExportTests
    {
        private readonly AppScene _app;

        public ReportAndExportTests(AppScene app) { _app = app; }

        [Fact]
        public void The_pdf_report_holds_the_players_shot_groups_with_their_averages()
        {
            _app.Main(() =>
            {
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                var session = SessionWithShots.Record(facade, "Report player", "6i", 90f, 110f);
                try
                {
                    // The layout page's report button opens the report popup; its summary type, then Submit: the reports page's
                    // controller renders its layout for the type over the session's comparison.
                    var done = false;
                    // Subscribed before the popup is opened so the report state's change to
                    // not-running cannot be missed; the using disposes the subscription when the
                    // lambda ends.
                    using var finished = _app.Scene.Context.Container.Resolve<ReportsCoordinator>().OnReportStateObservable.Where(running => !running).Subscribe(_ => done = true);
                    Object.FindObjectOfType<Zenlanix.UiManagment.PageComponents.DefaultLayoutPageComponent>().OpenReportsHandler();
                    var popup = Zenlanix.UiManagment.Service.PagesController.Instance.GetElement<Zenlanix.UiManagment.Pages.ReportsWarningPopup>().GetPageComponent<ReportWarningPopupComponent>();
                    // The summary type has to be picked before Next, because Submit renders the
                    // layout for whichever type is chosen.
                    SessionWithShots.Field<CustomReportsBtn>(popup, "_summaryReportButton").ReportButton.onClick.Invoke();
                    SessionWithShots.Field<UnityEngine.UI.Button>(popup, "_nextButton").onClick.Invoke();
                    CloudAppTests.FramesUntil(() => done);

                    // The rendered bytes are read by reflection from ReportController's private
                    // static field, which holds the last report it generated.
                    var text = PdfText((byte[])typeof(ReportController).GetField("_lastGeneratedReportBytes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));

                    Assert.Contains("Report player", text);
                    Assert.Contains("6i", text);
                    // The group's average ball speed, shown in the app's display units.
                    var average = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(session.ShotGroups[0], Zenlanix.UnitDisplay.ShotParameter.BallSpeed,
                        Zenlanix.UnitDisplay.CalculationType.Average).DisplayValue();
                    Assert.Contains(average, text);
                }
                finally
                {
                    SessionWithShots.End();
                }
            });
        }

        [Fact]
        public void The_ios_render_builds_its_covers_over_the_reports_own_contents()
        {
            _app.Main(() =>
            {
                // The shipped session report with a cover module that reads the contents the covers are built over, rendered on
                // the iOS path.
                var report = Host.ReportLayouts.Load()[0];
                var cover = ScriptableObject.CreateInstance<ContentsReader>();
                // Replaces the layout's cover modules with the reader alone, so it is the only
                // cover module the render applies.
                typeof(Report).GetField("coverModules", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(report, new List<Zenlanix.Reports.Modules.Module> { cover });
                byte[] pdf = null;
                using var rendering = Object.FindObjectOfType<ReportRenderer>(true).RenderForIOS(report, EmptyComparison()).Subscribe(bytes => pdf = bytes);
                // Checked straight after Subscribe, so the cover modules must already have been
                // applied with the contents document by then, before the PDF bytes arrive.
                Assert.NotNull(cover.Contents);
                // The document is compiled five seconds later.
                CloudAppTests.FramesUntil(() => pdf != null);
            });
        }

        [Fact]
        public void A_cells_background_colour_fills_the_cell_in_the_pdf()
        {
            _app.Main(() =>
            {
                var cell = new Cell { background = Color.red };
                // Margins are left at their defaults and the last two arguments are null; only the
                // cell's own background is under test.
                Assert.NotNull(cell.GetPdfCell(new ModuleDataSource(EmptyComparison(), new Margins(), null, null)).Background);
            });
        }

        // The data source the reports page's controller hands the renderer, over a comparison of no shot groups.
        private static DataSource EmptyComparison() =>
            new DataSource(new ShotGroupDataModel.ShotGroupsForComparison { ShotGroups = new List<ShotGroup>() },
                new SelmeDex.FsxLivePlayer<PerformanceSession, PerformanceShot> { playerName = "Report player" }, null, Vector2.zero, null);

        // A cover module that keeps the contents document its covers are built over.
        private class ContentsReader : Zenlanix.Reports.Modules.Module
        {
            public Xfinium.Pdf.PdfFixedDocument Contents;

            /// <summary>
            /// Keeps the cover data source's content document; TryCast is applied to the data
            /// source the render passes in.
            /// </summary>
            public override void ApplyToDocument(Xfinium.Pdf.PdfDocument document, DataSource dataSource) =>
                Contents = CoverModuleDataSource.TryCast(dataSource).ContentDocument;
        }

        [Fact]
        public void The_csv_export_holds_the_sessions_shots_and_their_average()
        {
            _app.Main(() =>
            {
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                var session = SessionWithShots.Record(facade, "Export player", "5i", 90f, 110f);
                var file = Path.Combine(_app.Scene.DataDir, "export.csv");
                // Points the export at a file in the scene's data directory; the finally block
                // clears the variable again.
                System.Environment.SetEnvironmentVariable("SFB_SAVE_PATH", file);
                try
                {
                    // The reports page's export button, over the session's comparison.
                    SessionWithShots.Field<UnityEngine.UI.Button>(Object.FindObjectOfType<ReportController>(true), "_excelExportButton").onClick.Invoke();
                    // Written turns true only once the Average row is present, so a file that is
                    // still being written is not read.
                    CloudAppTests.FramesUntil(() => Written(file));

                    var rows = File.ReadAllLines(file).Select(l => l.Split(',')).ToList();
                    var speed = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(Zenlanix.UnitDisplay.ShotParameter.BallSpeed).Name;
                    // The ball speed column is found by its display name in the first row that
                    // contains it, not by a fixed index.
                    var column = rows.First(r => r.Contains(speed)).ToList().IndexOf(speed);
                    Assert.Contains(rows, r => r[0] == "5i");
                    // One row for each shot, numbered as in the session, then the group's average.
                    Assert.Equal(new[] { "1", "2", "Average" }, rows.Where(r => r.Length > column && double.TryParse(r[column], out _)).Select(r => r[0]));
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("SFB_SAVE_PATH", null);
                    SessionWithShots.End();
                }
            });
        }

        private static bool Written(string file)
        {
            // An IOException, for example while the writer still holds the file, counts as not
            // written, and the caller polls again on the next frame.
            try { return File.Exists(file) && File.ReadAllLines(file).Any(l => l.StartsWith("Average,")); }
            catch (IOException) { return false; }
        }


        // The text the PDF's pages show, read back with PDFsharp.
        private static string PdfText(byte[] pdf)
        {
            // Import mode opens the document for reading its pages; the assertion below fails on a
            // PDF with no pages.
            using var document = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import);
            Assert.True(document.PageCount > 0);
            var strings = new List<string>();
            // Walks the parsed content recursively: string literals are kept, and sequences and
            // operators' operands are descended into. A text operator's string operand is
            // collected through the COperator branch.
            void Collect(CObject content)
            {
                if (content is CString text) strings.Add(text.Value);
                else if (content is CSequence sequence) foreach (var item in sequence) Collect(item);
                else if (content is COperator op) foreach (var operand in op.Operands) Collect(operand);
            }
            foreach (var page in document.Pages)
                Collect(ContentReader.ReadContent(page));
            // Strings are joined with single spaces, so a Contains check matches text drawn across
            // separate operators only if the split falls on that space.
            return string.Join(" ", strings);
        }
    }
}
