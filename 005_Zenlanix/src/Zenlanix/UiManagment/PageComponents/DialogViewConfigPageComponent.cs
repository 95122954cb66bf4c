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
			// The dialog hides itself on its first frame, so it starts closed no matter how it was
			// saved in the scene.
			Hide();
		}

		private void OnDestroy()
		{
		}

		private void Hide()
		{
			// The view is hidden before the object is deactivated. Show uses the reverse order, so
			// the object is active before the view is shown.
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
			tabGroup.OnKeyNavigation();
		}

		public void OnCloseViewOptionButtonHandler()
		{
			EventManager.Instance.Invoke<OnCloseViewOptionsEvent>();
		}

		public void OnSelectIsometricView()
		{
			// Each select button raises OnSelectViewEvent with a fixed view id, the same id
			// strings the layout page uses.
			EventManager.Instance.InvokeString<OnSelectViewEvent>("1613cdf2-eccb-43ad-97e2-3f91f7522683");
		}

		public void OnSelectFlightView()
		{
			EventManager.Instance.InvokeString<OnSelectViewEvent>("bce4fe41-833b-4286-b712-3e4ffe5d3ec9");
		}

		public void OnSelectClubView()
		{
			EventManager.Instance.InvokeString<OnSelectViewEvent>("c19b5f03-fa22-471f-994f-a572c3beda8b");
		}

		public void OnSelectTableView()
		{
			EventManager.Instance.InvokeString<OnSelectViewEvent>("73b1d555-a02f-4828-9120-b1b8d1191deb");
		}

		public GameObject GetPage()
		{
			return gameObject;
		}
	}
}
