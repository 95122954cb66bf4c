/*
 * Colors a room config toggle's label: white when off, and an accent that depends on the theme
 * when on. It listens to the toggle and also to color theme changes. Theme changes arrive through
 * a UniRx observable that runs on the main thread and is released when the object is destroyed.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;

namespace Settings.Room
{
    public class RoomConfigToggleComponent : MonoBehaviour
    {
        [SerializeField] private TMP_Text text;
        [SerializeField] private Toggle toggle;
        [SerializeField] private Color activeColorHighContrast;
        [SerializeField] private Color activeColorDarkTheme;

        /// <summary>
        /// Stays false until the first theme change event, so the dark-theme color is used until
        /// then.
        /// </summary>
        private bool isWhiteTheme;
    
        private void Awake()
        {
            Observable
                .FromEvent<Action>(handler => () => SetTheme(), h => ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += h, h => ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);

            if (toggle == null)
                toggle = GetComponent<Toggle>();

            toggle.onValueChanged.AddListener(SetTextColor);
        }
    
        private void SetTheme()
        {
            isWhiteTheme = ServiceLocator.Instance.ColorChangeController.CheckTheme<WhiteColorTheme>();
            SetTextColor(toggle.isOn);
        }
        
        private void SetTextColor(bool status)
        {
            var activeColor = isWhiteTheme ? activeColorHighContrast : activeColorDarkTheme;
            var color = status ? activeColor : Color.white; 
            
            // Unity's null check lets the component run without a label.
            if (text)
                text.color = color;
        }
    }
}
