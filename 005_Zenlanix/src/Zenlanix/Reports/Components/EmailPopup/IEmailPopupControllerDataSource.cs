/*
 * Supplies the popup's email entries as a dictionary keyed by integer.
 */
using System.Collections.Generic;

namespace Zenlanix.Reports.Components.EmailPopup
{
	public interface IEmailPopupControllerDataSource
	{
		Dictionary<int, EmailDictionaryData> UpdateEmails();
	}
}
