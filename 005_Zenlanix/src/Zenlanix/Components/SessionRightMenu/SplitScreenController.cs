/*
 * Handles entering and leaving split screen from the right menu. The enter button toggles an
 * options panel that is instantiated under a host transform and given references back to this
 * controller. The exit button slides the menu back to x = 0 and hides itself. It then sends a
 * select-view event with false and the isometric view's guid. Showing or hiding the exit button
 * also moves the main button container between two heights.
 */
using DG.Tweening;
using Zenlanix.EventSystem;
using Zenlanix.Global;
using Zenlanix.UiManagment.PageComponents;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class SplitScreenController : MonoBehaviour
    {
        /// <summary>
        /// Tracks whether the options panel is open; it flips on each click of the enter button.
        /// </summary>
        private bool _splitScreenOptionsOn;

        /// <summary>
        /// Local Y positions for the main button container: StartPos when the exit button is hidden
        /// and EndPos when it is shown.
        /// </summary>
        private const float StartPos = 324f;
        private const float EndPos = 232f;

        private ISplitScreenSelectionActionHandler _splitScreenSelectionActionHandler;
        
        [SerializeField] private SplitScreenOptionsController _splitScreenComponent;
        
        [SerializeField] private Button _enterSplitScreen;
        [SerializeField] private Button _exitSplitScreenButton;
        [SerializeField] private Transform _splitScreenComponentHost;
        [SerializeField] private Transform _rightSideMenuMainTransform;
        [SerializeField] private Transform _mainButtonContainer;

        private void Awake()
        {
            // With the feature flag off, the enter button is hidden, but its click subscription is
            // still created below.
            if (!FeatureFlagController.UseViewScreenSplit)
            {
                _enterSplitScreen.gameObject.SetActive(false);
            }
            _enterSplitScreen.OnClickAsObservable().Subscribe(delegate { OnButtonSelected(); }).AddTo(this);
            _exitSplitScreenButton.OnClickAsObservable().Subscribe(delegate { OnSplitScreenExited(); }).AddTo(this);
        }

        public void ToggleExitSplitScreenButton(bool isExitButtonShow)
        {
            _exitSplitScreenButton.gameObject.SetActive(isExitButtonShow);
            // A duration of 0 moves the container at once instead of animating it.
            _mainButtonContainer.DOLocalMoveY((isExitButtonShow) ? EndPos : StartPos, 0);
        }

        private void OnButtonSelected()
        {
            ShowHideSplitScreenOptions();
        }

        private void OnSplitScreenExited()
        {
            _rightSideMenuMainTransform.DOLocalMoveX(0, .1f);
            ToggleExitSplitScreenButton(false);
            EventManager.Instance.InvokeBoolString<OnSelectViewEvent>(false, SystemGuids.IsometricViewGuid);
        }

        private void ShowHideSplitScreenOptions()
        {
            _splitScreenOptionsOn = !_splitScreenOptionsOn;
            if (_splitScreenOptionsOn)
            {
                // Opening creates a new panel each time, hands it its action handler and passes it
                // this controller and the menu transform.
                var options = Instantiate(_splitScreenComponent, _splitScreenComponentHost);
                options.SetActionHandler();
                options.GiveReferences(this, _rightSideMenuMainTransform);
            }
            else
            {
                // Closing destroys every child of the host, not only the last panel created. Unity
                // completes each destruction at the end of the frame.
                foreach (Transform child in _splitScreenComponentHost)
                {
                    Destroy(child.gameObject);
                } 
            }
        }
    }
}
