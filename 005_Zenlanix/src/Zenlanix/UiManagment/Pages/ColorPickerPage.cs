/*
 * Page wrapping a color picker component: SetActive applies a ColorUiData color when the page is
 * shown, and GetColor reads back the picked color.
 */
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class ColorPickerPage : BasePage
    {
        private ColorPickerPageComponent _colorPicker;
        public ColorPickerPage(IUiManager uiManager) : base(uiManager)
        {
        }
        
        public override void Initialize()
        {
            // base.Initialize is not called, so this page gets no theme subscription or initial
            // recolor. GetColor and SetActive both need this cached component.
            _colorPicker = GetPageComponent<ColorPickerPageComponent>();
        }
        
        public Color GetColor()
        {
            return _colorPicker.GetColor();
        }
        
        public override void SetActive(bool state, IUiData data)
        {
            if (state && data is not null)
            {
                if (data is ColorUiData colorData)
                {
                    _colorPicker.SetColor(colorData.ColorData);
                }
            }
            page.SetActive(state);
        }
    }
}
