/*
 * Records which table-of-contents entry the following content belongs to by setting
 * CurrentHeaderMarker on the data source. Shot group sources get the shot group name, shortened if
 * long, and session sources get the club name; any other source is left unchanged.
 * TableOfContentsEndMarkerModule later appends CurrentHeaderMarker once for each page that has no
 * header, so the marker set last fills the trailing pages.
 */
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules.TableOfContents
{
    /// <summary>
    /// Creates markers on a packet builder that a ToC uses to generate a table of contents.
    /// Level is for indentation. Recommended ascending values from 1.
    /// </summary>
    [CreateAssetMenu(
        fileName = "TableOfContentsMarkerModule-",
        menuName = "Zenlanix/Reports/Modules/TableOfContentsMarkerModule")]
    public class TableOfContentsMarkerModule : FlowModule
    {
        [SerializeField, Range(1, 8)] private int headerLevel = 1;

        protected override void ApplyToFlowDocument(PdfFlowDocument flowDocument,
            ModuleDataSource dataSource)
        {
            if (dataSource is ShotGroupDataSource shotGroupDataSource)
            {
                string shotGroupName = shotGroupDataSource.ShotGroup.Name;
                // Names longer than 15 characters keep their first 15 and gain "...". A
                // 20-character name becomes 18 characters; a 15-character name stays whole.
                string truncatedHeader = (shotGroupName.Length <= 15)
                    ? shotGroupName
                    : $"{shotGroupName.Substring(0, 15)}...";

                shotGroupDataSource.CurrentHeaderMarker = new HeaderInformation(headerLevel, truncatedHeader,
                    shotGroupDataSource.ShotGroup, shotGroupDataSource.IsUsedForClubData);
            }
            else if (dataSource is SessionDataSource facilityDataSource)
            {
                string clubName = facilityDataSource.ClubName ?? "";
                facilityDataSource.CurrentHeaderMarker = new HeaderInformation(headerLevel, clubName, clubName,
                    facilityDataSource.IsUsedForClubData);
            }
        }
    }
}
