/*
 * Offers four buttons that each pick which view goes into split screen. A click raises
 * OnSelectViewEvent with true and that view's identifier, slides the right-side menu to its split
 * position, shows the controller's exit button, and destroys this options object, so it can be
 * used only once. GiveReferences and SetActionHandler must both be called before any click,
 * because the handlers use the controller and menu transform that GiveReferences stores.
 */
using DG.Tweening;
using Zenlanix.EventSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class SplitScreenOptionsController : MonoBehaviour
    {
        [SerializeField] private Button _splitScreenRange;
        [SerializeField] private Button _splitScreenFlight;
        [SerializeField] private Button _splitScreenTable;
        [SerializeField] private Button _splitScreenClub;
        
        private Zenlanix.Components.SessionRightMenu.SplitScreenController _controller;
        private Transform _rightSideMenuTransform;

        private const float MoveTimeSec = 0.1f;
        /// <summary>
        /// Target local x for the right-side menu, reached over MoveTimeSec (0.1 seconds).
        /// </summary>
        private const int MovePositionX = -795;
        
        public void SetActionHandler()
        {
            // AddTo(this) disposes each subscription when this GameObject is destroyed; calling
            // this method a second time would add a second subscription to each button.
            _splitScreenRange.OnClickAsObservable().Subscribe(_ => OnRangeButtonClicked()).AddTo(this);
            _splitScreenFlight.OnClickAsObservable().Subscribe(_ => OnFlightButtonClicked()).AddTo(this);
            _splitScreenTable.OnClickAsObservable().Subscribe(_ => OnTableButtonClicked()).AddTo(this);
            _splitScreenClub.OnClickAsObservable().Subscribe(_ => OnClubButtonClicked()).AddTo(this);
        }

        public void GiveReferences(Zenlanix.Components.SessionRightMenu.SplitScreenController controller, Transform rightSideMenuMainTransform)
        {
            _controller = controller;
            _rightSideMenuTransform = rightSideMenuMainTransform;
        }

        private void OnRangeButtonClicked()
        {
            EventManager.Instance.InvokeBoolString<OnSelectViewEvent>(true, SystemGuids.IsometricViewGuid);
            SetupSplitScreenViews();
        }

        private void OnFlightButtonClicked()
        {
            EventManager.Instance.InvokeBoolString<OnSelectViewEvent>(true, SystemGuids.FlightViewString);
            SetupSplitScreenViews();
        }

        private void OnTableButtonClicked()
        {
            EventManager.Instance.InvokeBoolString<OnSelectViewEvent>(true, SystemGuids.TableViewGuid);
            SetupSplitScreenViews();
        }

        private void OnClubButtonClicked()
        {
            EventManager.Instance.InvokeBoolString<OnSelectViewEvent>(true, SystemGuids.ClubViewGuid);
            SetupSplitScreenViews();
        }

        private void SetupSplitScreenViews()
        {
            MoveRightSideMenu();
            _controller.ToggleExitSplitScreenButton(true);
            // Destroy takes effect at the end of the frame; the tween started above runs on the
            // menu's transform, not on this object.
            Destroy(gameObject);
        }

        private void MoveRightSideMenu()
        {
            // Moves only the menu's local x with DOTween; y and z stay as they are.
            _rightSideMenuTransform.DOLocalMoveX(MovePositionX, MoveTimeSec);
        } 
    }
}
