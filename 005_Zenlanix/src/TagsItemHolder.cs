/*
 * Colors one tag entry from the settings: its name text and the two favorite markers, disabled and
 * enabled, each with its own color. The settings must not be null.
 */
using System;
using Zenlanix.Global.Settings;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TagsItemHolder
{
	[SerializeField] private Graphic _tagNameText;
	[SerializeField] private Graphic _favoriteDisable;
	[SerializeField] private Graphic _favoriteEnable;
	public void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
	{
		_tagNameText.color = colorSettings.TagName;
		_favoriteDisable.color = colorSettings.TagFavoriteDisabled;
		_favoriteEnable.color = colorSettings.TagFavoriteEnabled;
	}
}
