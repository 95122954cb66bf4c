/*
 * Three kinds of report text content: default, user name or date.
 */
namespace Zenlanix.Reports.Modules.Text
{
    public enum DynamicReportTextData
    {
        Default, UserName, Date
    }
}
