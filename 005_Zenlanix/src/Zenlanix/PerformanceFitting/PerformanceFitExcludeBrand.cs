/*
 * Lets the user mark brands to exclude, with one toggle button per brand and a Next button in the
 * footer. SetData reads all unique brands and the excluded brands from the facade; GeneratePanel
 * loads the brand-management and settings save models, builds the brand buttons and spawns Next.
 * Next is turned off when every brand is excluded. The buttons are rebuilt when the settings-close
 * event fires, and Next is re-checked whenever UpdateExcludedClubs runs SetData again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Components.PerformanceFittingComponents;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.SaveDataModels;
using Assets.Scripts.Settings.Components;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Logger = Zenlanix.Tools.Logger;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitExcludeBrand : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private BrandExclusionSelectionButton _brandExclusionButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _nextButtonPrefab;
        [SerializeField] private Sprite _includedSprite;
        [SerializeField] private Sprite _excludedSprite;
        
        private List<string> _allBrands;
        private List<string> _excludedBrands;
        /// <summary>
        /// Keeps every spawned brand button so that ClearBrandButtons can destroy them before a
        /// rebuild.
        /// </summary>
        private List<BrandExclusionSelectionButton> _brandButtons;
        private Transform _parentHost;
        private Button _nextButton;

        private BrandManagementDataModel _brandManagementDataModel;
        private SettingsDataModel _settingsDataModel;

        /// <summary>
        /// Public compile-time constant; nothing in this class reads it.
        /// </summary>
        public const bool IsPFEMode = true;

        private void OnValidate()
        {
            this.HandleNullChecks(_brandExclusionButton, _host, _nextButtonPrefab);
        }
        
        /// <summary>
        /// The list must exist before GenerateButtons adds to it. The settings-close handler added
        /// here is removed in OnDestroy, so the panel rebuilds even while disabled.
        /// </summary>
        private void Awake()
        {
            _brandButtons = new List<BrandExclusionSelectionButton>();
            EventManager.Instance.GetEvent<OnSettingsCloseEvent>().simpleEvent += UpdatePanels;
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnSettingsCloseEvent>().simpleEvent -= UpdatePanels;
        }

        /// <summary>
        /// The Next button is a child of the footer, not of this panel, so it is destroyed here to
        /// keep it from staying on screen after the panel is hidden.
        /// </summary>
        private void OnDisable()
        {
            if (_nextButton != null)
            {
                _nextButton.onClick.RemoveListener(ProceedToNextPanel);
                Destroy(_nextButton.gameObject);
            }
        }

        /// <summary>
        /// Public entry that re-reads both brand lists and refreshes whether Next can be pressed.
        /// </summary>
        public void UpdateExcludedClubs()
        {
            SetData();
        } 

        /// <summary>
        /// Before Next exists this only refreshes the lists. After that, Next is turned off when
        /// the excluded list is null or has at least as many entries as all brands. Example: with 8
        /// brands, 8 excluded turns it off and 7 turns it on.
        /// </summary>
        protected override void SetData()
        {
            _allBrands = questionnaireDataFacade.GetUniqueBrands();
            _excludedBrands = questionnaireDataFacade.GetExcludedBrands();

            if (_nextButton == null)
            {
                return;
            }

            _nextButton.interactable = true;

            if (_excludedBrands == null || _excludedBrands.Count >= _allBrands.Count)
            {
                _nextButton.interactable = false;
                return;
            }

            _nextButton.interactable = true;
        }
        
        /// <summary>
        /// Relies on _allBrands from SetData; if it is null, no brand buttons and no Next button
        /// are made.
        /// </summary>
        protected override void GeneratePanel()
        {
            // Load BrandManagement SaveData
            SaveLibrary saveLibrary = ServiceLocator.Instance.SaveLibrary;
            // If clubsInStock is missing from the save model, it is set to an empty list so that
            // later code can use it without a null check.
            _brandManagementDataModel = saveLibrary.GetSaveDataModel(SystemGuids.BrandManagement) as BrandManagementDataModel;

            if (_brandManagementDataModel.clubsInStock == null)
            {
                _brandManagementDataModel.clubsInStock = new List<InventoryClubModel>();
            }

            _settingsDataModel = saveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;

            // Store existing excluded brands SaveData
            _excludedBrands = questionnaireDataFacade.GetExcludedBrands();

            // Generate buttons
            if (_allBrands == null)
            {
                return;
            }
            GenerateButtons();

            // Generate next button
            SpawnNextButton();
        }

        /// <summary>
        /// Uses the same rule as SetData for whether the new button starts enabled.
        /// </summary>
        private void SpawnNextButton()
        {
            GetFooterHostForNextButton();

            // With no footer host, no Next button is created, and SetData then only refreshes the
            // lists.
            if (_parentHost == null)
            {
                return;
            }

            _nextButton = Instantiate(_nextButtonPrefab, _parentHost);
            _nextButton.onClick.AddListener(ProceedToNextPanel);

            if (_excludedBrands == null || _excludedBrands.Count >= _allBrands.Count)
            {
                _nextButton.interactable = false;
                return;
            }

            _nextButton.interactable = true;
        }
        
        private void GetFooterHostForNextButton()
        {
            _parentHost = gameObject.GetComponentInParent<PerformanceFitMain>().GetFooterHost;
        }
        
        private void ProceedToNextPanel()
        {
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        /// <summary>
        /// When the new brand-management flag is on, every brand gets a button; otherwise brands in
        /// the saved excluded list are left out. Each button gets its logo from a new
        /// PFESpriteController, the two state sprites and this panel.
        /// </summary>
        private void GenerateButtons()
        {
            for (int i = 0; i < _allBrands.Count; i++)
            {
                string brand = _allBrands[i];

                if(BrandManagementSettings.useNewBrandManagementSystem || !_brandManagementDataModel.excludedBrands.Contains(brand)) // ignore settings-excluded brands
                {
                    PFESpriteController spriteController = new PFESpriteController();
                    Sprite logo = spriteController.GetBrandSprite(brand);
                    BrandExclusionSelectionButton brandExclusionSelectionButton = Instantiate(_brandExclusionButton, _host);
                    brandExclusionSelectionButton.PopulateButton(questionnaireDataFacade, brand, logo, _includedSprite, _excludedSprite, this);
                    _brandButtons.Add(brandExclusionSelectionButton);
                }
            }
        }

        /// <summary>
        /// Checks each entry for null because a tracked button may already have been destroyed,
        /// then empties the list so the next build starts clean.
        /// </summary>
        private void ClearBrandButtons()
        {
            for (int i = 0; i < _brandButtons.Count; i++)
            {
                if (_brandButtons[i] != null)
                {
                    Destroy(_brandButtons[i].gameObject);
                }
            }
            _brandButtons.Clear();
        }

        /// <summary>
        /// Runs when settings close, so a change to the brand exclusions in settings shows up
        /// without reopening the panel.
        /// </summary>
        private void UpdatePanels()
        {
            ClearBrandButtons();
            GenerateButtons();
        }
    }
}
