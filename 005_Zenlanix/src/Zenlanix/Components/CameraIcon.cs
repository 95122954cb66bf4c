/*
 * Shows which of four camera views is active by swapping sprites on a row of dot images, and can
 * also make each dot a button that switches to its view. Awake wires the buttons. OnEnable
 * subscribes UpdateIcon to the isometric camera's change event and OnDisable removes it, so the
 * highlight follows view changes made anywhere. Dot position and view are tied the same way in
 * UpdateIcon and SetCameraView: dots 0 to 3 stand for Back, Isometric, Overhead and Side.
 */
using System.Collections;
using System.Collections.Generic;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.Extensions;

using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Components
{
    public class CameraIcon : MonoBehaviour
    {
        [SerializeField] private Sprite _selected, _unselected;
        [SerializeField] private List<Image> _cameraCycleDots;
        [SerializeField] private bool controlCamera;

        private CamerasController _camerasController;
        private List<Button> _cameraViewButtons = new List<Button>();

        private const float DelayAmountSec = 0.1f;

        [Inject]
        private void Constructor(CamerasController camerasController) {
            _camerasController = camerasController;
        }

        private void Awake() {
            if(controlCamera) {
                for ( int i = 0; i < _cameraCycleDots.Count; i++ ) {
                    // With controlCamera on, each dot image needs a Button on the same GameObject;
                    // otherwise GetComponent returns null and AddListener below throws.
                    _cameraViewButtons.Add(_cameraCycleDots[i].GetComponent<Button>());
                }
                for ( int i = 0; i < _cameraViewButtons.Count; i++ ) {
                    // The index is copied per iteration because a for-loop variable is shared;
                    // capturing i directly would hand every button the final count.
                    int viewIndex = i;
                    _cameraViewButtons[i].onClick.AddListener(() =>
                    {
                        SetCameraView(viewIndex);
                    });
                }
            }
        }
        
        private void OnValidate() {
            _cameraCycleDots.HandleNullChecksArray();
        }

        private void OnEnable() {
            _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnIsoCameraChanged += UpdateIcon;
            // The first highlight is drawn 0.1 s after enabling, reading the view straight from
            // the controller rather than waiting for a change event.
            StartCoroutine(ShowWithDelay());
        }

        private void OnDisable() {
            _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnIsoCameraChanged -= UpdateIcon;
        }

        private IEnumerator ShowWithDelay() {
            yield return new WaitForSeconds(DelayAmountSec);
            UpdateIcon(this, _camerasController.GetIsometricCameraType());
        }

        private void UpdateIcon(object sender, IsometricViewType type) {
            // All dots are reset first so only one stays highlighted. An unrecognised type logs an
            // error and leaves index at 0, so dot 0 is still marked. The list needs at least four
            // entries or Side indexes past its end.
            for ( int i = 0; i < _cameraCycleDots.Count; i++ ) {
                _cameraCycleDots[i].sprite = _unselected;
            }
            int index = 0;
            switch ( type ) {
                case IsometricViewType.Back:
                    index = 0;
                    break;
                case IsometricViewType.Isometric:
                    index = 1;
                    break;
                case IsometricViewType.Overhead:
                    index = 2;
                    break;
                case IsometricViewType.Side:
                    index = 3;
                    break;
                default:
                    Logger.LogError($"Unhandled view type: {type}");
                    break;
            }

            _cameraCycleDots[index].sprite = _selected;
        }

        private void SetCameraView(int index) {
            // Indices outside 0 to 3 keep this Back default.
            IsometricViewType type = IsometricViewType.Back;
            switch (index) {
                case 0:
                    type = IsometricViewType.Back;
                    break;
                case 1:
                    type = IsometricViewType.Isometric;
                    break;
                case 2:
                    type = IsometricViewType.Overhead;
                    break;
                case 3:
                    type = IsometricViewType.Side;
                    break;
            }
            _camerasController.SetupCameraType(type);
        }
    }
}
