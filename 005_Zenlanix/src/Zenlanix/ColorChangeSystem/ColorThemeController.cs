/*
 * Keeps the current colour theme, white at construction, and turns a page type plus a content type
 * into a colour. Each lookup searches the theme's page entries for an exact type match, then that
 * entry's items for the content type, and returns white if either search fails. ResetObjectColor
 * reads the ChangeColorComponent on an object and gives it a full button colour block, a single
 * colour, or its own local colours. Both ChangeColorTheme overloads replace the theme with a new
 * instance, invoke OnChangeColorTheme, then push the theme through the observable, which replays
 * the latest value to new subscribers.
 */
using System;
using System.Linq;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.UiManagment;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.ColorChangeSystem
{
    /// <summary>
    /// Theme state and colour lookups share one field, so every GetColor call reflects the most
    /// recent ChangeColorTheme.
    /// </summary>
    public class ColorThemeController : IColorThemeController
    {
        /// <summary>
        /// Replaced with a fresh instance on each theme change, never mutated in place.
        /// </summary>
        private IColorTheme colorTheme; 
        public Action OnChangeColorTheme { get; set; }
        
        /// <summary>
        /// Seeded with default, so a subscriber that arrives before any theme change receives null
        /// first, then each later theme.
        /// </summary>
        private BehaviorSubject<IColorTheme> _onColorThemeChangeSubject = new BehaviorSubject<IColorTheme>(default(IColorTheme));
        public IObservable<IColorTheme> OnColorThemeChangeObservable => _onColorThemeChangeSubject.AsObservable();

        public ColorThemeController()
        {
            colorTheme = new WhiteColorTheme();
        }

        /// <summary>
        /// Matches on page.GetType() with ==, so a page subclass does not use an entry registered
        /// for its base type. The first matching page entry and the first matching item win. A
        /// missing page or item gives Color.white.
        /// </summary>
        public Color GetColor(IPage page, ContentTypes type)
        {
            var pageTheme = colorTheme.pageColorThemes.FirstOrDefault(x => x.pageType == page.GetType());
            if (pageTheme != null)
            {
                ItemTypeData itemType = pageTheme.itemTypeData.FirstOrDefault(x => x.contentTypes == type);
                if (itemType != null)
                {
                    return itemType.color;
                }
            }

            return Color.white;
        }
        
        /// <summary>
        /// Same lookup as the page overload, but keyed on typeof(T), so callers need no page
        /// instance.
        /// </summary>
        public Color GetColor<T>(ContentTypes type)
        {
            var pageTheme = colorTheme.pageColorThemes.FirstOrDefault(x => x.pageType == typeof(T));
            if (pageTheme != null)
            {
                ItemTypeData itemType = pageTheme.itemTypeData.FirstOrDefault(x => x.contentTypes == type);
                if (itemType != null)
                {
                    return itemType.color;
                }
            }

            return Color.white;
        }
        
        /// <summary>
        /// Reads a new WhiteColorTheme each call, whatever the current theme is, so it can return
        /// white-theme colours while dark is active.
        /// </summary>
        public Color GetWhiteThemeColor<T>(ContentTypes type)
        {
            var whiteColorTheme = new WhiteColorTheme();
            var pageTheme = whiteColorTheme.pageColorThemes.FirstOrDefault(x => x.pageType == typeof(T));
            if (pageTheme != null)
            {
                ItemTypeData itemType = pageTheme.itemTypeData.FirstOrDefault(x => x.contentTypes == type);
                if (itemType != null)
                {
                    return itemType.color;
                }
            }

            return Color.white;
        }
        
        /// <summary>
        /// Mirror of GetWhiteThemeColor for a new DarkColorTheme. Its fallback is also Color.white,
        /// not a dark colour.
        /// </summary>
        public Color GetDarkThemeColor<T>(ContentTypes type)
        {
            var darkColorTheme = new DarkColorTheme();
            var pageTheme = darkColorTheme.pageColorThemes.FirstOrDefault(x => x.pageType == typeof(T));
            if (pageTheme != null)
            {
                ItemTypeData itemType = pageTheme.itemTypeData.FirstOrDefault(x => x.contentTypes == type);
                if (itemType != null)
                {
                    return itemType.color;
                }
            }

            return Color.white;
        }

        public IColorTheme GetColorTheme()
        {
            return colorTheme;
        }
        
        /// <summary>
        /// Returns without change when the object has no ChangeColorComponent.
        /// </summary>
        public void ResetObjectColor(IPage page, GameObject targetObject)
        {
            var component = targetObject.GetComponent<ChangeColorComponent>();
            if (component == null)
            {
                return;
            }
            
            ContentTypes type = component.GetContentType();
            // Button types fall in the range from the first button kind up to, but not including,
            // the first hovered kind; their highlighted and pressed colours are stored at offsets of
            // +1000 and +2000. With no page, a button too takes the local colours below.
            if (page != null && type >= ContentTypes.confirmButton && type < ContentTypes.confirmButtonHovered)
            {
                // Selected and disabled states reuse the normal colour; only highlighted and
                // pressed get their own lookups.
                var colorBlock = new ColorBlock();
                
                colorBlock.normalColor = GetColor(page, type);
                colorBlock.selectedColor = colorBlock.normalColor;
                colorBlock.disabledColor = colorBlock.normalColor;  
                    
                // For a button kind B, the highlighted colour is looked up as content type B +
                // 1000 and the pressed colour as B + 2000. If the theme has no such entry, that
                // state falls back to white.
                Color highlightedColor = GetColor(page, type + 1000);
                colorBlock.highlightedColor = highlightedColor;
                    
                Color pressedColor = GetColor(page, type + 2000);
                colorBlock.pressedColor = pressedColor;
                    
                // Explicit because a new ColorBlock starts with a zero multiplier and zero fade,
                // which would black out the button under Unity's tint.
                colorBlock.fadeDuration = 0.1f;
                colorBlock.colorMultiplier = 1f;
                    
                ColorObject(component, colorBlock);
            } 
            else
            {
                if (page != null)
                {
                    Color color = GetColor(page, type);
                    ColorObject(component, color);
                }
                else
                {
                    // Only path used when page is null, whatever the content type.
                    component.SetLocalColors();
                }
            }
        }

        /// <summary>
        /// Toggles: a white theme becomes dark, and any other theme, dark included, becomes white.
        /// </summary>
        public void ChangeColorTheme()
        {
            if (colorTheme is WhiteColorTheme)
            {
                colorTheme = new DarkColorTheme();
            }
            else
            {
                colorTheme = new WhiteColorTheme();
            }
            
            // The plain Action fires before the observable, so its handlers run before any
            // subscriber sees the new theme.
            OnChangeColorTheme?.Invoke();
                        
            _onColorThemeChangeSubject.OnNext(colorTheme);
        }
        
        /// <summary>
        /// Sets the theme directly rather than toggling. Studio mode gives dark, otherwise white.
        /// It notifies even when the theme kind is unchanged.
        /// </summary>
        public void ChangeColorTheme(bool isStudioMode)
        {
            if (isStudioMode)
            {
                colorTheme = new DarkColorTheme();
            }
            else
            {
                colorTheme = new WhiteColorTheme();
            }
            
            OnChangeColorTheme?.Invoke();
            
            _onColorThemeChangeSubject.OnNext(colorTheme);
        }

        private void ColorObject(ChangeColorComponent targetObject, Color color)
        {
           targetObject.SetColor(color);
        }
        
        private void ColorObject(ChangeColorComponent targetObject, ColorBlock colorBlock)
        {
            targetObject.SetColor(colorBlock);
        }    
        
        /// <summary>
        /// The type parameter named IColorTheme hides the interface of that name. The test is an
        /// exact runtime-type match, so CheckTheme&lt;DarkColorTheme&gt;() is true only while a
        /// DarkColorTheme is current.
        /// </summary>
        public bool CheckTheme<IColorTheme>()
        {
            return colorTheme.GetType() == typeof(IColorTheme);
        }
        
        /// <summary>
        /// True only for WhiteColorTheme, the theme the constructor starts with.
        /// </summary>
        public bool IsDefaultMode()
        {
            return colorTheme.GetType() == typeof(WhiteColorTheme);
        }
    }
}
