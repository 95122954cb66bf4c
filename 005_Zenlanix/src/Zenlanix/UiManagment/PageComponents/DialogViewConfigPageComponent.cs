/*
 * A view-selection dialog that never switches views itself. Its buttons broadcast
 * OnSelectViewEvent with a view identifier, or OnCloseViewOptionsEvent, through EventManager for
 * subscribed listeners to handle.
 */
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.Pages;
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
	public class DialogViewConfigPageComponent :
		MonoBehaviour, IPageComponent
	{
		public ViewLibraryComponent viewLibraryComponent;
		public ViewComponent viewComponent;
		[SerializeField] private TabGroup tabGroup;

		private void Awake()
		{
		}

		private void Start()
		{
			// The dialog hides itself after its first frame, telling viewComponent to hide before
			// deactivating.
			Hide();
		}

		private void OnDestroy()
		{
		}

		private void Hide()
		{
			viewComponent.Show(false);
			gameObject.SetActive(false);
		}

		private void Show()
		{
			gameObject.SetActive(true);
			viewComponent.Show(true);
		}

		public void SwitchView()
		{
			// Key navigation is left to the tab group.
			tabGroup.OnKeyNavigation();
		}

		public void OnCloseViewOptionButtonHandler()
		{
			EventManager.Instance.Invoke<OnCloseViewOptionsEvent>();
		}

		public void OnSelectIsometricView()
		{
			EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.IsometricViewGuid);
		}

		public void OnSelectFlightView()
		{
			EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.FlightViewString);
		}

		public void OnSelectClubView()
		{
			EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.ClubViewGuid);
		}

		public void OnSelectTableView()
		{
			EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.TableViewGuid);
		}

		public GameObject GetPage()
		{
			return gameObject;
		}
	}
}
