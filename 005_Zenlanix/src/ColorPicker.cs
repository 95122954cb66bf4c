/*
 * Builds one swatch per entry of _possibleColors under colorButtonsContent and routes their clicks
 * into PickedColor. The button lists are static, so every ColorPicker shares them. Setting
 * PickedColor on any picker recolours every registered main button and updates the selection marks
 * on every picker's swatches.
 */
using System.Collections.Generic;
using Zenlanix.EventSystem;
using UnityEngine;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour
{
    [SerializeField] private ColorButton mainColorButton;
    [SerializeField] private ColorButton colorButtonPrefab;
    [SerializeField] private Transform colorButtonsContent;
    [SerializeField] private Color[] _possibleColors;
    /// <summary>
    /// Read from the main button's colour.
    /// </summary>
    public Color PickedColor
    {
        // Reads only this picker's own main button, although the setter writes to all of them.
        get => mainColorButton.Color;
        set
        {
            foreach (var button in mainButtons)
            {
                // Unity's bool conversion skips entries whose objects have been destroyed.
                if (button)
                {
                    button.Color = value;
                }
            }
            
            foreach (var button in allButtons)
            {
                if (button)
                {
                    // Selection follows the colour, not the clicked button, so if _possibleColors
                    // holds the same colour twice, both swatches show as selected.
                    button.IsSelected = button.Color == value;
                }
            }
        }
    }
    
    
    private static List<ColorButton> mainButtons = new List<ColorButton>();
    private static List<ColorButton> allButtons = new List<ColorButton>();
    
    private void Awake()
    {
        mainButtons.Add(mainColorButton);
        
        foreach (var color in _possibleColors)
        {
            // Swatches are created once, in Awake, so changing _possibleColors later adds none.
            var newButton = Instantiate(colorButtonPrefab, colorButtonsContent);
            newButton.Color = color;
            newButton.ButtonClicked += OnColorButtonClicked;
            allButtons.Add(newButton);
        }
    }

    private void OnColorButtonClicked(ColorButton collorButton)
    {
        PickedColor = collorButton.Color;
    }
}
