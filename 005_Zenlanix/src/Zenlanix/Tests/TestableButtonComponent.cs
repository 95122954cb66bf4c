/*
 * Base test hook for a Button: Awake caches the required Button, and the test action fires its
 * onClick listeners directly, as if clicked, on every instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Tests
{
    [RequireComponent(typeof(Button))]
    public class TestableButtonComponent : TestableComponent
    {
        #region private members
        private Button button;
        #endregion

        #region monobehaviour life cycle functions
        /// <summary>
        /// Subclasses overriding Awake must call base.Awake, or button stays null when the action
        /// runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            button = GetComponent<Button>();
        }
        #endregion

        #region abstract methodfs overrides

        protected override bool IsCorrectTestableComponent()
        {
            return true;
        }

        protected override void ExecuteTestableAction()
        {
            button.onClick.Invoke();
        }
        #endregion
    }
}
