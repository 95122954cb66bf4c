/*
 * On Awake, shows the device SDK's DLL version in a text label, prefixed with "SDK: ".
 */
using Zenlanix.Extensions;
using PRIBEVIO;
using TMPro;
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
	public class SDKVersionComponent : MonoBehaviour
	{
		[SerializeField] private TMP_Text _versionText;

		private void Awake()
		{
			ExtensionMethods.HandleNullChecks(_versionText);
			
			_versionText.text = "SDK: " + DeviceAPI.DllVersion;
		}
	}
}
