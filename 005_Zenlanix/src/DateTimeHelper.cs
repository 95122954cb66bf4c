// The app's date and time format strings and the formatter that writes English month names (the keys the language tables translate).
using System;
using System.Globalization;

/// <summary>
/// Formats with the invariant culture, so month names stay in English whatever the machine's
/// locale is; callers translate them afterwards.
/// </summary>
public static class DateTimeHelper
{
    // "March 5 2024": month, day and year separated by single spaces.
    public const string DATE_FORMAT_MONTH_DAY_YEAR = "MMMM d yyyy";
    // "Mar 5, 2024".
    public const string DATE_FORMAT_MONT_D_YYYY = "MMM d, yyyy";
    // "Mar": the abbreviated month alone.
    public const string DATE_FORMAT_MON_ABR = "MMM";
    // "3/5/2024 2:07:09.123".
    public const string DATE_FORMAT_M_D_YYYY_H_MM_SS_FFF = "M/d/yyyy h:mm:ss.fff";
    // "03/05/2024" and "14:07:09" for the shot rows of the Excel export.
    public const string DATE_FORMAT_SHOT_EXCEL = "MM/dd/yyyy";
    public const string TIME_FORMAT_SHOT_EXCEL = "HH:mm:ss";

    public static string FormatDateTime(DateTime dateTime, string format)
    {
        return dateTime.ToString(format, CultureInfo.InvariantCulture);
    }
}
