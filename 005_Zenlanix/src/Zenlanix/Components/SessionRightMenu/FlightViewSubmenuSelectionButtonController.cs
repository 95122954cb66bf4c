/*
 * A flight-view sub-menu button picks one of three flight views (top, side or all) and shows the
 * matching icon. Injection wires it to a data source in two ways. It listens for every sub-menu
 * selection, and it listens for the stored active state of its own button type. Clicks go to the
 * action handler, which is expected to broadcast the selection back through the data source. On
 * that broadcast each button works out whether it is now the active one. Hover enter and exit only
 * repaint the view state.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class FlightViewSubmenuSelectionButtonController : ViewSelectionSubMenuButtonController
    {
        [SerializeField] private Sprite _topFlightSprite;
        [SerializeField] private Sprite _sideFlightSprite;
        [SerializeField] private Sprite _allFlightSprite;
        
        private IFlightViewSelectionSubMenuButtonActionHandler _actionHandler;
        private IFlightViewSelectionSubMenuButtonDataSource _dataSource;


        [Inject]
        private void Inject(IFlightViewSelectionSubMenuButtonActionHandler actionHandler, IFlightViewSelectionSubMenuButtonDataSource dataSource)
        {
            _actionHandler = actionHandler;
            _dataSource = dataSource;

            _dataSource.OnSubMenuSelectedObservable
                .Subscribe(OnSubMenuSelected)
                .AddTo(this);
            
            // The stored state sets the model first, then refreshes both the label and icon and
            // the active or inactive look.
            _dataSource.GetActiveStateForButtonType(_buttonType).Subscribe((isActive) =>
            {
                _model.IsActive = isActive;
                SetViewToType();
                UpdateViewToState();
            }).AddTo(this);
        }

        private void OnSubMenuSelected(ViewSelectionSubMenuButtonController button)
        {
            // The clicked button becomes active only if it was not active already, and every other
            // button is switched off. Example: clicking an inactive Side button makes Side active
            // and turns Top and All off.
            _model.IsActive = button == this && !IsActive;
            UpdateViewToState();
        }

        protected override void SetViewToType()
        {
            _label.text = _model.Label;

            // Button types other than these three keep whatever sprite the icon already has.
            switch (_buttonType)
            {
                case MenuButtonType.SideFlightView:
                    _icon.sprite = _sideFlightSprite;
                    break;
                
                case MenuButtonType.TopFlightView:
                    _icon.sprite = _topFlightSprite;
                    break;
                
                case MenuButtonType.AllFlightView:
                    _icon.sprite = _allFlightSprite;
                    break;
            }
        }

        protected override void OnButtonSelected()
        {
            // Clicking the already active view is ignored. Without this return, the broadcast
            // would switch that button off and leave no view selected.
            if (_model.IsActive)
            {
                return;
            }
            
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
    }
}
