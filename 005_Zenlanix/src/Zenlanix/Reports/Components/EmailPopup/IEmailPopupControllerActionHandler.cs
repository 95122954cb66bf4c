/*
 * Two actions for the email popup: store a recipient address and email the report.
 */
namespace Zenlanix.Reports.Components.EmailPopup
{
	public interface IEmailPopupControllerActionHandler
	{
		void SetEmailToReport(string email);
		void EmailReport();
	}
}
