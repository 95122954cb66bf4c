/*
 * A line-position sub-menu button that shows either a reset icon or a save icon. Clicks are
 * forwarded to the action handler. The data source's selection broadcast then deactivates every
 * other button of this kind. Hover enter and exit only repaint the view. The slider subclass
 * reuses the injected handler and data source.
 */
using UniRx;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace Zenlanix.Components.SessionRightMenu
{
    public class LinePositionSubMenuButtonController : SubMenuControllerBase
    {
        [Header("Icons")]
        [SerializeField] private Sprite _resetSprite;
        [SerializeField] private Sprite _saveSprite;
        
        /// <summary>
        /// These are protected so that subclasses such as the slider can report their own changes
        /// and subscribe to resets.
        /// </summary>
        protected ILinePositionSubMenuButtonActionHandler _actionHandler;
        protected ILinePositionSubMenuButtonDataSource _dataSource;
        
        
        [Inject]
        private void Inject(ILinePositionSubMenuButtonActionHandler actionHandler, ILinePositionSubMenuButtonDataSource dataSource)
        {
            _actionHandler = actionHandler;
            _dataSource = dataSource;
            
            _dataSource.OnSubMenuSelectedObservable
                .Subscribe(OnSubMenuSelected)
                .AddTo(this);
        }

        private void OnSubMenuSelected(LinePositionSubMenuButtonController button)
        {
            // Only the other buttons are switched off. The clicked button keeps its state, and no
            // view repaint happens here.
            if (button != this)
            {
                _model.IsActive = false;
            }
        }

        protected override void OnButtonSelected()
        {
            _actionHandler.OnSubMenuSelected(this);
        }

        protected override void OnButtonEnter()
        {
            UpdateViewToState(true);
        }

        protected override void OnButtonExit()
        {
            UpdateViewToState();
        }

        protected override void SetViewToType()
        {
            // The label is optional on this button, so a missing label is skipped instead of
            // failing.
            if (_label != null)
            {
                _label.text = _model.Label;
            }

            // Only ResetPosition and SavePosition get an icon; any other type keeps its current
            // sprite.
            switch (_buttonType)
            {
                case MenuButtonType.ResetPosition:
                    _icon.sprite = _resetSprite;
                    break;
                
                case MenuButtonType.SavePosition:
                    _icon.sprite = _saveSprite;
                    break;
            }
        }
    }
}
