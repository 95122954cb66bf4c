/*
 * Recolours one UI element to match the active theme held by the service locator's colour change
 * controller. On enable, the element caches the text, image or selectable components that its
 * contentType range calls for and swaps any theme sprites. Runtime-spawned and historical-session
 * elements also fetch their own colour from the controller. SetColor(Color) paints text or images,
 * and SetColor(ColorBlock) paints selectables; both keep the existing alpha. Optional local
 * colours, sprite pairs and hover button colours pick by white or non-white theme, and
 * CurrentColorTheme lets repeat calls under an unchanged theme skip work.
 */
namespace Zenlanix.ColorChangeSystem.Components;

using System;
using UnityEngine;
using UnityEngine.UI;
using Unity.VectorGraphics;

using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Tools;
using TMPro;
using Logger = Zenlanix.Tools.Logger;


public class ChangeColorComponent : MonoBehaviour
{
    private Image image;

    private SVGImage svgImage;

    /// <summary>
    /// Caches the theme type last applied. SetColor skips all work while this still matches the
    /// active theme, except on a sprite-swapping element, whose OnEnable records it with the sprites
    /// alone.
    /// </summary>
    public Type CurrentColorTheme { get; set; }
    [SerializeField] private TMP_Text tmpComp;
    [SerializeField] private bool historicalSessionText;
    [SerializeField] private bool _isSpawnedAtRuntime;

    private Text text;
    private Selectable selectable;
    public ContentTypes contentType;


    /// <summary>
    /// Index 0 is used under WhiteColorTheme and index 1 under any other theme, so a non-white
    /// theme needs at least two entries.
    /// </summary>
    [Tooltip("0- White 1-Dark")]
    public Sprite[] Sprites;

    public bool SwitchSprites = false;

    private ColorThemeController colorThemeController;
    /// <summary>
    /// Only OnDisable sets this, and only for historical session text, so that the next OnEnable
    /// repaints.
    /// </summary>
    bool setColorOnEnable = false;

    //local colors
    [Tooltip("0- White 1-Dark")]
    public Color[] Colors;
    /// <summary>
    /// When set, SetColor finishes with SetLocalColors, which acts only if Colors holds exactly two
    /// entries.
    /// </summary>
    public bool SwitchLocalColors = false;

    [Header("Hover Button Swap")]
    public Color whiteThemeNormalColor;
    public Color whiteThemeHoverColor;
    public Color darkThemeNormalColor;
    public Color darkThemeHoverColor;
    /// <summary>
    /// When set, FindObject caches the Button, and SetColor writes the white or dark pair into its
    /// colour block.
    /// </summary>
    public bool switchLocalHoverButtonColors = false;
    private Button _button;

    /// <summary>
    /// The integer value of contentType picks what FindObject looks for: below TextsBound, text; up
    /// to ImageBound, images; from NormalButtonsBoundLower up to NormalButtonsBoundUpper,
    /// selectables; any other value, such as 3000 or 5200, falls back to images.
    /// </summary>
    private const int TextsBound = 1000;
    private const int ImageBound = 2000;
    private const int NormalButtonsBoundLower = 4000;
    private const int NormalButtonsBoundUpper = 5000;
    private bool debug;

    /// <summary>
    /// Runs once, after the first OnEnable has cached the components.
    /// </summary>
    private void Start()
    {
        if (_isSpawnedAtRuntime)
        {
            SetColorOnEnable();
        }
    }

    private void OnEnable()
    {
        // Components must be cached first, because SetSprites swaps sprites only on an Image or
        // SVGImage already found.
        FindObject();
        SetSprites();

        if (setColorOnEnable || historicalSessionText) //added for the historical text in reports
        {
            SetColorOnEnable();
        }
    }

    private void OnDisable()
    {
        if (historicalSessionText)
        {
            setColorOnEnable = true;
        }
    }

    private void SetColorOnEnable()
    {
        // The hard cast throws InvalidCastException if the locator holds another controller type;
        // GetColor picks the colour for this contentType.
        colorThemeController = (ColorThemeController)ServiceLocator.Instance.ColorChangeController;
        SetColor(colorThemeController.GetColor<ChangeColorComponent>(contentType));
    }

    private void FindObject()
    {

        if ((int)contentType < TextsBound)
        {
            if (tmpComp == null)
            {
                tmpComp = GetComponent<TMP_Text>();
            }

            if (text == null)
            {
                text = GetComponent<Text>();
            }

        }

        else if ((int)contentType >= TextsBound && (int)contentType < ImageBound)
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }

            if (svgImage == null)
            {
                svgImage = GetComponent<SVGImage>();
            }
        }
        else if ((int)contentType >= NormalButtonsBoundLower && (int)contentType < NormalButtonsBoundUpper)
        {
            if (selectable == null)
            {
                selectable = GetComponent<Selectable>();
            }
        }
        else
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }

            if (svgImage == null)
            {
                svgImage = GetComponent<SVGImage>();
            }
        }

        // Sprite-swapping elements need Image and SVGImage whatever their range, so these are
        // fetched again even when already cached.
        if (SwitchSprites == true)
        {
            image = GetComponent<Image>();
            svgImage = GetComponent<SVGImage>();
        }

        if (switchLocalHoverButtonColors)
        {
            // Without a Button only a log line is written, and _button stays null, so SetColor
            // skips the hover colours.
            if (TryGetComponent<Button>(out Button button))
            {
                this._button = button;
            }

            else
            {
                Logger.Log("Button not found in this component: " + transform.name);
            }
        }
    }

    public void SetColor(Color color)
    {
        // Components that are still null are looked up again on each call, so ones added after
        // OnEnable are picked up.
        FindObject();
        // historicalSessionText forces a repaint even when the theme is unchanged, because its
        // text may have been reset since the last pass; SwitchSprites too, because OnEnable's
        // SetSprites records the theme before the local and hover colours are applied.
        if (CurrentColorTheme != ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() || historicalSessionText || SwitchSprites)
        {
            if (!SwitchSprites)
            {
                CurrentColorTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType();
                if ((int)contentType < TextsBound)
                {
                    if (tmpComp != null)
                    {
                        tmpComp.color = color;
                    }

                    if (text != null)
                    {
                        text.color = color;
                    }

                }
                else if ((int)contentType < NormalButtonsBoundLower || (int)contentType >= NormalButtonsBoundUpper)
                {
                    // Images and the fallback ranges, as FindObject finds them; selectables take
                    // their colour block instead.
                    if (image != null)
                    {
                        // Only RGB comes from the theme: an image at (1,1,1,0.5) given (0,0,0,1)
                        // ends at (0,0,0,0.5).
                        var colorA = image.color;
                        color.a = colorA.a;
                        image.color = color;
                    }

                    if (svgImage != null)
                    {
                        // color is a local copy, so the SVGImage takes its own alpha rather than
                        // the Image's.
                        color.a = svgImage.color.a;
                        svgImage.color = color;
                    }
                }
            }
            else
            {
                // For sprite-swapping elements the passed colour is ignored, and SetSprites
                // refreshes CurrentColorTheme.
                SetSprites();
            }

            if (SwitchLocalColors)
            {
                SetLocalColors();
            }

            if (switchLocalHoverButtonColors && _button != null)
            {
                SetButtonColors();
            }
        }
    }

    public void SetLocalColors()
    {
        if (CurrentColorTheme == null)
        {
            CurrentColorTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType();
        }
        // Unlike SetColor, this replaces the alpha as well, and it sets only the first component
        // found: TMP text, then Image, then SVGImage.
        if (Colors.Length == 2)
        {
            if (tmpComp == null)
            {
                tmpComp = GetComponent<TMP_Text>();
            }
            if (tmpComp != null)
            {
                tmpComp.color = CurrentColorTheme == typeof(WhiteColorTheme) ? Colors[0] : Colors[1];
            }
            else if (image != null || GetComponent<Image>() != null)
            {
                image = GetComponent<Image>();
                image.color = CurrentColorTheme == typeof(WhiteColorTheme) ? Colors[0] : Colors[1];
            }
            else if (GetComponent<SVGImage>() != null)
            {
                svgImage = GetComponent<SVGImage>();
                svgImage.color = CurrentColorTheme == typeof(WhiteColorTheme) ? Colors[0] : Colors[1];
            }


        }
    }

    /// <summary>
    /// Copies each of the five state alphas from the Selectable's current block, so only their RGB
    /// changes; the block's other settings come from the argument. It ignores CurrentColorTheme and
    /// does nothing for sprite-swapping elements or when no Selectable was found.
    /// </summary>
    public void SetColor(ColorBlock colorBlock)
    {
        FindObject();

        if (selectable != null && !SwitchSprites)
        {
            Color colorA = colorBlock.normalColor;
            colorA.a = selectable.colors.normalColor.a;
            colorBlock.normalColor = colorA;

            colorA = colorBlock.highlightedColor;
            colorA.a = selectable.colors.highlightedColor.a;
            colorBlock.highlightedColor = colorA;

            colorA = colorBlock.pressedColor;
            colorA.a = selectable.colors.pressedColor.a;
            colorBlock.pressedColor = colorA;

            colorA = colorBlock.selectedColor;
            colorA.a = selectable.colors.selectedColor.a;
            colorBlock.selectedColor = colorA;

            colorA = colorBlock.disabledColor;
            colorA.a = selectable.colors.disabledColor.a;
            colorBlock.disabledColor = colorA;
            selectable.colors = colorBlock;
        }
    }

    public ContentTypes GetContentType()
    {
        return contentType;
    }

    private void SetButtonColors()
    {
        // ColorBlock is a struct, so the edits apply to a copy that takes effect only when it is
        // assigned back at the end.
        var buttonColor = _button.colors;

        var themeController = ServiceLocator.Instance.ColorChangeController;
        // Pressed and selected reuse the normal colour, and the disabled colour is left unchanged.
        if (themeController.CheckTheme<WhiteColorTheme>())
        {
            buttonColor.normalColor = whiteThemeNormalColor;
            buttonColor.highlightedColor = whiteThemeHoverColor;
            buttonColor.pressedColor = whiteThemeNormalColor;
            buttonColor.selectedColor = whiteThemeNormalColor;
        }
        else if (themeController.CheckTheme<DarkColorTheme>())
        {
            buttonColor.normalColor = darkThemeNormalColor;
            buttonColor.highlightedColor = darkThemeHoverColor;
            buttonColor.pressedColor = darkThemeNormalColor;
            buttonColor.selectedColor = darkThemeNormalColor;
        }
        else
        {
            Logger.Log("Theme for button not found in this component: " + transform.name);
        }
        _button.colors = buttonColor;
    }

    public void SetSprites()
    {
        // Returns without touching CurrentColorTheme unless sprite swapping is on and sprites
        // exist.
        if (SwitchSprites != true || Sprites == null || Sprites.Length == 0)
        {
            return;
        }
        CurrentColorTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType();

        if (image != null)
        {
            image.sprite = CurrentColorTheme == typeof(WhiteColorTheme) ? Sprites[0] : Sprites[1];
        }

        if (svgImage != null)
        {
            svgImage.sprite = CurrentColorTheme == typeof(WhiteColorTheme) ? Sprites[0] : Sprites[1];
        }
    }
}
