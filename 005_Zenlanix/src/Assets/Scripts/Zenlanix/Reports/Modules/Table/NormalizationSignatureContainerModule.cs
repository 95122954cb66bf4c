/*
 * Builds a report module's PDF table rows, choosing between two serialized row lists by whether
 * the data source holds normalized shot groups.
 */
namespace Assets.Scripts.Zenlanix.Reports.Modules.Table
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Zenlanix.Reports.Modules.DataSources;
    using global::Zenlanix.Reports.Modules.Table;
    using UnityEngine;
    using Xfinium.Pdf.FlowDocument;

    /// <summary>
    /// Добавляет строки для подписей тренера и ученика, при условии, что ShotGroup нормализован.
    /// </summary>
    [CreateAssetMenu(fileName = "NormalizationSignatureContainerModule-",
          menuName = "Zenlanix/Reports/Modules/NormalizationSignatureContainerModule")]
    public class NormalizationSignatureContainerModule : CustomTableModule
    {
        /// <summary>
        /// These rows are used in place of the inherited rows whenever the normalization condition
        /// below is false.
        /// </summary>
        [SerializeField]
        protected List<ModuleRow> rowsTest = new List<ModuleRow>();

        protected override List<PdfFlowTableRow> ConstructModuleRows(ModuleDataSource moduleDataSource)
        {
            var areRowsActive = false;

            // A shot-group source needs its group normalized and the aggregator's normalization
            // mode on, while a session source needs any one normalized group. Any other source
            // type leaves the flag false and gets the fallback rows.
            if (moduleDataSource is ShotGroupDataSource)
            {
                var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
                areRowsActive = shotGroupDataSource.ShotGroup.IsGroupNormalized() && shotGroupDataSource.sessionDataAggregator.IsNormalizationModeOn;
            }
            else if (moduleDataSource is SessionDataSource)
            {
                var sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
                areRowsActive = sessionDataSource.AllShotGroups.Any(x => x.IsGroupNormalized());
            }

            var pdfRows = new List<PdfFlowTableRow>();

            // Every chosen row is rendered against the same data source, in list order.
            foreach (var row in areRowsActive ? rows : rowsTest)
            {
                pdfRows.Add(row.GetPdfRow(moduleDataSource));
            }

            return pdfRows;
        }
    }
}
