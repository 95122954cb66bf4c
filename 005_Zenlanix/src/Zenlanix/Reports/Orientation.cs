/*
 * Serializable page orientation for reports; the UiManagment namespace has its own enum with the
 * same names.
 */
using System;

namespace Zenlanix.Reports
{
	[Serializable]
	public enum Orientation
	{
		Portrait,
		Landscape
	}
}
