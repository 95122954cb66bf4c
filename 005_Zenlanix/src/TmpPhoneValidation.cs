/*
 * Limits a TMP input field, when one is present, to digits and the characters + - ( ). Any other
 * character is rejected by returning '\0'. The order and count of characters are not checked.
 */
using TMPro;
using UnityEngine;

public class TmpPhoneValidation : MonoBehaviour
{
    private void Awake()
    {
        var input = GetComponent<TMP_InputField>();
        if (input)
        {
            input.onValidateInput = ValidateInput;
        }
    }

    private static char ValidateInput(string text, int charIndex, char addedChar)
    {
        if (addedChar == '+')
        {
            return addedChar;
        }

        if (addedChar == '-')
        {
            return addedChar;
        }

        if (addedChar == '(')
        {
            return addedChar;
        }

        if (addedChar == ')')
        {
            return addedChar;
        }

        if (char.IsDigit(addedChar))
        {
            return addedChar;
        }

        return '\0';
    }
}
