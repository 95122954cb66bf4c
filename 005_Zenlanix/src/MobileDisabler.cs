/*
 * Component with empty Start and OnEnable callbacks, so it changes nothing at runtime.
 */
using UnityEngine;
using Zenlanix.EventSystem;
using Zenlanix.Tools;

public class MobileDisabler : MonoBehaviour
{
	void Start()
	{
	}
	
	void OnEnable() {
	}
}
