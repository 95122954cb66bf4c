/*
 * Edits a session's name and notes and can delete it. HandleOnPanelOpen has to run first, because
 * it stores the session that SaveSessionFieldsToCurrent and TestDelete act on. It also fills both
 * input fields and, when a date label is assigned, shows the creation time. Saving builds a new
 * configuration from the two fields and passes it, with the stored session, to the configurator's
 * OnEdit callback; nothing happens if no handler is attached.
 */
using TMPro;
using UnityEngine;
using Zenject;

public class EditSessionPanelView : MonoBehaviour
{
    [SerializeField] private TMP_Text dateText;
    [SerializeField] private TMP_InputField nameInputField;
    [SerializeField] private TMP_InputField notesInputField;


    private ISessionConfigurator SessionConfig;
    private PerformanceSession TrackedSession;
    /// <summary>
    /// Only when the current language equals this name are the short English month abbreviations
    /// used; every other language gets localized month strings.
    /// </summary>
    private const string BaseLanguage = "English";

    private DataSystem.DataSystemFacade _dataSystemFacade;
    
    [Inject]
    private void Constructor(SessionConfigurator _sessionConfig, DataSystem.DataSystemFacade dataSystemFacade)
    {
        SessionConfig = _sessionConfig;
        _dataSystemFacade = dataSystemFacade;
    }
    
    /// <summary>
    /// Expects Created to hold month/day/year, a time and a suffix, separated by spaces; fewer
    /// parts throw IndexOutOfRangeException. Example: "3/D/YYYY 2:05:30 PM" with English active
    /// becomes "Mar. D, YYYY - 2:05 PM".
    /// </summary>
    private string CreatedToDate(PerformanceSession session)
    {
        string[] dateTime = session.Created.Split(' ');
        string[] fullDate = dateTime[0].Split('/');

        //month
        string date = fullDate[0];
        string day = fullDate[1];
        string year = fullDate[2];
        bool isBaseLanguage = false;

        if (LanguageProcessor.CurrentLanguage == BaseLanguage)
        {
            isBaseLanguage = true;
        }

        // A month value outside the unpadded cases 1 to 12, such as "03", falls through and is
        // shown as it is.
        switch (date)
        {
            case "1":
                date = isBaseLanguage ? "Jan." : LanguageProcessor.GetString("JANUARY");
                break;
            case "2":
                date = isBaseLanguage ? "Feb." : LanguageProcessor.GetString("FEBRUARY");
                break;
            case "3":
                date = isBaseLanguage ? "Mar." : LanguageProcessor.GetString("MARCH");
                break;
            case "4":
                date = isBaseLanguage ? "Apr." : LanguageProcessor.GetString("APRIL");
                break;
            case "5":
                date = isBaseLanguage ? "May" : LanguageProcessor.GetString("MAY");
                break;
            case "6":
                date = isBaseLanguage ? "Jun." : LanguageProcessor.GetString("JUNE");
                break;
            case "7":
                date = isBaseLanguage ? "Jul." : LanguageProcessor.GetString("JULY");
                break;
            case "8":
                date = isBaseLanguage ? "Aug." : LanguageProcessor.GetString("AUGUST");
                break;
            case "9":
                date = isBaseLanguage ? "Sept." : LanguageProcessor.GetString("SEPTEMBER");
                break;
            case "10":
                date = isBaseLanguage ? "Oct." : LanguageProcessor.GetString("OCTOBER");
                break;
            case "11":
                date = isBaseLanguage ? "Nov." : LanguageProcessor.GetString("NOVEMBER");
                break;
            case "12":
                date = isBaseLanguage ? "Dec." : LanguageProcessor.GetString("DECEMBER");
                break;
        }

        string time = dateTime[1];
        int firstColon = time.IndexOf(':');
        int lastColon = time.LastIndexOf(':');
        // Seconds are dropped only when the time has two colons. In "2:05:30" the colons sit at 1
        // and 4, so text from index 4 is removed; "2:05" has one colon and is kept.
        if (lastColon > firstColon) time = time.Remove(lastColon);

        return date + " " + day + ", " + year + " - " + time + " " + dateTime[2];
    }

    /// <summary>
    /// Fills the name and notes fields from the session.
    /// </summary>
    public void HandleOnPanelOpen(PerformanceSession session)
    {
        TrackedSession = session;

        string sessionName = session.Name;
        nameInputField.text = sessionName;
        notesInputField.text = session.Notes;

        if (dateText) dateText.text = CreatedToDate(session);
    }
    
    public void SaveSessionFieldsToCurrent()
    {
       var updatedSession = new SessionConfigurator.SessionConfiguration()
        {
            Name       = nameInputField.text,
            Notes    = notesInputField.text,
        };
       
       SessionConfig.OnEdit?.Invoke(TrackedSession, updatedSession);
    }

    public void TestDelete()
    {
        ServiceLocator.Instance.ComparisonSystem.SetSessionEnabledForComparison(TrackedSession, false);
        _dataSystemFacade.DeleteSession(TrackedSession);
    }
}
