/*
 * Shows a days-remaining message. The header changes only when SetDaysLeft stores a new count, so
 * the serialized default is not displayed until then. Destroy removes the whole notification
 * object.
 */
using Zenlanix.Tools;
using TMPro;
using UnityEngine;

public class LicenseValidationNotificationController : MonoBehaviour
{
    #region Private
    [SerializeField]
    private TMP_Text textHeader;

    [SerializeField]
    private int daysLeft = 45;
    #endregion

    #region Public

    public void SetDaysLeft(int days)
    {
        daysLeft = days;
        SetPromptText();
    }

    private void SetPromptText()
    {
        // Only a count of exactly 1 is singular: 1 gives "1 day left!", while 0 or 45 give "days".
        textHeader.text = string.Format("{0} {1} left!", daysLeft, daysLeft == 1 ? "day" : "days");
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    #endregion
}
