/*
 * Base for submenu buttons that routes Unity pointer enter, exit and click events to abstract
 * hooks implemented by subclasses. It paints the icon, label and background from color settings
 * pushed by an injected color data source. Until the first non-null settings arrive, repaint
 * requests do nothing. Each later settings change repaints the button in its unhighlighted state.
 */
using DataSystem;
using UniRx;
using Zenlanix.Global.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public abstract class SubMenuControllerBase : RightMenuButtonBase, IPointerEnterHandler, IPointerExitHandler,
        IPointerClickHandler
    {
        [Header("Elements")]
        [SerializeField] protected Image _icon;
        [SerializeField] protected TMPro.TMP_Text _label;
        [SerializeField] protected Image _background;
        
        protected UIColorSettings _colorSettings;
        private ISessionRightMenuColorDataSource _colorDataSource;

        [Inject]
        private void InjectInternal(ISessionRightMenuColorDataSource colorDataSource)
        {
            _colorDataSource = colorDataSource;
            // Every settings change repaints the button; AddTo ends the subscription when the
            // component is destroyed.
            _colorDataSource.OnColorSettingsChangeObservable.Subscribe(OnColorSettingsChange).AddTo(this);
        }

        protected virtual void Awake()
        {
            // Sets the type-specific label or icon content on wake; colors are applied separately
            // by UpdateViewToState.
            SetViewToType();
        }

        protected abstract void SetViewToType();
        protected abstract void OnButtonSelected();
        protected abstract void OnButtonEnter();
        protected abstract void OnButtonExit();

        private void OnColorSettingsChange(UIColorSettings colorSettings)
        {
            // Null settings are ignored, so the last valid settings stay in use.
            if (colorSettings == null)
                return;
            
            _colorSettings = colorSettings;
            UpdateViewToState(false);
        }
        
        protected virtual void UpdateViewToState(bool isHighlighted = false)
        {
            // With no settings known yet, the view keeps its authored colors.
            if (_colorSettings == null)
                return;
            
            // An active button shows the active colors regardless of isHighlighted, so hover has
            // no visible effect while active.
            if (_model.IsActive)
            {
                if (_label != null)
                    _label.color = _colorSettings.ActiveText;
                if (_icon != null)
                    _icon.color = _colorSettings.ActiveIcon;
                if (_background != null)
                    _background.color = _colorSettings.ActiveBackground;

                return;
            }

            // Each element reference is optional; a missing one is skipped rather than throwing.
            if (_label != null)
                _label.color = isHighlighted ? _colorSettings.HighlightedText : _colorSettings.NormalText;
            if (_icon != null)
                _icon.color = isHighlighted ? _colorSettings.HighlightedIcon : _colorSettings.NormalIcon;
            if (_background != null)
                _background.color = isHighlighted ? _colorSettings.HighlightedBackground : _colorSettings.NormalSubMenuBackground;
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            OnButtonEnter();
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            OnButtonExit();
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            OnButtonSelected();
        }
    }
}
