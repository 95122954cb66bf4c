/*
 * Colors one tags tab: the background always uses the default color, while the name text and arrow
 * switch between normal and selected colors according to the stored selection flag.
 */
using System;
using Zenlanix.Global.Settings;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TagsTabItemHolder
{
	[SerializeField] private Graphic _tabNameText;
	[SerializeField] private Graphic _tabArrow;
	[SerializeField] private Graphic _tabDefaultBackground;
	private bool _isSelected;

	public void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
	{
		_tabDefaultBackground.color = colorSettings.TabDefaultBackgroundColor;
		SetColorsForSelectedTab(colorSettings);
	}

	public void SetColorsForSelectedTab(ClubsAndTagsSelectionMenuColorSettings colorSettings)
	{
		if (colorSettings != null)
		{
			_tabNameText.color = !_isSelected ? colorSettings.TabNameNormal : colorSettings.TabNameSelected;
			_tabArrow.color = !_isSelected ? colorSettings.TabArrowNormal : colorSettings.TabArrowSelected;
		}
	}

	/// <summary>
	/// Only records the flag; the colors change on the next SetColors or SetColorsForSelectedTab
	/// call.
	/// </summary>
	public void SetToggleState(bool isSelected)
	{
		_isSelected = isSelected;
	}
}
