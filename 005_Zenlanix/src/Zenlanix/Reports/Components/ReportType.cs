/*
 * The seven report kinds; the last is named only by the initials SFE.
 */
namespace Zenlanix.Reports.Components
{
	public enum ReportType
	{
		GappingAnalysisReport,
		SummaryReport,
		BallFlightReport,
		ClubDeliveryReport,
		ClubCompareReport,
		FullDetailReport,
		SFE
	}
}
