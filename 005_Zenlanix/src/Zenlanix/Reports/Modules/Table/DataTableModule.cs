/*
 * Builds a PDF table whose columns are a fixed list of shot parameters. A session source gives one
 * data row per shot group. A shot-group source gives one row per enabled shot, followed by the
 * below rows. Each cell renders from a data source built for its column's parameter, after
 * UpdateParam swaps that parameter according to the global display settings. Templates alternate
 * by source index, and a paragraph cell's normalization style is switched on only while its cell
 * renders. SetRowGenerationIndices limits which groups or shots are rendered.
 */
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Reports.Modules.Text;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Reports.Modules.Table
{
    [CreateAssetMenu(fileName = "DataTableModule-", menuName = "Zenlanix/Reports/Modules/DataTableModule")]
    public class DataTableModule : CompositeTableModule
    {
        /// <summary>
        /// One entry per column, and cells are read from every row template by the same column
        /// index, so each template needs at least this many cells.
        /// </summary>
        [SerializeField]
        private List<ShotParameter> columnTypes;

        [SerializeField]
        private List<ModuleRow> aboveRows;

        /// <summary>
        /// Chosen by the parity of the item's index in the source list, so index 0 uses
        /// evenDataRow.
        /// </summary>
        [SerializeField]
        private ModuleRow oddDataRow;

        [SerializeField]
        private ModuleRow evenDataRow;

        /// <summary>
        /// Rendered only after the shots of a shot-group source, never for a session source.
        /// </summary>
        [SerializeField]
        private List<ModuleRow> belowRows;

        [SerializeField]
        private ParameterOrigin parameterOrigin;

        [SerializeField]
        private ParameterOrigin parameterOriginBelow;

        /// <summary>
        /// When set, UpdateParam returns each column parameter unchanged, whatever the display
        /// settings are.
        /// </summary>
        [SerializeField]
        private bool ignoreSettingsCheck;

        /// <summary>
        /// When set, data rows are neither filled nor emitted, though each item is still visited;
        /// header rows and below rows are still produced.
        /// </summary>
        [SerializeField]
        private bool skipDataRows;

        /// <summary>
        /// Range over shot groups or shots, depending on the source, with endIndex exclusive. A
        /// negative endIndex, or one of at least the count, means "to the end". Not serialized; the
        /// values stay on the instance between calls.
        /// </summary>
        private int startIndex = 0;
        private int endIndex = -1;

        /// <summary>
        /// Empty, so the template cells of this table are not reported as contained modules.
        /// </summary>
        public override List<Module> GetContainedModules() { return new List<Module>(); }

        protected override List<PdfFlowTableRow> ConstructModuleRows(ModuleDataSource moduleDataSource)
        {
            // The shot-group path is tried first. The bare catch also catches failures while
            // building shot rows, not only a failed cast, and then the same source is retried as a
            // session. If that fails too, the error is logged and an empty list is returned.
            try
            {
                ShotGroupDataSource shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
                return ConstructModuleRows(shotGroupDataSource);
            }
            catch
            {
                try
                {
                    SessionDataSource sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
                    return ConstructModuleRows(sessionDataSource);
                }
                catch (InvalidCastException ex)
                {
                    Logger.LogError("moduleDataSource could not be cast to ShotGroupDataSource or SessionDataSource");
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                }
            }
            
            return new List<PdfFlowTableRow>();
        }

        /// <summary>
        /// Same fallback order as ConstructModuleRows: shot-group header cells use group-level
        /// parameter sources, and session header cells use session-level ones.
        /// </summary>
        protected override List<PdfFlowTableRow> ConstructModuleHeaderRows(ModuleDataSource moduleDataSource)
        {
            try
            {
                ShotGroupDataSource shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
                return ConstructModuleHeaderRows(shotGroupDataSource);
            }
            catch
            {
                try
                {
                    SessionDataSource sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
                    return ConstructModuleHeaderRows(sessionDataSource);
                }
                catch (InvalidCastException ex)
                {
                    Logger.LogError("moduleDataSource could not be cast to ShotGroupDataSource or SessionDataSource");
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                }
            }

            return new List<PdfFlowTableRow>();
        }

        /// <summary>
        /// Gives one PDF row per above-row template, each column rendered from a
        /// SessionParamDataSource for its parameter. A failing cell is logged and left out, so the
        /// following cells move one column left.
        /// </summary>
        private List<PdfFlowTableRow> ConstructModuleHeaderRows(SessionDataSource sessionDataSource)
        {
            List<PdfFlowTableRow> rowsForColumns = new List<PdfFlowTableRow>();

            for (int rowIndex = 0; rowIndex < this.aboveRows.Count; rowIndex++)
            {
                List<PdfFlowTableCell> pdfCells = new List<PdfFlowTableCell>();

                for (int columnIndex = 0; columnIndex < this.columnTypes.Count; columnIndex++)
                {
                    try
                    {
                        AddHeaderRowCell(this.columnTypes[columnIndex], this.aboveRows[rowIndex].cells[columnIndex], sessionDataSource, pdfCells);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex.Message);
                    }
                }

                PdfFlowTableRow pdfRow = this.aboveRows[rowIndex].GetPdfRow(sessionDataSource, pdfCells);
                rowsForColumns.Add(pdfRow);
            }
            return rowsForColumns;
        }

        /// <summary>
        /// Same shape as the session overload, but cells come from AddBelowCell with group-level
        /// data and get no normalization styling.
        /// </summary>
        private List<PdfFlowTableRow> ConstructModuleHeaderRows(ShotGroupDataSource shotGroupDataSource)
        {
            List<PdfFlowTableRow> rowsForColumns = new List<PdfFlowTableRow>();

            for (int rowIndex = 0; rowIndex < this.aboveRows.Count; rowIndex++)
            {
                List<PdfFlowTableCell> pdfCells = new List<PdfFlowTableCell>();

                for (int columnIndex = 0; columnIndex < this.columnTypes.Count; columnIndex++)
                {
                    try
                    {
                        AddBelowCell(this.aboveRows[rowIndex].cells[columnIndex], this.columnTypes[columnIndex], false, shotGroupDataSource, pdfCells);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex.Message);
                    }
                }

                PdfFlowTableRow pdfRow = this.aboveRows[rowIndex].GetPdfRow(shotGroupDataSource, pdfCells);
                rowsForColumns.Add(pdfRow);
            }
            return rowsForColumns;
        }


        /// <summary>
        /// startIndex is used unclamped: a start past the end renders nothing, and a negative start
        /// throws on the indexer. The dispatching overload logs that throw and returns no rows.
        /// </summary>
        private List<PdfFlowTableRow> ConstructModuleRows(SessionDataSource sessionDataSource)
        {
            List<PdfFlowTableRow> rowsForColumns = new List<PdfFlowTableRow>();

            List<ShotGroup> shotGroups = sessionDataSource.ShotGroups;

            // Clamps into a local, so the field keeps its configured value for later calls on
            // this asset. For example, with endIndex -1 and 5 groups, the local becomes 5.
            int clampedEndIndex = this.endIndex;
            if (clampedEndIndex < 0 || clampedEndIndex >= shotGroups.Count)
            {
                clampedEndIndex = shotGroups.Count;
            }
            for (int rowIndex = this.startIndex; rowIndex < clampedEndIndex; rowIndex++)
            {
                var shotGroup = shotGroups[rowIndex];
                var shotGroupDataSource = new ShotGroupDataSource(sessionDataSource, shotGroup, sessionDataSource.sessionDataAggregator);
                // With startIndex 3, the first rendered row is group 3 and uses oddDataRow.
                ModuleRow moduleRow = rowIndex % 2 != 0 ? oddDataRow : evenDataRow;
                List<PdfFlowTableCell> pdfCells = new List<PdfFlowTableCell>();

                // GetCells copies the list but not the cells, so cells[i] and moduleRow.cells[i]
                // are the same object and the styling below reaches the rendered cell.
                List<Cell> cells = moduleRow.GetCells();

                for (int columnIndex = 0; columnIndex < this.columnTypes.Count; columnIndex++)
                {
                    if (!this.skipDataRows)
                    {
                        try
                        {
                            // The template's paragraph module is shared by every row that uses it,
                            // so the style is set just before rendering and cleared right after.
                            // Without the reset, it would carry into the next row.
                            UpdateCellsNormalizationData(moduleRow.cells[columnIndex], this.columnTypes[columnIndex], shotGroupDataSource.ShotGroup.IsGroupNormalized(), shotGroupDataSource.sessionDataAggregator.IsNormalizationModeOn);
                            AddGroupDataCell(this.columnTypes[columnIndex], shotGroupDataSource, cells[columnIndex],
                                pdfCells);
                            UpdateCellsNormalizationData(moduleRow.cells[columnIndex], this.columnTypes[columnIndex], false, false);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex.Message);
                        }
                    }
                }
                // With skipDataRows set, the whole row is dropped rather than emitted with empty
                // cells.
                if (!this.skipDataRows)
                {
                    PdfFlowTableRow pdfRow = moduleRow.GetPdfRow(shotGroupDataSource, pdfCells);
                    rowsForColumns.Add(pdfRow);
                }
            }

            return rowsForColumns;
        }

        private List<PdfFlowTableRow> ConstructModuleRows(ShotGroupDataSource shotGroupDataSource)
        {
            List<PdfFlowTableRow> rowsForColumns = new List<PdfFlowTableRow>();

            // Disabled shots are skipped but keep their index, so numbering and template parity
            // follow the full shot list, not the rendered rows.
            ShotGroup shotGroup = shotGroupDataSource.ShotGroup;
            Collection<PerformanceShot> shots = shotGroup.Shots;

            int clampedEndIndex = this.endIndex;
            if (clampedEndIndex < 0 || clampedEndIndex >= shots.Count)
            {
                clampedEndIndex = shots.Count;
            }

            for (int rowIndex = this.startIndex; rowIndex < clampedEndIndex; rowIndex++)
            {
                var shot = shots[rowIndex];

                if (shot.Enabled)
                {
                    // Passes the 1-based list position: with shot 1 disabled and shots 0 and 2
                    // enabled, the rendered rows get 1 and 3.
                    var shotDataSource = new ShotDataSource(shotGroupDataSource, shot, rowIndex + 1, shotGroupDataSource.sessionDataAggregator);
                    ModuleRow moduleRow = rowIndex % 2 != 0 ? oddDataRow : evenDataRow;
                    List<PdfFlowTableCell> pdfCells = new List<PdfFlowTableCell>();

                    List<Cell> cells = moduleRow.GetCells();

                    for (int columnIndex = 0; columnIndex < this.columnTypes.Count; columnIndex++)
                    {
                        if (!this.skipDataRows)
                        {
                            // Null template cells leave their column out. The index lookup sits
                            // outside the try, so a template with too few cells throws out of this
                            // method to the dispatcher's fallback.
                            var shotParamCell = cells[columnIndex] as ModuleCell;

                            if (shotParamCell != null)
                            {
                                try
                                {
                                    UpdateCellsNormalizationData(moduleRow.cells[columnIndex], this.columnTypes[columnIndex], shotGroupDataSource.ShotGroup.IsGroupNormalized(), shotGroupDataSource.sessionDataAggregator.IsNormalizationModeOn);
                                    AddDataCell(this.columnTypes[columnIndex], shotDataSource, shotParamCell,
                                        pdfCells);
                                    UpdateCellsNormalizationData(moduleRow.cells[columnIndex], this.columnTypes[columnIndex], false, false);
                                }
                                catch (Exception ex)
                                {
                                    Logger.LogError(ex.Message);
                                }
                            }
                        }
                    }
                    if (!this.skipDataRows)
                    {
                        PdfFlowTableRow pdfRow = moduleRow.GetPdfRow(shotDataSource, pdfCells);
                        rowsForColumns.Add(pdfRow);
                    }
                }
            }

            // Below rows follow all shot rows and get the same normalization styling as the data
            // rows. Here a failing cell ends the row, and the cells gathered so far are still
            // emitted.
            foreach (var belowRow in this.belowRows)
            {
                List<PdfFlowTableCell> pdfCells = new List<PdfFlowTableCell>();
                for (int columnIndex = 0; columnIndex < this.columnTypes.Count; columnIndex++)
                {
                    try
                    {

                        UpdateCellsNormalizationData(belowRow.cells[columnIndex], this.columnTypes[columnIndex], shotGroupDataSource.ShotGroup.IsGroupNormalized(), shotGroupDataSource.sessionDataAggregator.IsNormalizationModeOn);
                        AddBelowCell(belowRow.cells[columnIndex], this.columnTypes[columnIndex], false, shotGroupDataSource, pdfCells);
                        UpdateCellsNormalizationData(belowRow.cells[columnIndex], this.columnTypes[columnIndex], false, false);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex.Message);
                        break;
                    }
                }

                PdfFlowTableRow pdfRow = belowRow.GetPdfRow(shotGroupDataSource, pdfCells);
                rowsForColumns.Add(pdfRow);
            }
            return rowsForColumns;
        }

        /// <summary>
        /// The column parameter, after display substitution, is wrapped with the group into a
        /// ShotGroupParamDataSource, which the template cell renders.
        /// </summary>
        private void AddGroupDataCell(ShotParameter shotParameter, ShotGroupDataSource shotGroupDataSource, Cell cell, List<PdfFlowTableCell> pdfCells, bool checkLast = false)
        {

            var sp = shotParameter;

            sp = UpdateParam(sp);

            var groupDataSource = new ShotGroupParamDataSource(shotGroupDataSource, sp, shotGroupDataSource.sessionDataAggregator);

            PdfFlowTableCell pdfCell = cell.GetPdfCell(groupDataSource, checkLast);

            if (checkLast)
            {
                pdfCell.StructureElement = new Xfinium.Pdf.LogicalStructure.PdfStructureElement();
                pdfCells.FindLast((PdfFlowTableCell q) => true).StructureElement = new Xfinium.Pdf.LogicalStructure.PdfStructureElement();
            }

            pdfCells.Add(pdfCell);
        }

        /// <summary>
        /// With spin shown as SideBack, a TotalSpin column renders BackSpin and a SpinAxis column
        /// renders SideSpin. The settings are read on each call, so the columns follow the settings
        /// current at render time.
        /// </summary>
        private ShotParameter UpdateParam(ShotParameter shotParam)
        {
            if (ignoreSettingsCheck)
            {
                return shotParam;
            }
            if (ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.SideBack)
            {
                if (shotParam == ShotParameter.TotalSpin) shotParam = ShotParameter.BackSpin;
                if (shotParam == ShotParameter.SpinAxis) shotParam = ShotParameter.SideSpin;
            }

            // With FaceToPath selected, both face columns render FaceToPath. With any other value
            // except FaceToTarget, both render FaceToTarget. With FaceToTarget, each keeps its own
            // parameter.
            if (ServiceLocator.Instance.UnitDisplaySettings.SelectedFaceAngleDisplay != FaceAngleDisplay.FaceToTarget)
            {
                bool swap = ServiceLocator.Instance.UnitDisplaySettings.SelectedFaceAngleDisplay == FaceAngleDisplay.FaceToPath;

                if (shotParam == ShotParameter.FaceToTarget || shotParam == ShotParameter.FaceToPath)
                {
                    shotParam = swap ? ShotParameter.FaceToPath : ShotParameter.FaceToTarget;
                }
            }

            return shotParam;
        }

        /// <summary>
        /// Renders one shot cell from a ShotParamDataSource that combines the shot with its
        /// substituted column parameter.
        /// </summary>
        private void AddDataCell(ShotParameter shotParameter, ShotDataSource shotDataSource, ModuleCell shotParamCell, List<PdfFlowTableCell> pdfCells)
        {
            ShotParameter sp = shotParameter;
            sp = UpdateParam(sp);

            var paramSource = new ShotParamDataSource(shotDataSource, sp, shotDataSource.sessionDataAggregator);

            PdfFlowTableCell pdfCell = shotParamCell.GetPdfCell(paramSource, false);

            pdfCells.Add(pdfCell);
        }

        /// <summary>
        /// Group-level cell used by shot-group above rows and by below rows; each call in this
        /// class passes false for transparent.
        /// </summary>
        private void AddBelowCell(ModuleCell cell, ShotParameter shotParameter, bool transparent, ShotGroupDataSource shotGroupDataSource, List<PdfFlowTableCell> pdfCells)
        {
            ShotParameter sp = shotParameter;

            sp = UpdateParam(sp);

            var groupDataSource = new ShotGroupParamDataSource(shotGroupDataSource, sp, shotGroupDataSource.sessionDataAggregator);
            PdfFlowTableCell pdfCell = cell.GetPdfCell(groupDataSource, transparent);
            pdfCells.Add(pdfCell);

        }
        /// <summary>
        /// Only ParagraphsModule cells change. A null module casts to null and is skipped, and any
        /// other module type throws on the cast, which is logged. The style is on only when the
        /// parameter qualifies, the group is normalized and normalization mode is on.
        /// </summary>
        private void UpdateCellsNormalizationData(ModuleCell cell, ShotParameter shotParameter, bool isGroupNormalized, bool isAppNormalizationActive)
        {
            try
            {
                var textModule = (ParagraphsModule)cell.module;

                if (textModule != null)
                {
                    textModule.SetTextNormalizationStyle(CheckNormalizationParameters(shotParameter) && isGroupNormalized && isAppNormalizationActive);
                }
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
            }
        }

        /// <summary>
        /// Decides by where the parameter falls in the enum order: None is excluded, everything up
        /// to TotalOffline is included, and everything from HangTime on is
        /// included except ClubSpeedImpactPoint. Reordering ShotParameter changes the result.
        /// </summary>
        private bool CheckNormalizationParameters(ShotParameter? parameter)
        {
            if (parameter != null)
            {
                if (parameter == ShotParameter.None)
                {
                    return false;
                }
                else if ((parameter >= 0 && parameter <= ShotParameter.TotalOffline) ||
                    (parameter >= ShotParameter.HangTime && parameter != ShotParameter.ClubSpeedImpactPoint))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Header cell for session sources, rendered from a SessionParamDataSource for the
        /// substituted parameter.
        /// </summary>
        private void AddHeaderRowCell(ShotParameter shotParameter, ModuleCell cell, SessionDataSource sessionDataSource, List<PdfFlowTableCell> pdfCells)
        {
            ShotParameter sp = shotParameter;
            sp = UpdateParam(sp);

            var paramSource = new SessionParamDataSource(sessionDataSource, sp, sessionDataSource.sessionDataAggregator);

            PdfFlowTableCell pdfCell = cell.GetPdfCell(paramSource, false);

            pdfCells.Add(pdfCell);
        }

        /// <summary>
        /// The range holds for this and every later build on the instance until reset; pass -1 as
        /// endIndex to run to the end of the list.
        /// </summary>
        public void SetRowGenerationIndices(int startIndex, int endIndex)
        {
            this.startIndex = startIndex;
            this.endIndex = endIndex;
        }
    }
}
