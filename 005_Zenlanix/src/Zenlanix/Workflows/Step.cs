/*
 * A workflow step asset that, when activated, clones each configured panel under the dynamic
 * container once per display. The copy on display 0 is the primary and any further copies are
 * marked as mirrors. With isUsingSyncing, the copies of one panel are joined by a SyncMediator.
 * Panels marked isAddToUi are also registered as pages with the UI manager. OnDeactivate removes
 * and destroys everything the last OnActivate spawned, and TriggerOnRequisiteMet raises
 * OnRequisiteMet to its subscribers.
 */
using System;
using System.Collections.Generic;
using Zenlanix.UiManagment;
using UnityEngine;
using Zenject;

namespace Zenlanix.Workflows
{
	[CreateAssetMenu(fileName = "Step-", menuName = "Zenlanix/Workflows/Step")]
	public class Step : ScriptableObject, ITransition, IDescription
	{
		[SerializeField, TextArea]
		private string stepName;
		
		[SerializeField, TextArea]
		private string stepDescription;
		
		[SerializeField]
		private bool isUsingSyncing;
		
		[SerializeField]
		private DisplayConfiguration displayConfiguration;
	
		[SerializeField]
		private Panel[] panels;

		/// <summary>
		/// Copies per panel; at 1 only display 0 gets a copy, so no mirrors are made.
		/// </summary>
		private int maxDisplayNumber = 1;
		
		/// <summary>
		/// Copies gathered for one SyncMediator; with syncing on it is cleared after each panel, so
		/// each mediator links only the copies of a single panel.
		/// </summary>
		private List<GameObject> spawnedSync = new List<GameObject>();
		
		/// <summary>
		/// Every copy made by the latest OnActivate, kept so OnDeactivate can remove them.
		/// </summary>
		private List<GameObject> spawnedPanels = new List<GameObject>();

		/// <summary>
		/// Gets the name.
		/// </summary>
		public string GetName()
		{
			return stepName;
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		public string GetDescription()
		{
			return stepDescription;
		}

		public Step PreviousStep { get; set; }

		[SerializeField]
		private Requisite requisite;
		
		public Action OnRequisiteMet;

		private IUiManager _uiManager;
		private DynamicContainer _dynamicContainer;

		public void Initialize()
		{
			PreviousStep = null;
		}

		public void TriggerOnRequisiteMet()
		{
			OnRequisiteMet?.Invoke();
		}

		[Inject]
		private void Constructor(IUiManager uiManager, DynamicContainer dynamicContainer)
		{
			_uiManager = uiManager;
			_dynamicContainer = dynamicContainer;
		}

		public void OnActivate()
		{
			spawnedPanels.Clear();
			
			if (panels == null)
			{
				return;
			}

			foreach (var panel in panels)
			{
				for (int displayIndex = 0; displayIndex < maxDisplayNumber; displayIndex++)
				{
					GameObject panelCopy = Instantiate(panel.GetPanel, _dynamicContainer.transform);
					spawnedSync.Add(panelCopy);
					spawnedPanels.Add(panelCopy);
					// Copy i renders on display i; e.g. with 2 displays, copy 0 goes to display 0
					// and copy 1 to display 1.
					panelCopy.GetComponent<Canvas>().targetDisplay = displayIndex;
					IMirroring mirroring = panelCopy.GetComponentInChildren<IMirroring>();
					// Only the display-0 copy is primary; IsMirror tells each copy whether it
					// should change shared state or only redraw.
					if (displayIndex == 0)
					{
						if (mirroring != null)
						{
							mirroring.IsMirror = false;
						}
					}
					else
					{
						if (mirroring != null)
						{
							mirroring.IsMirror = true;
						}
					}

					mirroring = null;
					panelCopy.gameObject.SetActive(true);
					if (panel.isAddToUi)
					{
						_uiManager.CreatePage(panelCopy);
					}
				}

				if (!isUsingSyncing) continue;
				// The mediator subscribes its handler to each copy's OnUnsynchronized, so those
				// delegates keep it reachable after this local goes out of scope.
				SyncMediator mediator = new SyncMediator(spawnedSync);
				spawnedSync.Clear();
			}
		}

		/// <summary>
		/// Removes each spawned panel from the UI manager (which destroys one it does not hold at
		/// once) and then destroys it after 0.1 s rather than in the same frame.
		/// </summary>
		public void OnDeactivate()
		{
			if (spawnedPanels.Count == 0)
			{
				return;
			}
			
			for (int i = 0; i < spawnedPanels.Count; i++)
			{
				_uiManager.DestroyPage(spawnedPanels[i]);
				Destroy(spawnedPanels[i], .1f);

			}
			spawnedPanels.Clear();
		}
	}
}
