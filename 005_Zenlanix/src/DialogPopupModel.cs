/*
 * Holds the dialog title, message, modal flag and button labels, and points the popup at its
 * confirmation prefab.
 */
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class DialogPopupModel : PrefabModelBase
{
    public string Title;
    public string Message;
    public bool IsModal;
    public string CancelLabel;
    public string SubmitLabel;

    public DialogPopupModel()
    {
        Prefab = "ConfirmationPopup/ConfirmationPopupPrefab";
    }
}
