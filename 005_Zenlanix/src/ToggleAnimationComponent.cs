/*
 * Animates a toggle's visuals when its value changes. A slider or checkmark slides between two X
 * positions with DOTween, the background and outline fade between white and a transparent colour,
 * optional sprites swap, and optional text labels take override or theme colours. Awake caches the
 * label colours, finds the moving rect through Init, applies the current value and subscribes
 * UpdateColorTheme to theme changes; OnDestroy unsubscribes. OnToggleValueChange is the entry
 * point and runs SetToggleState, then UpdateColorTheme. The first SetToggleState call only marks
 * the component initialised, so that call neither slides nor fades anything.
 */
using DG.Tweening;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ToggleAnimationComponent : MonoBehaviour
{
    /// <summary>
    /// Seconds for every slide and fade tween.
    /// </summary>
    private const float transitionTime = 0.5f;
    private const string CheckmarkPath = "Checkmark";
    /// <summary>
    /// Child path searched under the toggle when toggleObject is unassigned; if nothing is found
    /// there, Init uses the Checkmark child instead.
    /// </summary>
    private const string TogglePath = "Image-Background/Image-Slider";

    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private Transform toggleObject;

    /// <summary>
    /// Anchored X of the moving rect when the toggle is on; disabledPosition is used when it is
    /// off.
    /// </summary>
    [SerializeField]
    private float enabledPosition = 23f;

    [SerializeField]
    private float disabledPosition = 2f;

    /// <summary>
    /// Fade target for the background when off and for the outline when on; alpha 0 makes either
    /// invisible.
    /// </summary>
    [SerializeField]
    private Color transparentColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// The rect that slides, either toggleObject's or the Checkmark's; null means Init hasn't run
    /// yet.
    /// </summary>
    private RectTransform toggleImage;

    [SerializeField]
    private bool _disableTransparentColor;

    /// <summary>
    /// Image on the slider's parent, or on the toggle itself in the checkmark layout; it fades to
    /// white when the toggle is on.
    /// </summary>
    private Image backgroundImage;

    [SerializeField]
    private bool _changesImageOnToggle;

    [SerializeField]
    private Image _toggleImage;

    [SerializeField]
    private Sprite _toggleOffSprite;

    [SerializeField]
    private Sprite _toggleOnSprite;

    /// <summary>
    /// When set, UpdateColorTheme colours four labels: the side matching the toggle's value gets
    /// the serialized colours below, and the other side gets a theme colour from its
    /// ChangeColorComponent.
    /// </summary>
    [SerializeField]
    [Header("Text Labels")]
    private bool _overrideSelectedToggleTextColors;

    [SerializeField]
    private TMPro.TMP_Text _toggleOffText;

    [SerializeField]
    private Color _toggleOffTextColor;

    [SerializeField]
    private TMPro.TMP_Text _toggleOnText;

    [SerializeField]
    private Color _toggleOnTextColor;

    [SerializeField]
    private TMPro.TMP_Text _toggleOffSubText;

    [SerializeField]
    private Color _toggleOffSubTextColor;

    [SerializeField]
    private TMPro.TMP_Text _toggleOnSubText;

    [SerializeField]
    private Color _toggleOnSubTextColor;

    [SerializeField]
    private Image outlineImage;

    [SerializeField]
    private Sprite offSprite;

    [SerializeField]
    private Sprite onsprite;

    [SerializeField]
    private UnityEngine.UI.Image spriteSwapImage;

    /// <summary>
    /// False until the first SetToggleState, which skips the tweens and only sets this.
    /// </summary>
    private bool isInited;

    /// <summary>
    /// Guards CacheToggleTextColors so the ChangeColorComponent arrays are read only once.
    /// </summary>
    private bool _haveToggleTextColorsBeenCached;

    /// <summary>
    /// References to each label's ChangeColorComponent.Colors array; index 0 is used under
    /// WhiteColorTheme and index 1 under any other theme.
    /// </summary>
    private Color[] _toggleOffTextColors;

    private Color[] _toggleOnTextColors;

    private Color[] _toggleOffSubTextColors;

    private Color[] _toggleOnSubTextColors;

    public void Awake()
    {
        // The referenced objects are passed to HandleNullChecks only when their feature is
        // switched on.
        if (_changesImageOnToggle)
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _toggleImage, _toggleOffSprite, _toggleOnSprite });
        }
        if (_overrideSelectedToggleTextColors)
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _toggleOffText, _toggleOnText, _toggleOffSubText, _toggleOnSubText });
            CacheToggleTextColors();
        }
        if (toggle == null)
        {
            Debug.LogError("toggle was null on Awake!");
        }
        else
        {
            Init();
            // Applies the initial value; because isInited is still false, this sets sprites and
            // label colours but starts no tweens.
            OnToggleValueChange(toggle.isOn);
        }

        IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
        // Theme changes recolour only the labels, not the slider or the fades.
        colorController.OnChangeColorTheme += UpdateColorTheme;
    }

    private void Init()
    {
        if (toggleObject == null)
        {
            toggleObject = toggle.transform.Find(TogglePath);
        }
        if (toggleObject != null)
        {
            toggleImage = toggleObject.GetComponent<RectTransform>();
            backgroundImage = toggleImage.parent.GetComponent<Image>();
        }
        else
        {
            // Checkmark layout: the Checkmark child slides and the toggle's own Image fades.
            toggleImage = toggle.transform.Find(CheckmarkPath).GetComponent<RectTransform>();
            backgroundImage = toggle.GetComponent<Image>();
        }
        
        // Slides an assigned outline to X 0 over the transition time each time Init runs.
        outlineImage?.GetComponent<RectTransform>().DOAnchorPosX(0, transitionTime);
    }


    private void OnEnable()
    {
        // Awake's call already set isInited, so this call, which follows Awake on first
        // activation, tweens the slider to its current position.
        OnToggleValueChange(toggle.isOn);
        SetGraphicsToggleState(toggle.isOn);
    }

    private void OnDestroy()
    {
        IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
        colorController.OnChangeColorTheme -= UpdateColorTheme;
    }

    /// <summary>
    /// Refreshes the sprite-swap image once, after Awake and OnEnable.
    /// </summary>
    private void Start()
    {
        Reset();
    }

    public void OnToggleValueChange(bool value)
    {
        SetToggleState(value);
        UpdateColorTheme();
    }

    /// <summary>
    /// Does nothing unless the swap image and both sprites are set; otherwise it shows onsprite for
    /// true and offSprite for false, then refreshes the image.
    /// </summary>
    public void SetGraphicsToggleState(bool value)
    {
        if (spriteSwapImage == null || onsprite == null || offSprite == null)
        {
            return;
        }
        spriteSwapImage.sprite = value ? onsprite : offSprite;
        Reset();
    }

    /// <summary>
    /// Switches the swap image off and on to refresh it. Unity's editor also calls a method named
    /// Reset when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        if (spriteSwapImage == null)
        {
            return;
        }
        spriteSwapImage.enabled = false;
        spriteSwapImage.enabled = true;
    }

    /// <summary>
    /// Runs Init lazily if the rect is missing. DOKill stops any tween still running on the rect
    /// first, so quick taps don't stack slides.
    /// </summary>
    public virtual void SetToggleState(bool value)
    {
        if (toggleImage == null)
        {
            Init();
        }

        if (isInited)
        {
            toggleImage.DOKill();
            toggleImage.DOAnchorPosX(value ? enabledPosition : disabledPosition, transitionTime);
            if (!_disableTransparentColor)
            {
                // On: the background fades to white and the outline to transparentColor; off: the
                // reverse.
                backgroundImage?.DOColor(value ? Color.white : transparentColor, transitionTime);
                outlineImage?.DOColor(!value ? Color.white : transparentColor, transitionTime);
            }
        }
        else
        {
            isInited = true;
        }

        if (_toggleImage != null)
        {
            // The sprite swap runs on every call, the first one included, since it isn't behind
            // the isInited guard.
            _toggleImage.sprite = value ? _toggleOnSprite : _toggleOffSprite;   
        }
    }

    /// <summary>
    /// Snaps the rect to the on or off X and keeps its Y, with no tween and without touching
    /// isInited, colours or sprites.
    /// </summary>
    public void SetPositionWithoutAnimation(bool isEnabled)
    {
        if (toggleImage == null)
        {
            Init();
        }

        toggleImage.anchoredPosition = new Vector2(isEnabled ? enabledPosition : disabledPosition, toggleImage.anchoredPosition.y);
    }

    private void CacheToggleTextColors()
    {
        if (_haveToggleTextColorsBeenCached)
        {
            return;
        }

        _haveToggleTextColorsBeenCached = true;
        _toggleOffTextColors = _toggleOffText.GetComponent<ChangeColorComponent>().Colors;
        _toggleOnTextColors = _toggleOnText.GetComponent<ChangeColorComponent>().Colors;
        _toggleOffSubTextColors = _toggleOffSubText.GetComponent<ChangeColorComponent>().Colors;
        _toggleOnSubTextColors = _toggleOnSubText.GetComponent<ChangeColorComponent>().Colors;
    }

    private void UpdateColorTheme()
    {
        if (_overrideSelectedToggleTextColors)
        {
            // For example, with the toggle on under WhiteColorTheme, the on label gets the fixed
            // _toggleOnTextColor and the off label gets _toggleOffTextColors[0]; under any other
            // theme it gets index 1.
            bool useDarkColorsForUnselectedToggles = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(WhiteColorTheme);
            CacheToggleTextColors();

            if (toggle.isOn)
            {
                _toggleOnText.color = _toggleOnTextColor;
                _toggleOnSubText.color = _toggleOnSubTextColor;
                _toggleOffText.color = useDarkColorsForUnselectedToggles ? _toggleOffTextColors[0] : _toggleOffTextColors[1];
                _toggleOffSubText.color = useDarkColorsForUnselectedToggles ? _toggleOffSubTextColors[0] : _toggleOffSubTextColors[1];
            }
            else
            {
                _toggleOffText.color = _toggleOffTextColor;
                _toggleOffSubText.color = _toggleOffSubTextColor;
                _toggleOnText.color = useDarkColorsForUnselectedToggles ? _toggleOnTextColors[0] : _toggleOnTextColors[1];
                _toggleOnSubText.color = useDarkColorsForUnselectedToggles ? _toggleOnSubTextColors[0] : _toggleOnSubTextColors[1];
            }
        }
    }
}
