/*
 * Provides an on-screen numeric keypad that edits a text display and copies the result into one of
 * three input fields. SetSelectedBox picks the target field and loads its text into the display.
 * InputValue and Del edit the display, and SendValue writes it back and closes the pad.
 * SetSelectedBox must run first, since the target field starts unset. The pad starts closed, with
 * exactly one of the open and closed objects active.
 */
using System;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class NumpadScript : MonoBehaviour
{
    [SerializeField]
    private Button Button1;

    [SerializeField]
    private Button Button2;

    [SerializeField]
    private Button Button3;

    [SerializeField]
    private Button Button4;

    [SerializeField]
    private Button Button5;

    [SerializeField]
    private Button Button6;

    [SerializeField]
    private Button Button7;

    [SerializeField]
    private Button Button8;

    [SerializeField]
    private Button Button9;

    [SerializeField]
    private Button ButtonDel;

    [SerializeField]
    private Button ButtonDot;

    [SerializeField]
    private Button Button0;

    [SerializeField]
    private Button NumpadButton;

    [SerializeField]
    private Text ValueButtonText;

    [SerializeField]
    private TMP_InputField ScreenHeightInputField;

    [SerializeField]
    private TMP_InputField ScreenWidthInputField;

    [SerializeField]
    private TMP_InputField DistanceToScreenInputField;

    private TMP_InputField CurrentlySelectedInputField;

    [SerializeField]
    private GameObject OpenNumpad;

    [SerializeField]
    private GameObject ClosedNumpad;

    /// <summary>
    /// "0" is a placeholder that the first digit replaces, and a dot pressed on it is ignored. A
    /// second dot is also ignored. Example: "0", then 5, then two dots, gives "5.".
    /// </summary>
    public void InputValue(string value)
    {
        if (ValueButtonText.text == "0")
        {
            if (value == ".")
            {
                return;
            }
            ValueButtonText.text = value;
            return;
        }

        if (ValueButtonText.text.Contains(".") && value == ".")
        {
            return;
        }

        ValueButtonText.text += value;
    }

    /// <summary>
    /// Expects non-empty text; a single character falls back to "0". Example: "5.2" becomes "5.",
    /// then "5", then "0".
    /// </summary>
    public void Del()
    {
        if (ValueButtonText.text.Length == 1)
        {
            ValueButtonText.text = "0";
            return;
        }

        ValueButtonText.text = ValueButtonText.text.Remove(ValueButtonText.text.Length - 1);
    }

    public void SendValue()
    {
        CurrentlySelectedInputField.text = ValueButtonText.text;
        ShowHideNumpad(false);
    }

    public void ShowHideNumpad(bool isOpen)
    {
        OpenNumpad.SetActive(isOpen);
        ClosedNumpad.SetActive(!isOpen);
    }

    /// <summary>
    /// Only 1, 2 and 3 select a field; any other value keeps the previous field.
    /// </summary>
    public void SetSelectedBox(int inputBoxIndex)
    {
        switch (inputBoxIndex)
        {
        case 1:
            CurrentlySelectedInputField = ScreenHeightInputField;
            break;
        case 2:
            CurrentlySelectedInputField = ScreenWidthInputField;
            break;
        case 3:
            CurrentlySelectedInputField = DistanceToScreenInputField;
            break;
        }

        ValueButtonText.text = CurrentlySelectedInputField.text;
    }

    private void Start()
    {
        ShowHideNumpad(false);
    }
}
