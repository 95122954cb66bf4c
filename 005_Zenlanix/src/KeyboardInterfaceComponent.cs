/*
 * Sizes and places a VirtualTouchKeyboard at the bottom centre of the screen and shows or hides it
 * when the open and close keyboard events are raised. Awake reuses or creates the keyboard, sizes
 * it, and binds to the virtual-keyboard toggle of the settings page, whose value gates Show and
 * Hide. Start subscribes to the events and OnDestroy unsubscribes.
 */
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

/// <summary>
/// Attached to a GameObject in order to manage the Software Keyboard.
/// It will respond to events raised by Input Text which take focus.
/// </summary>
public class KeyboardInterfaceComponent : MonoBehaviour
{
    [SerializeField]
    Toggle settingsToggle;
    public bool UseVirtualKeyboard = true;

    bool isShown = false;

    /// <summary>
    /// Which screen axis keyboardDimensionRatio is measured against; the other side comes from
    /// keyboardAspectRatio.
    /// </summary>
    enum KeyboardDimension
    {
        Width,
        Height
    }

    VirtualTouchKeyboard vtk;

    [Header("Keyboard Dimensions and Aspect Ratio")]
    [SerializeField]
    KeyboardDimension keyboardDimension;
    [SerializeField]
    float keyboardDimensionRatio;
    [SerializeField]
    float keyboardAspectRatio;

    IUiManager _uiManager;

    [Inject]
    void Constructor(IUiManager uiManager)
    {
        _uiManager = uiManager;
    }

    void Awake()
    {
        vtk = VirtualTouchKeyboard.Instance;
        if (vtk == null)
        {
            this.vtk = new VirtualTouchKeyboard();
            this.vtk.InitializeKeyboard();
        }


        Resize();

        settingsToggle = _uiManager.GetElement<MainSettingsPage>().GetVirtualKeyboardToggle();

        // Without the settings toggle, the whole GameObject is destroyed and no toggle listener is
        // added.
        if(settingsToggle == null)
        {
            Destroy(this.gameObject);
            return;
        }

        settingsToggle.onValueChanged.AddListener((a) => { ReactToSettingsToggle(); });
        UseVirtualKeyboard = settingsToggle.isOn;
    }

    // Use this for initialization
    void Start()
    {
        EventManager.Instance.GetEvent<OnOpenVirtualKeyboardEvent>().simpleEvent += Show;
        EventManager.Instance.GetEvent<OnCloseVirtualKeyboardEvent>().simpleEvent += Hide;
    }

    void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnOpenVirtualKeyboardEvent>().simpleEvent -= Show;
        EventManager.Instance.GetEvent<OnCloseVirtualKeyboardEvent>().simpleEvent -= Hide;
    }

    public void Show()
    {
        if (UseVirtualKeyboard)
        {
            this.vtk.ShowKeyboard();
            isShown = true;
            Logger.Log(string.Format("Showing Keyboard: +{0}", Time.time));
        }
    }

    public void Hide()
    {
          if (UseVirtualKeyboard) { 
            this.vtk.HideKeyboard();
            isShown = false;
            Logger.Log(string.Format("Hiding Keyboard: -{0}", Time.time));
         }
    }

    /// <summary>
    /// Example: 1920x1080 at 144 dpi (scale 1.5), Width mode, ratio 0.5, aspect 0.4 gives scaled
    /// size 1280x720, keyboard 640x256, position x = 960 - 320*1.5 = 480, y = 1080 - 256*1.5 = 696.
    /// The position is in screen pixels while the rect size stays in scaled units.
    /// </summary>
    public void Resize()
    {
        Vector2 dimensions = GetScaledScreenDimensions();
        float width = dimensions.x;
        float height = dimensions.y;

        Vector2 sizeInfo = Vector2.zero;
        float keyboardWidth = 0f;
        float keyboardHeight = 0f;

        switch (this.keyboardDimension)
        {
            case KeyboardDimension.Width:
                keyboardWidth = this.keyboardDimensionRatio * width;
                keyboardHeight = keyboardWidth * this.keyboardAspectRatio;
                sizeInfo = new Vector2(keyboardWidth, keyboardHeight);
                break;

            case KeyboardDimension.Height:
                keyboardHeight = this.keyboardDimensionRatio * height;
                keyboardWidth = keyboardHeight * this.keyboardAspectRatio;
                sizeInfo = new Vector2(keyboardWidth, keyboardHeight);
                break;
        }

        float scale = GetScreenScale();

        Vector2 rectPosition = new Vector2((Screen.width / 2.0f) - (sizeInfo.x / 2.0f) * scale, Screen.height - sizeInfo.y * scale);
        Rect newInfo = new Rect(rectPosition, sizeInfo);

        vtk.RepositionOnScreenKeyboard(newInfo);
    }

    private void ReactToSettingsToggle()
    {
        // Hide runs before the flag changes because it only acts while UseVirtualKeyboard is true;
        // switching off therefore still closes an open keyboard, and switching on makes it do
        // nothing.
        Hide();
        UseVirtualKeyboard = settingsToggle.isOn;
    }
    static Vector2 GetScaledScreenDimensions()
    {
        float scale = GetScreenScale();
        float width = Screen.width / scale;
        float height = Screen.height / scale;
        return new Vector2(width, height);
    }

    static float GetScreenScale()
    {
        // Ratio of the screen's dpi to 96, the density treated as scale 1.
        return Screen.dpi / 96f;
    }
}
