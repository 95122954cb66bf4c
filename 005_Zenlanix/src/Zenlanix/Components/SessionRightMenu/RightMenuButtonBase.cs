/*
 * Base for right-menu buttons: when injected, it fetches the event model for its serialized button
 * type and exposes the type, the model and the active flag.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class RightMenuButtonBase : MonoBehaviour
    {
        [SerializeField]
        protected MenuButtonType _buttonType;

        protected RightMenuEventModel _model;

        private IRightMenuButtonBaseDataSource _dataSource;

        [Inject]
        private void RightMenuButtonInject(
            IRightMenuButtonBaseDataSource dataSource)
        {
            _dataSource = dataSource;
            // _buttonType chooses the model, and IsActive dereferences _model, so both depend on
            // this injection having run.
            _model = _dataSource.GetModelForButtonType(_buttonType);
        }

        public MenuButtonType ButtonType => _buttonType;

        public RightMenuEventModel Model => _model;

        public bool IsActive => _model.IsActive;
    }
}
