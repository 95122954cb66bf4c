/*
 * Moves the TabGroup on this object to the next tab, wrapping to the first. It keeps moving past
 * any tab that holds a LockButtonComponent.
 */
using Components.UI;
using UnityEngine;

namespace Zenlanix.Workflows.PanelComponents
{
	public class ConfigurationTabListener : MonoBehaviour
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
			// E.g. with 3 children, moving on from index 2 gives index 3, which wraps to 0.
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
