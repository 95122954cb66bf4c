/*
 * Colors the tags panel's search bar, header, search button and toggle rows from one settings
 * object. The search button gets a whole ColorBlock, so its state tints come from the settings.
 * All toggle labels share one color and all knobs another. The two arrays are looped separately,
 * so their lengths may differ.
 */
using System;
using Zenlanix.Global.Settings;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TagsMenuItemHolder
{
	[SerializeField] private Graphic _searchbarText;
	[SerializeField] private Graphic _searchbarplaceholder;
	[SerializeField] private Graphic _searchbarBackground;
	[SerializeField] private Graphic _searchIcon;
	[SerializeField] private Graphic _panelHeader;
	[SerializeField] private Graphic[] _toggleLabels;
	[SerializeField] private Graphic[] _toggleKnobs;
	[SerializeField] private Selectable _searchButtonGraphics;

	public void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
	{
		_searchbarText.color = colorSettings.SearchbarTextColor;
		_searchbarplaceholder.color = colorSettings.SearchbarPlaceholderColor;
		_searchbarBackground.color = colorSettings.SearchbarBackgroundColor;
		_searchIcon.color = colorSettings.SearchbarIconColor;
		_panelHeader.color = colorSettings.TagsHeaderColor;
		_searchButtonGraphics.colors = colorSettings.SearchButton;
		
		for (int i = 0; i < _toggleLabels.Length; i++)
		{
			_toggleLabels[i].color = colorSettings.ToggleLabelColor;
		}
		
		for (int i = 0; i < _toggleKnobs.Length; i++)
		{
			_toggleKnobs[i].color = colorSettings.ToggleKnobColor;
		}
	}
}
