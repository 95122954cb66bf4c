/*
 * Restricts a TMP input field to a ten-character, slash-separated date. Awake caps the length and
 * installs ValidateInput, which accepts digits at positions 0–1, 3–4 and 6–9 and a slash at
 * positions 2 and 5. A digit typed where a slash belongs is added after an automatic slash.
 * DateSetupCorrection clamps the first part to 1–12 and the second to 1–31, then writes the result
 * back to the field. The field reference is static, so both paths write to the field of the
 * instance that last ran Awake.
 */
using System;
using TMPro;
using UnityEngine;
using Zenlanix.Tools;
using Logger = Zenlanix.Tools.Logger;

[RequireComponent(typeof(TMP_InputField))]
public class TmpBirthDayValidation : MonoBehaviour
{
    private static TMP_InputField input;

    private void Awake()
    {
        input = GetComponent<TMP_InputField>();
        if (input)
        {
            input.characterLimit = 10;
            input.onValidateInput = ValidateInput;
        }
    }

    /// <summary>
    /// Returning '\0' tells TMP_InputField to drop the typed character.
    /// </summary>
    private static char ValidateInput(string text, int charIndex, char addedChar)
    {
        if ((charIndex == 0) ||
            (charIndex == 1) ||
            (charIndex == 3) ||
            (charIndex == 4) ||
            (charIndex == 6) ||
            (charIndex == 7) ||
            (charIndex == 8) ||
            (charIndex == 9))
        {
            if (char.IsDigit(addedChar))
            {
                return addedChar;
            }
        }
        else if ((charIndex == 2) || (charIndex == 5))
        {
            if (addedChar == '/')
            {
                return addedChar;
            }
            else if (char.IsDigit(addedChar))
            {
                // Example: typing '1' after "12" replaces the text with "12/1" and moves the caret
                // to the end. The typed character itself is still rejected by the '\0' below.
                InsertCharacter(text, addedChar);
            }
        }
        return '\0';
    }

    private static void InsertCharacter(string text, char newDigit)
    {
        input.text = text + $"/{newDigit}";
        input.MoveToEndOfLine(false, false);
    }

    public void DateSetupCorrection(string dateString)
    {
        // Text without a slash is left untouched.
        if (dateString.Contains("/"))
        {
            var splittedString = dateString.Split('/');
            if (splittedString.Length == 1)
            {
                dateString = SetDays(splittedString[0]);
            }
            else if (splittedString.Length == 2)
            {
                // Example: "15/40" gives "12/" from the first part and "31/" from the second, so
                // the field becomes "12/31/".
                var day = SetDays(splittedString[0]);
                var month = SetMonth(splittedString[1]);
                dateString = day + month;
            }
            else if (splittedString.Length == 3)
            {
                var day = SetDays(splittedString[0]);
                var month = SetMonth(splittedString[1]);
                // The second part carries a trailing slash only when it was clamped, and that
                // slash is trimmed before the last part is appended. So "05/07/1990" stays as it
                // is, and "05/40/1990" becomes "05/31/1990".
                dateString = day + month.TrimEnd('/') + "/" + splittedString[2];
            }
            else
            {
                var day = SetDays(splittedString[0]);
                var month = SetMonth(splittedString[1]);
                dateString = day + month.TrimEnd('/') + "/" + splittedString[3];
            }
            input.text = dateString;
        }
    }

    private string SetDays(string splited)
    {
        int day = 0;
        // Empty and "0" parts are returned unchanged, without a trailing slash.
        if (splited == "")
            return "";
        if (splited == "0")
            return "0";
        try
        {
            // Text that fails to parse leaves day at 0, which the branch below turns into "01/".
            day = int.Parse(splited);
        }
        catch (Exception)
        {
            Logger.Log("Can't parse");
        }

        string text = "";
        // Clamps to 1–12. An in-range value keeps its original text, so "5" becomes "5/" and not
        // "05/".
        if (day > 12)
        {
            text = "12/";
        }
        else if (day <= 0)
        {
            text = "01/";
        }
        else
        {
            text = splited + "/";
        }

        return text;
    }

    private string SetMonth(string splited)
    {
        int day = 0;
        string text = "";
        if (splited == "")
            return "";
        if (splited == "0")
            return "0";
        try
        {
            day = int.Parse(splited);
        }
        catch (Exception)
        {
            Logger.Log("Can't parse");
        }

        // Clamps to 1–31. Unlike the first part, an in-range value gets no trailing slash.
        if (day > 31)
        {
            text += "31/";
        }
        else if (day <= 0)
        {
            text += "01/";
        }
        else
        {
            text = splited;
        }

        return text;
    }
}
