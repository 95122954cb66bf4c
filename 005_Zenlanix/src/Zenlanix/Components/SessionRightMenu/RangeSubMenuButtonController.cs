/*
 * Toggle buttons for the range overlays: curve, dispersion, apex grid, offline and distance.
 * Unlike the flight-view buttons, each one toggles on its own, so several can be on at once. At
 * injection the stored active state is read for the button's type. Clicks go to the action
 * handler, and the selection broadcast flips only the clicked button. Each button then writes its
 * model back through the data source.
 */
using UniRx;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace Zenlanix.Components.SessionRightMenu
{
    public class RangeSubMenuButtonController : SubMenuControllerBase
    {
        [Header("Icons")]
        [SerializeField] private Sprite _curveSprite;
        [SerializeField] private Sprite _dispersionSprite;
        [SerializeField] private Sprite _apexGridSprite;
        [SerializeField] private Sprite _offlineSprite;
        [SerializeField] private Sprite _distanceSprite;
        
        private IRangeSubMenuButtonActionHandler _actionHandler;
        private IRangeSubMenuButtonDataSource _dataSource;


        [Inject]
        private void Inject(IRangeSubMenuButtonActionHandler actionHandler, IRangeSubMenuButtonDataSource dataSource)
        {
            _actionHandler = actionHandler;
            _dataSource = dataSource;

            _dataSource.OnSubMenuSelectedObservable
                .Subscribe(OnSubMenuSelected)
                .AddTo(this);
            
            // The initial state sets the model and redraws the label and icon. It does not call
            // UpdateViewToState, so the active look appears only after a later repaint.
            _dataSource.GetActiveStateForButtonType(_buttonType).Subscribe((isActive) =>
            {
                _model.IsActive = isActive;
                SetViewToType();
            }).AddTo(this);
        }

        private void OnSubMenuSelected(RangeSubMenuButtonController button)
        {
            // The clicked button inverts its state and every other button keeps its own. Example:
            // clicking an active Curve turns Curve off while Dispersion stays on.
            _model.IsActive = button == this ? !IsActive : IsActive;
            UpdateViewToState();
            // This runs for every subscribed range button on every broadcast. All of them write
            // back their model, not only the clicked one.
            _dataSource.SetActiveStateForButtonType(_model);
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
            // The model's label is treated as a localization key and translated here.
            _label.text = LanguageProcessor.GetString(_model.Label);

            switch (_buttonType)
            {
                case MenuButtonType.Curve:
                    _icon.sprite = _curveSprite;
                    break;
                
                case MenuButtonType.Dispersion:
                    _icon.sprite = _dispersionSprite;
                    break;
                
                case MenuButtonType.ApexGrid:
                    _icon.sprite = _apexGridSprite;
                    break;
                
                case MenuButtonType.Offline:
                    _icon.sprite = _offlineSprite;
                    break;
                
                case MenuButtonType.Distance:
                    _icon.sprite = _distanceSprite;
                    break;
            }
        }
    }
}
