using System;
using TMPro;
using UnityEngine;

public class DataPrinter : MonoBehaviour
{
    [SerializeField]
    private TMP_Text date;

    // Start is called before the first frame update
    private void Start()
    {
        // The month is printed as a number, for example "Monday, 3  14, 2025".
        date.text = $"{DateTime.Now.DayOfWeek}, {DateTime.Now.Month}  {DateTime.Now.Day}, {DateTime.Now.Year}";
        date.text += Environment.NewLine;
        date.text += $"{DateTime.Now:hh:mm tt}";
    }
}
