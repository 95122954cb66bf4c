/*
 * Holds an Inspector-set UnityEvent that nothing here invokes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Zenlanix.UiManagment.PageComponents
{
	public class EditorEvent : MonoBehaviour
	{
		[SerializeField] private UnityEvent editorEvent;

		private void Awake()
		{
		}
	}
}
