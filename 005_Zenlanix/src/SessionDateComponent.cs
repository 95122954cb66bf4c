/*
 * Shows the current date on the attached TMP_Text as a month name followed by DateTime.Now
 * formatted with the serialized pattern. The text is set once in Awake. It is set again whenever
 * the language model raises NotifyLanguageChange, which is subscribed while the object is enabled
 * and unsubscribed on disable. Month names are English abbreviations when the current language is
 * English and localized strings otherwise.
 */
using System;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class SessionDateComponent : MonoBehaviour
{
    /// <summary>
    /// Custom DateTime format string; any literal backslash-n typed in the Inspector is turned into
    /// a real line break before use.
    /// </summary>
    [SerializeField] private string dateTimeFormat;

    private const string BaseLanguage = "English";

    private void Awake()
    {
        SetDateText();
    }

    /// <summary>
    /// The language argument is ignored; GetMonth reads LanguageProcessor.CurrentLanguage itself.
    /// </summary>
    private void RespondToLanguageChange(string language)
    {
        SetDateText();
    }

    private void OnEnable()
    {
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += RespondToLanguageChange;
    }

    private void OnDisable()
    {
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= RespondToLanguageChange;
    }


    private void SetDateText()
    {
        // The converted format is written back to the field, so later calls find no backslash-n
        // left and the replace has no effect.
        dateTimeFormat = dateTimeFormat.Replace("\\n", "\n");
        var text = GetComponent<TMP_Text>();

        var now = DateTime.Now;
        // Month.ToString gives unpadded 1 to 12, so it matches one case in GetMonth; for example,
        // month 9 becomes "Sept." in English.
        string month = GetMonth(now.Month.ToString());
        string date = now.ToString(dateTimeFormat);
        string dateString = month + " " + date;
        text.text = dateString;
    }

    private string GetMonth(string month)
    {
        bool isBaseLanguage = false;

        if (LanguageProcessor.CurrentLanguage == BaseLanguage)
        {
            isBaseLanguage = true;
        }

        switch (month)
        {
            case "1":
                month = isBaseLanguage ? "Jan." : LanguageProcessor.GetString("JANUARY");
                break;
            case "2":
                month = isBaseLanguage ? "Feb." : LanguageProcessor.GetString("FEBRUARY");
                break;
            case "3":
                month = isBaseLanguage ? "Mar." : LanguageProcessor.GetString("MARCH");
                break;
            case "4":
                month = isBaseLanguage ? "Apr." : LanguageProcessor.GetString("APRIL");
                break;
            case "5":
                month = isBaseLanguage ? "May" : LanguageProcessor.GetString("MAY");
                break;
            case "6":
                month = isBaseLanguage ? "Jun." : LanguageProcessor.GetString("JUNE");
                break;
            case "7":
                month = isBaseLanguage ? "Jul." : LanguageProcessor.GetString("JULY");
                break;
            case "8":
                month = isBaseLanguage ? "Aug." : LanguageProcessor.GetString("AUGUST");
                break;
            case "9":
                month = isBaseLanguage ? "Sept." : LanguageProcessor.GetString("SEPTEMBER");
                break;
            case "10":
                month = isBaseLanguage ? "Oct." : LanguageProcessor.GetString("OCTOBER");
                break;
            case "11":
                month = isBaseLanguage ? "Nov." : LanguageProcessor.GetString("NOVEMBER");
                break;
            case "12":
                month = isBaseLanguage ? "Dec." : LanguageProcessor.GetString("DECEMBER");
                break;
        }

        return month;
    }
}
