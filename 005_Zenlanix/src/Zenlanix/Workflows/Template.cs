/*
 * An asset that holds a layout, a configured view, general settings and a configured report as
 * inspector-set fields.
 */
using UnityEngine;

namespace Zenlanix.Workflows
{
	public class Template : ScriptableObject
	{
		[SerializeField]
		private Layout layout;

		[SerializeField]
		private ConfiguredView configuredView;

		[SerializeField]
		private GeneralSettings generalSettings;

		[SerializeField]
		private ConfiguredReport configuredReport;
	}
}
