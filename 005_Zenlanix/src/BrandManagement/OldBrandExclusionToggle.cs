/*
 * Shows one brand as a toggle, using its logo sprite or, when the logo is null, its name as text.
 * Each user flip is reported to the controller: on adds the brand to the excluded set, off removes
 * it. SetupButton must run first, because it stores the controller and brand name that the
 * handlers use and registers the toggle listener. Dispose unregisters that listener.
 */
using System;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrandManagement {
    public class OldBrandExclusionToggle : MonoBehaviour, IDisposable {
        [SerializeField] private Image _brandLogo = default;
        [SerializeField] private Image _buttonBackground = default;
        [SerializeField] private TMP_Text _textLogo = default;
        [SerializeField] private Toggle _brandToggle = default;
        [SerializeField] private Sprite[] _buttonBackgroundSprites;
        private BrandManagementController _controller;
        private string _brandName;
        /// <summary>
        /// Runs in the editor when inspector values change, and passes only the logo image and the
        /// toggle to HandleNullChecks.
        /// </summary>
        private void OnValidate() {
            this.HandleNullChecks(_brandLogo, _brandToggle);
        }

        public void SetupButton(BrandManagementController controller, string brandName, Sprite logoImage, bool isSelected) {
            _controller = controller;
            _brandName = brandName;
            if (logoImage == null) {
                _textLogo.text = brandName;
                _brandLogo.gameObject.SetActive(false);
                _textLogo.gameObject.SetActive(true);
            } else {
                _brandLogo.sprite = logoImage;
                _brandLogo.gameObject.SetActive(true);
                _textLogo.gameObject.SetActive(false);
            }

            // Sets the starting state without firing onValueChanged, so setup never calls the
            // controller; the listener is attached only afterwards.
            _brandToggle.SetIsOnWithoutNotify(isSelected);
            _brandToggle.onValueChanged.AddListener(OnClickButtonHandler);
        }

        public void Dispose() {
            _brandToggle.onValueChanged.RemoveListener(OnClickButtonHandler);
        }

        /// <summary>
        /// Uses plain string equality, so the match is exact and case-sensitive.
        /// </summary>
        public bool CheckBrand(string brandName)
        {
            return brandName == _brandName;
        }

        public bool IsToggleSelected()
        {
             return _brandToggle.isOn;
        }

        /// <summary>
        /// Clears the toggle without notifying the listener, so the controller's excluded set is
        /// left unchanged.
        /// </summary>
        public void DeselectItemWithoutNotify()
        {
            _brandToggle.SetIsOnWithoutNotify(false);
        }
        private void OnClickButtonHandler(bool isOn)
        {
           
            if (isOn)
            {
                UpdateControllerData();
            }
            else
                DeselectBrand();
        }

        private void UpdateControllerData()
        {
            _controller.AddBrandAsExcluded(_brandName);
        }

        private void DeselectBrand()
        {
            _controller.RemoveBrandFromExcluded(_brandName);
        }
    }
}
