/*
 * Analysis page that shows club-speed figures, an array of data panels and a highlight for launch
 * or spin improvement. In Awake it disables the summary button, hides both highlights and
 * subscribes to the end of a flight and to the improvement event. The first flight that ends after
 * Awake enables the button and then drops both subscriptions, so later shots and improvement
 * events no longer change the page. OnEnable sets the header layout each time the page becomes
 * visible.
 */
using System;
using Zenlanix.EventSystem;
using Zenlanix.Flight;
using Zenlanix.ShotProcessing;
using Zenlanix.UiManagment.Panels;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Zenlanix.UiManagment.Pages;
using Zenlanix.Extensions;

namespace Zenlanix.UiManagment.PageComponents
{
	public class PotentialPageComponent : HeaderDisplayerComponent, IPageComponent
	{
		[SerializeField] private Button _moveToSummeryButton;
		[SerializeField] private TMP_Text _clubSpeedValue;
		[SerializeField] private TMP_Text _clubSpeedUnits;
		
		[SerializeField] private TMP_Text _averageLabel;
		[SerializeField] private TMP_Text _stdLabel;
		
		[SerializeField] private PotentialDataPanel[] _potentialDataPanels;
		
		[SerializeField] private CanvasGroup _launchImprovement;
		[SerializeField] private CanvasGroup _spinImprovement;
       
        private IUiManager _uiManager;
        
        /// <summary>
        /// Holds the flight-end subscription so it can be disposed after the first shot or on
        /// destroy.
        /// </summary>
        private IDisposable _shotDisposable;

        
        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }
      
        
		private void Awake()
		{
            // Needs _uiManager to be injected before Awake runs, because it is used here to fetch
            // the shared header component.
            _universalHeaderComponent = _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
			// Alpha 0 keeps both improvement highlights hidden until SetupKeyImprovementLabel
			// picks one.
			this.CheckForSerializeFieldNulls();
			
            _moveToSummeryButton.interactable = false;
			_launchImprovement.alpha = 0;
			_spinImprovement.alpha = 0;
			_shotDisposable = Flight.FlightSimulation.OnFlightEndedObservable.Subscribe(shot =>
			{
				HandleShot(true);
			});
			
			EventManager.Instance.GetEvent<SetImprovementOpportunityEvent>().boolEvent += SetupKeyImprovementLabel;
		}
        
        /// <summary>
        /// Runs once per subscription because it disposes its own subscription. It also
        /// unsubscribes the improvement label, which freezes whichever highlight is currently
        /// showing.
        /// </summary>
        private void HandleShot(bool value)
        {
	        EventManager.Instance.Invoke<RemoveOptimalShotEvent>();
            _moveToSummeryButton.interactable = value;
            EventManager.Instance.GetEvent<SetImprovementOpportunityEvent>().boolEvent -= SetupKeyImprovementLabel;
	        _shotDisposable?.Dispose();
        }
        
        private void OnDestroy()
        {
	        // Covers the case where the object is destroyed before any flight ended. In that case
	        // HandleShot never ran.
	        _shotDisposable?.Dispose();
	        EventManager.Instance.GetEvent<SetImprovementOpportunityEvent>().boolEvent -= SetupKeyImprovementLabel;
        }
        
		
		/// <summary>
		/// Listeners accumulate, so calling this twice runs both actions on a single click.
		/// </summary>
		public void SetButtonCallback(UnityAction action)
		{
			_moveToSummeryButton.onClick.AddListener(action);
		}
		
		public void SetClubSpeedData(string value, string units, string average, string std)
		{
			_clubSpeedValue.text = value;
			_clubSpeedUnits.text = units;
			_averageLabel.text = average;
			_stdLabel.text = std;
		}
		
		/// <summary>
		/// Throws when the array is null or the slot is empty. An index outside the array throws
		/// from the array access itself.
		/// </summary>
		public PotentialDataPanel GetDataPanel(int index)
		{
			if (_potentialDataPanels != null && _potentialDataPanels[index] != null)
			{
				return _potentialDataPanels[index];
			}
			
			throw new Exception("PotentialDataPanel in PotentialPageComponent is null");
		}  
		
		private void OnEnable()
		{
			SetupPage();
		}
		
		/// <summary>
		/// Only one highlight is visible at a time. true shows launch and hides spin, and false
		/// does the reverse.
		/// </summary>
		private void SetupKeyImprovementLabel(bool isLaunchAngle)
		{
			_launchImprovement.alpha = isLaunchAngle ? 1 : 0;
			_spinImprovement.alpha = isLaunchAngle ? 0 : 1;
		}
        
        /// <summary>
        /// Virtual so that subclasses can choose a different header and dropdown before
        /// HandlePageDisplay runs.
        /// </summary>
        protected virtual void SetupPage()
        {
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
            _dropdownType = DropDownPanel.DropdownType.Analysis;
            
            HandlePageDisplay();
        }

		public GameObject GetPage()
		{
			return gameObject;
		}
	}
}
