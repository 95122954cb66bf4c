/*
 * Shows the active session's creation date and time in a TMP_Text and refreshes it when the
 * session or language changes. The session's Created string is parsed as DateTime ticks. The month
 * becomes an uppercase English enum name, which is used as a lookup key for the localized month.
 * That month is combined with the day, the year and a 12-hour time.
 */
using DataSystem;
using Zenlanix.Extensions;
using System;
using TMPro;
using UnityEngine;
using Zenject;


[RequireComponent(typeof(TMP_Text))]
public class DateComponent : MonoBehaviour
{
    /// <summary>
    /// Values start at 1 so a DateTime.Month number casts directly to its member.
    /// </summary>
    public enum Date
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }

    TMP_Text _text;

    [SerializeField]
    bool newLineBreak = true;

    /// <summary>
    /// Holds the last parsed session time; it is written but not read back for the language
    /// refresh.
    /// </summary>
    DateTime _sessionDateTimeCache;

    /// <summary>
    /// 12-hour clock with minutes and an AM/PM designator; "tt" follows the current culture.
    /// </summary>
    const string TimeFormat = "hh:mm tt";

    /// <summary>
    /// used for Zenject dependency injection
    /// </summary>
    DataSystemFacade _dataSystemFacade;

    [Inject]
    void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    void Awake()
    {
        _text = GetComponent<TMP_Text>();
    }
    void OnEnable()
    {
        _dataSystemFacade.ActiveManager.OnActive += HandleOnActiveChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleOnLanguageChange;
    }

    void OnDisable()
    {
        _dataSystemFacade.ActiveManager.OnActive -= HandleOnActiveChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= HandleOnLanguageChange;
    }

    void HandleOnActiveChange(PerformanceAppActiveArgs args)
    {

        // Skips the update when the active session is unchanged, such as an activation that only
        // switches shots.
        if (args.ActiveSession != null  && args.InactiveSession != args.ActiveSession)
        {
            SetText(args.ActiveSession);
        }
    }

    void HandleOnLanguageChange(string language)
    {
        PerformanceSession activeSession = _dataSystemFacade.GetActiveSession();

        if (activeSession != null)
        {
            SetText(activeSession);
        }
    }

    void SetText(PerformanceSession session)
    {
        // long.Parse throws on a non-numeric Created value, and the DateTime constructor throws on
        // ticks outside its range.
        _sessionDateTimeCache = new DateTime(long.Parse(session.Created));
        UpdateDateTimeText(_sessionDateTimeCache);
    }

    void UpdateDateTimeText(DateTime dateTime)
    {
        string month = LanguageProcessor.GetString(GetMonth(dateTime.Month));
        string date = string.Format("{0} {1}, {2}", month, dateTime.Day, dateTime.Year);
        string time = dateTime.ToString(TimeFormat);
        this.Log("UpdateTimeText called".Color(Color.cyan));
        // newLineBreak chooses between putting the time on its own line and keeping it on one line
        // after three spaces.
        _text.text = date + (newLineBreak ? "\n" : "   ") + time;
    }
    string GetMonth(int monthNumber)
    {
        // An out-of-range month falls back to January instead of throwing on the cast.
        if (monthNumber < 1 || monthNumber > 12)
        {
            return TransformEnumToString(Date.January);
        }
        
        return TransformEnumToString((Date)monthNumber);
    }

    string TransformEnumToString(Date date)
    {
        // For example, month 3 gives the key "MARCH".
        return date.ToString().ToUpper();
    }
}
