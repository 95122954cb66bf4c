/*
 * Shows one brand as a toggle, with its logo sprite or, if no sprite is given, its name as text,
 * and reports changes to a BrandManagementController. SetupButton stores the controller and name,
 * joins the toggle group and subscribes the handler, and Dispose removes that subscription.
 * Turning on calls SelectBrand with the stored name, and turning off calls DeselectBrand.
 */
using System;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrandManagement
{
    public class BrandExclusionToggle : MonoBehaviour, IDisposable
    {
        [Header("components")]
        [SerializeField]
        private Image _brandLogo;
        [SerializeField]
        private Image _buttonBackground;
        [SerializeField]
        private TMP_Text _textLogo;
        [SerializeField]
        private Toggle _brandToggle;

        [Header("vars")]
        [SerializeField]
        private Sprite[] _buttonBackgroundSprites;

        private BrandManagementController _controller;
        private string _brandName;

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _brandLogo, _brandToggle });
        }

        public void SetupButton(BrandManagementController controller, string brandName, Sprite logoImage, ToggleGroup toggleGroup)
        {
            _controller = controller;
            _brandName = brandName;
            // With a null sprite the name is shown as text instead, so only one of the logo and
            // text objects stays active.
            if (logoImage == null)
            {
                _textLogo.text = brandName;
                _brandLogo.gameObject.SetActive(false);
                _textLogo.gameObject.SetActive(true);
            }
            else
            {
                _brandLogo.sprite = logoImage;
                _brandLogo.gameObject.SetActive(true);
                _textLogo.gameObject.SetActive(false);
            }
            _brandToggle.group = toggleGroup;
            // This resets to off without firing onValueChanged, and it runs before the listener is
            // added, so setup never reaches the controller.
            _brandToggle.SetIsOnWithoutNotify(false);
            _brandToggle.onValueChanged.AddListener(OnClickButtonHandler);
        }

        public void Dispose()
        {
            _brandToggle.onValueChanged.RemoveListener(OnClickButtonHandler);
        }

        public bool CheckBrand(string brandName)
        {
            // This is an exact, case-sensitive match against the name stored by SetupButton.
            return brandName == _brandName;
        }
        public bool IsToggleSelected()
        {
            return _brandToggle.isOn;
        }

        /// <summary>
        /// This clears the toggle without running the handler, so the controller's DeselectBrand is
        /// not called.
        /// </summary>
        public void DeselectItemWithoutNotify()
        {
            _brandToggle.SetIsOnWithoutNotify(false);
        }

        /// <summary>
        /// When another toggle in the same group turns on, the group switches this one off, so this
        /// handler receives false and calls DeselectBrand.
        /// </summary>
        private void OnClickButtonHandler(bool isOn)
        {
            if(isOn)
            {
                UpdateControllerData();
            }
            else
            {
                DeselectBrand();
            }
        }

        private void UpdateControllerData()
        {
            _controller.SelectBrand(_brandName);
        }

        private void DeselectBrand()
        {
            _controller.DeselectBrand();
        }
    }
}
