using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Workflows
{
	/// <summary>
	/// Links a [Toggle](https://docs.unity3d.com/ScriptReference/UI.Toggle.html) component to a [SyncComponent](SyncComponent).
	/// </summary>
	/// <remarks>In order to work properly, requires to be attached along with a [Toggle](https://docs.unity3d.com/ScriptReference/UI.Toggle.html) component.</remarks>
	[RequireComponent(typeof(Toggle))]
	public class SyncToggleComponent : MonoBehaviour
	{
		private void Awake()
		{
			Initialize();
		}

		private void Initialize()
		{
			Toggle toggle = GetComponent<Toggle>();
			// Uses the first SyncComponent found in the scene, which need not be on this object.
			// If none exists, the toggle is left unlinked.
			SyncComponent syncComponent = FindObjectOfType<SyncComponent>();

			if (syncComponent)
			{
				syncComponent.AddToggle(toggle);
			}
		}
	}
}
