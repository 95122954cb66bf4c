/*
 * A TextMeshPro dropdown that, each time its open list is destroyed, tells the nearest
 * SyncComponent above it that it is unsynchronized.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Zenlanix.Workflows
{
	public class SyncDropdownComponent : TMP_Dropdown
	{
		private SyncComponent syncComponent;

		private void Start()
		{
			// Looked up once in Start; the field stays null if no parent has a SyncComponent.
			syncComponent = GetComponentInParent<SyncComponent>();
		}

		protected override GameObject CreateDropdownList(GameObject template)
		{
			return base.CreateDropdownList(template);
		}

		protected override void DestroyDropdownList(GameObject dropdownList)
		{
			syncComponent.TriggerOnUnsynchronized();
			base.DestroyDropdownList(dropdownList);
		}
	}
}
