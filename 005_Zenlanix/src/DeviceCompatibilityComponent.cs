/*
 * Startup gate that either shows a blocking canvas or hands off to the bootstrap scene. Awake
 * reads the scene handler, so Zenject must have injected it before Awake runs. On the path the
 * code takes, Awake hides the canvas, requests the bootstrap scene load and then destroys its own
 * GameObject. ExitApp only raises the quit-game event and leaves the quit flow to that event's
 * listeners.
 */
using System;
using System.Collections.Generic;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using UnityEngine;
using Zenject;

[Serializable]
public class DeviceCompatibilityComponent : MonoBehaviour
{
	/// <summary>
	/// Entry naming a device model with a flag that marks it blocked; the constructor sets only the
	/// name, so isBlocked starts false.
	/// </summary>
	[Serializable]
	public class IOSDeviceCompatibility
	{
		public readonly string name;

		public bool isBlocked;

		public IOSDeviceCompatibility(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Alpha 1 shows the blocking screen and alpha 0 hides it.
	/// </summary>
	[SerializeField] private CanvasGroup CanvasGroup;

	/// <summary>
	/// The field is serialized but hidden in the inspector, so this initializer fills it only on a
	/// new component and saved data replaces it afterwards; every entry here starts unblocked.
	/// </summary>
	[SerializeField] [HideInInspector] public List<IOSDeviceCompatibility> blackList = new List<IOSDeviceCompatibility>(new IOSDeviceCompatibility[]
	{
		new IOSDeviceCompatibility("Unknown"),
		new IOSDeviceCompatibility("iPadUnknown"),
		new IOSDeviceCompatibility("iPhoneUnknown"),
		new IOSDeviceCompatibility("iPodTouchUnknown"),
		new IOSDeviceCompatibility("iPad1Gen"),
		new IOSDeviceCompatibility("iPad2Gen"),
		new IOSDeviceCompatibility("iPad3Gen"),
		new IOSDeviceCompatibility("iPad4Gen"),
		new IOSDeviceCompatibility("iPad5Gen"),
		new IOSDeviceCompatibility("iPad6Gen"),
		new IOSDeviceCompatibility("iPad7Gen"),
		new IOSDeviceCompatibility("iPadAir1"),
		new IOSDeviceCompatibility("iPadAir2"),
		new IOSDeviceCompatibility("iPadMini1Gen"),
		new IOSDeviceCompatibility("iPadMini2Gen"),
		new IOSDeviceCompatibility("iPadMini3Gen"),
		new IOSDeviceCompatibility("iPadMini4Gen"),
		new IOSDeviceCompatibility("iPadPro10Inch1Gen"),
		new IOSDeviceCompatibility("iPadPro10Inch2Gen"),
		new IOSDeviceCompatibility("iPadPro11Inch"),
		new IOSDeviceCompatibility("iPadPro1Gen"),
		new IOSDeviceCompatibility("iPadPro2Gen"),
		new IOSDeviceCompatibility("iPadPro3Gen"),
		new IOSDeviceCompatibility("iPhone"),
		new IOSDeviceCompatibility("iPhoneSE1Gen"),
		new IOSDeviceCompatibility("iPhone3G"),
		new IOSDeviceCompatibility("iPhone3GS"),
		new IOSDeviceCompatibility("iPhone4"),
		new IOSDeviceCompatibility("iPhone4S"),
		new IOSDeviceCompatibility("iPhone5"),
		new IOSDeviceCompatibility("iPhone5C"),
		new IOSDeviceCompatibility("iPhone5S"),
		new IOSDeviceCompatibility("iPhone6"),
		new IOSDeviceCompatibility("iPhone6Plus"),
		new IOSDeviceCompatibility("iPhone6S"),
		new IOSDeviceCompatibility("iPhone6SPlus"),
		new IOSDeviceCompatibility("iPhone7"),
		new IOSDeviceCompatibility("iPhone7Plus"),
		new IOSDeviceCompatibility("iPhone8"),
		new IOSDeviceCompatibility("iPhone8Plus"),
		new IOSDeviceCompatibility("iPhoneX"),
		new IOSDeviceCompatibility("iPhoneXR"),
		new IOSDeviceCompatibility("iPhoneXS"),
		new IOSDeviceCompatibility("iPhoneXSMax"),
		new IOSDeviceCompatibility("iPhone11"),
		new IOSDeviceCompatibility("iPhone11Pro"),
		new IOSDeviceCompatibility("iPhone11ProMax"),
		new IOSDeviceCompatibility("iPodTouch1Gen"),
		new IOSDeviceCompatibility("iPodTouch2Gen"),
		new IOSDeviceCompatibility("iPodTouch3Gen"),
		new IOSDeviceCompatibility("iPodTouch4Gen"),
		new IOSDeviceCompatibility("iPodTouch5Gen"),
		new IOSDeviceCompatibility("iPodTouch6Gen"),
		new IOSDeviceCompatibility("iPodTouch7Gen")
	});

	private ISceneActionHandler _sceneHandler;

	[Inject]
	private void Inject(ISceneActionHandler sceneHandler)
	{
		_sceneHandler = sceneHandler;
	}

	private void Awake()
	{
		// Because this is fixed at false, the branch that shows the canvas and returns is not
		// taken, and the hand-off below runs.
		bool isBlocking = false;
		Zenlanix.Tools.Logger.Log($"DeviceCompatiblityComponent - blocking... {isBlocking}");
		if (isBlocking)
		{
			CanvasGroup.alpha = 1f;
			return;
		}
		// Hide the canvas before requesting the scene so that it is not visible during the load.
		CanvasGroup.alpha = 0f;
		_sceneHandler.LoadScene(new SceneLoadModel
		{
			SceneId = SceneId.BOOTSTRAP_SCENE
		});
		// Destroying the whole GameObject removes this gate once the load has been requested.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void ExitApp()
	{
		EventManager.Instance.Invoke<OnOpenQuitGameEvent>();
	}
}
