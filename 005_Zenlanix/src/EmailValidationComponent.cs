using UnityEngine;
using System.Net.Mail;
using TMPro;

[RequireComponent(typeof(TMP_InputField))]
/// <summary>
/// This component uses a TMP InputField component.
/// </summary>
public class EmailValidationComponent : MonoBehaviour
{
    TMP_InputField input;

    public TMP_Text errorMessage;

    private const char Splitter = '@';
    private const string DotSplitter = ".";

    void Awake()
    {
        input = GetComponent<TMP_InputField>();
    }

    /// <summary>
    /// Empty input returns before the check, so the error message keeps whatever state it already
    /// had.
    /// </summary>
    public void CheckEmailString(string emailString)
    {
        if (string.IsNullOrEmpty(emailString)) return;

        SetMessage(IsValidEmail(emailString));

    }

    /// <summary>
    /// Uses MailAddress to validate if the part before the text@ is a valid address.
    /// Splits based on text@ and checks after the @ to see if contains a dot and if the dot is valid then
    /// our string was validated
    /// </summary>
    private bool IsValidEmail(string email)
    {
        try
        {
            if (new MailAddress(email).Address == email)
            {
                string[] splitted = email.Split(Splitter);

                if (splitted[1].Contains(DotSplitter) &&
                    splitted[1].Split(DotSplitter.ToCharArray()[0])[1].Length > 0)
                {
                    return true;
                }
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    private void SetMessage(bool isValid)
    {
        if (isValid)
        {
            if (errorMessage.gameObject.activeInHierarchy)
            {
                errorMessage.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!errorMessage.gameObject.activeInHierarchy)
            {
                errorMessage.gameObject.SetActive(true);
            }
        }
    }
}
