/*
 * Builds a side-by-side preview of every assigned TextMeshPro font on a dark grid and a light
 * grid. Draw runs on Awake and again whenever this object's rect changes size. Each run resizes
 * the grid cells, clears both grids, and creates one FontPrefabController cell per font on each
 * side. Fonts whose names mention Japanese, Chinese or Korean show the characters listed for that
 * language instead of their own name.
 */
using System.Linq;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.DevOnly
{
    [System.Serializable]
    public class FontCharacterModel
    {
        public static readonly string JAPANESE = "Japanese";
        public static readonly string CHINESE = "Chinese";
        public static readonly string KOREAN = "Korean";

        /// <summary>
        /// This must equal one of the three constants exactly for Draw to find the entry.
        /// </summary>
        public string Language;
        public string Characters;

        private static ValueDropdownList<string> Languages = new ValueDropdownList<string>
        {
            JAPANESE,
            CHINESE,
            KOREAN
        };
    }
    
    public class FontTestController : MonoBehaviour
    {
        [SerializeField] private Color _darkSideColor = Color.white;
        [SerializeField] private Color _lightSideColor = Color.white;
        [SerializeField] private Color _darkSideFrameColor = Color.white;
        [SerializeField] private Color _darkSideBackgroundColor = Color.white;
        [SerializeField] private Color _lightSideFrameColorColor = Color.white;
        [SerializeField] private Color _lightSideBackgroundColor = Color.white;

        [SerializeField] private GridLayoutGroup _darkGrid;
        [SerializeField] private GridLayoutGroup _lightGrid;

        [SerializeField] private GameObject _fontPrefab;
        [SerializeField] private RectTransform _darkParent;
        [SerializeField] private RectTransform _lightParent;

        [SerializeField] private List<FontCharacterModel> LanguageCharacters = new List<FontCharacterModel>();
        
        [SerializeField] private List<TMP_FontAsset> _fonts;

        private void Awake()
        {
            Draw();
        }

        private void OnRectTransformDimensionsChange()
        {
            Draw();
            
        }

        private void Draw()
        {
            if (TryGetComponent<RectTransform>(out var rt))
            {
                // Each cell is a fifth of the rect's width and three times as wide as it is tall;
                // for example, a 1000 x 600 rect gives 200 x 66.7.
                var cellSize = rt.rect.size;
                cellSize *= 0.2f;
                cellSize.y = cellSize.x / 3f;
                _darkGrid.cellSize = cellSize;
                _lightGrid.cellSize = cellSize;
            }

            if (_darkParent.childCount > 0)
            {
                // The list includes the parent's own transform and all deeper descendants.
                // Destroying a child also destroys its children, which then compare equal to null
                // and are skipped.
                foreach (var child in _darkParent.GetComponentsInChildren<Transform>())
                {
                    if (child == null) continue;
                    if (child.gameObject == _darkParent.gameObject) continue;
                    DestroyImmediate(child.gameObject);
                }
            }

            if (_lightParent.childCount > 0)
            {
                foreach (var child in _lightParent.GetComponentsInChildren<Transform>())
                {
                    if (child == null) continue;
                    if (child.gameObject == _lightParent.gameObject) continue;
                    DestroyImmediate(child.gameObject);
                }
            }
            
            // Fonts are sorted by asset name, so both grids list them in the same order.
            foreach (var fontAsset in _fonts.OrderBy(x => x.name))
            {
                Logger.Log($"fontAsset: {fontAsset.name}".AsBool());
                var darkCell = Instantiate(_fontPrefab, _darkParent);
                var lightCell = Instantiate(_fontPrefab, _lightParent);

                var darkController = darkCell.GetComponent<FontPrefabController>();
                var lightController = lightCell.GetComponent<FontPrefabController>();

                var sampleText = fontAsset.name;
                // Matching on the asset name ignores case, and the first match wins in the order
                // Japanese, Chinese, Korean.
                if (sampleText.ToLower().Contains("japanese"))
                {
                    // First throws InvalidOperationException if no entry has that language.
                    sampleText = LanguageCharacters.First(x => x.Language == FontCharacterModel.JAPANESE).Characters;
                }
                else if (sampleText.ToLower().Contains("chinese"))
                {
                    sampleText = LanguageCharacters.First(x => x.Language == FontCharacterModel.CHINESE).Characters;
                }
                else if (sampleText.ToLower().Contains("korean"))
                {
                    sampleText = LanguageCharacters.First(x => x.Language == FontCharacterModel.KOREAN).Characters;
                }
                
                // Both cells use the asset name as the label and the chosen sample text; they
                // differ only in their colors.
                darkController.Setup(fontAsset.name, sampleText, _darkSideColor, fontAsset, _darkSideFrameColor, _darkSideBackgroundColor);
                lightController.Setup(fontAsset.name, sampleText, _lightSideColor, fontAsset, _lightSideFrameColorColor, _lightSideBackgroundColor);
            }
        }
    }
}
