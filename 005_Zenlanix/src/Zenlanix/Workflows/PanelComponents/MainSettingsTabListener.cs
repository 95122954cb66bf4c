/*
 * Advances the TabGroup on this object to the next tab, wrapping from the last tab to the first.
 * Tabs that hold a LockButtonComponent are passed over.
 */
using Components.UI;
using UnityEngine;

namespace Zenlanix.Workflows.PanelComponents
{
	public class MainSettingsTabListener : MonoBehaviour
	{
		private TabGroup tabGroup;

		private void Awake()
		{
			tabGroup = GetComponent<TabGroup>();
		}

		public void Switch()
		{
			int index = tabGroup.GetSelectedTab().transform.GetSiblingIndex();
			index++;
			// E.g. with 4 children, moving on from index 3 gives index 4, which wraps to 0.
			if (index > transform.childCount - 1)
			{
				index = 0;
			}

			tabGroup.SelectTab(index);
			if (tabGroup.GetSelectedTab().GetComponentInChildren<LockButtonComponent>() != null)
			{
				Switch();
			}
		}
	}
}
