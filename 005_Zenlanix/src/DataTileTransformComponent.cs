/*
 * Switches a data tile's parameter and unit labels between a list row layout and a tile layout.
 * Each layout sets text alignment and margins, then moves and resizes both label RectTransforms.
 * The layout constants use a Vector4 packing: x,y is anchoredPosition and z,w is sizeDelta; the
 * margin vectors use TMP order (left, top, right, bottom).
 */
using Zenlanix.Extensions;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Plug this in to a Data tile or List item to customize where the number and units are
/// </summary>
public class DataTileTransformComponent : MonoBehaviour
{
    readonly Vector4 ListMargins = new Vector4(10f, 3f, 0f, 3f);
    readonly Vector4 ListRectData = new Vector4(10f, 3f, 0f, 3f);
    /// <summary>
    /// In the tile layout the text sits at (10,60) above the units at (0,23), stacking the name
    /// over the unit label.
    /// </summary>
    readonly Vector4 TileRectDataText = new Vector4(10f, 60f, 150f, 33f);
    readonly Vector4 TileRectDataUnits = new Vector4(0f, 23f, 167f, 33f);
    /// <summary>
    /// In the list layout the text spans x 0 to 285 and the units start at x 285 with width 45, so
    /// the two sit side by side.
    /// </summary>
    readonly Vector4 ListRectDataText = new Vector4(0f, 17f, 285f, 33f);
    readonly Vector4 ListRectDataUnits = new Vector4(285f, 16.5f, 45f, 33f);
    readonly Vector4 TileMargins = new Vector4(0f, 3f, 0f, -3f);

    [SerializeField]
    RectTransform _rectTransform;
    RectTransform _textRect;
    RectTransform _unitsRect;

    [SerializeField]
    TMP_Text _textParameterName;

    [SerializeField]
    TMP_Text _textUnitsName;

    void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }
    private void Awake()
    {
        // Both rects are cached once in Awake, so the Set methods must not be called before Awake
        // runs.
        _textParameterName.TryGetComponent<RectTransform>(out _textRect);
        _textUnitsName.TryGetComponent<RectTransform>(out _unitsRect);
    }

    public void SetListType()
    {
        _textParameterName.alignment = TextAlignmentOptions.MidlineLeft;
        _textUnitsName.alignment = TextAlignmentOptions.Right;
        _textParameterName.margin = ListMargins;

        // Only _textRect is checked; alignment and margins are applied even when the rects are
        // missing.
        if (_textRect != null)
        {
            _textRect.anchoredPosition = new Vector2(ListRectDataText.x, ListRectDataText.y);
            _textRect.sizeDelta = new Vector2(ListRectDataText.z, ListRectDataText.w);
            _unitsRect.anchoredPosition = new Vector2(ListRectDataUnits.x, ListRectDataUnits.y);
            _unitsRect.sizeDelta = new Vector2(ListRectDataUnits.z, ListRectDataUnits.w);
        }
    }

    public void SetTileType()
    {
        _textParameterName.alignment = TextAlignmentOptions.Bottom;
        _textUnitsName.alignment = TextAlignmentOptions.Center;
        _textParameterName.margin = TileMargins;

        if (_textRect != null)
        {
            _textRect.anchoredPosition = new Vector2(TileRectDataText.x, TileRectDataText.y);
            _textRect.sizeDelta = new Vector2(TileRectDataText.z, TileRectDataText.w);
            _unitsRect.anchoredPosition = new Vector2(TileRectDataUnits.x, TileRectDataUnits.y);
            _unitsRect.sizeDelta = new Vector2(TileRectDataUnits.z, TileRectDataUnits.w);
        }
    }

}
