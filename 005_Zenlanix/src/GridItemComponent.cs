/*
 * Renders one device tile in a grid. Load picks the device picture and display label from the
 * model, chooses which icon slot shows the connection type, and then writes the label and serial
 * to the text fields. The label is stored in the GameObject's name and read back from there. Theme
 * colors come from the service locator's color controller: SetColor stays subscribed from Awake to
 * OnDestroy, and HandleThemeChange stays subscribed from OnEnable to OnDisable and swaps which of
 * two buttons shows for the white or dark theme.
 */
using System;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using PRIBEVIO;
using ConnectionType = PRIBEVIO.ConnectionType;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GridItemComponent : MonoBehaviour
{
    public Image DeviceImage;
    public Image DeviceType;
    public Image ConnectionType2;
    public TMP_Text DeviceName;
    public TMP_Text SerialNumber;
    public UnityEngine.Events.UnityEvent OnClick;
    public GameObject StudioButton;
    public GameObject HighContrastButton;

    [SerializeField] 
    private Sprite BTLEImage;
    [SerializeField] 
    private Sprite WifiImage;
    [SerializeField] 
    private Sprite EthernetImage;
    [SerializeField] 
    private Sprite USBImage;
    [SerializeField] 
    private Sprite GC2Image;
    [SerializeField] 
    private Sprite GCQuadImage;
    [SerializeField] 
    private Sprite QuadMaxImage;

    [SerializeField] 
    private Sprite GCHawkImage;
    [SerializeField]
    private Sprite GC3Image;
    [SerializeField] 
    private Sprite GC3SImage;
    [SerializeField] 
    private Sprite LPiImage;
    [SerializeField]
    private Sprite FalconImage;
    [SerializeField]
    private Sprite LaunchProImage;

    private const string GCQuadName = "GCQuad";
    private const string QuadMaxName = "QuadMAX";
    private const string GCHawkName = "GCHawk";
    private const string FalconName = "Falcon";
    private const string GC3SName = "GC3S";
    private const string LPiName = "LPi";
    private const string LaunchproLabel = "launchpro";
    private const string LaunchproName = "Launch Pro";
    private const string UnsupportedDeviceName = "Unsupported Device";
    private const string HMTName = " + HMT";

    /// <summary>
    /// Cached in Awake from the Image on this object; SetColor always paints it white.
    /// </summary>
    private Image backgroundImage;

    internal void Load(DeviceItem item)
    {
        switch (item.DeviceType)
        {
            case Zenlanix.SDK.SDKDataModel.DeviceType.GC2:
                DeviceImage.sprite = GC2Image;
                this.name = Zenlanix.SDK.SDKDataModel.DeviceType.GC2.ToString();
                // Only this branch appends HMTName when HmtConnected is set, so the label becomes
                // the enum name followed by " + HMT"; the other models ignore that flag.
                if (item.HmtConnected)
                {
                    this.name += HMTName;
                }
                break;
            case Zenlanix.SDK.SDKDataModel.DeviceType.GCQuad:
                DeviceImage.sprite = GCQuadImage;
                this.name = GCQuadName;
                break;
            case Zenlanix.SDK.SDKDataModel.DeviceType.QuadMax:
                DeviceImage.sprite = QuadMaxImage;
                this.name = QuadMaxName;
                break;
            case Zenlanix.SDK.SDKDataModel.DeviceType.GCHawk:
                DeviceImage.sprite = GCHawkImage;
                this.name = GCHawkName;
                break;
            case Zenlanix.SDK.SDKDataModel.DeviceType.GC3:
            case Zenlanix.SDK.SDKDataModel.DeviceType.LaunchPro:
                // GC3 and LaunchPro share a branch; the model variant, compared without case
                // against "launchpro", picks the label and picture. This cast needs DeviceInfo and
                // its DeviceObject to be an PRIBEVIO.Device.
                if (((PRIBEVIO.Device)item.DeviceInfo.DeviceObject).Info.ModelVariant.ToLower() == LaunchproLabel)
                {
                    this.name = LaunchproName;
                    DeviceImage.sprite = LaunchProImage;
                }
                else
                {
                    this.name = Zenlanix.SDK.SDKDataModel.DeviceType.GC3.ToString();
                    DeviceImage.sprite = GC3Image;
                }
                break;
            case Zenlanix.SDK.SDKDataModel.DeviceType.GC3S:
                DeviceImage.sprite = GC3SImage;
                this.name = GC3SName;
                break;
            case Zenlanix.SDK.SDKDataModel.DeviceType.LPi:
                DeviceImage.sprite = LPiImage;
                this.name = LPiName;
                break;
            case Zenlanix.SDK.SDKDataModel.DeviceType.Falcon:
                DeviceImage.sprite = FalconImage;
                this.name = FalconName;
                break;
            // An unlisted model still gets a picture, the GC3Image fallback, and the
            // UnsupportedDeviceName label; the error log reads this.name after that assignment, so
            // it reports that label.
            default:
                this.name = UnsupportedDeviceName;
                DeviceImage.sprite = GC3Image;
                Zenlanix.Tools.Logger.LogError("Unsupported device: " + this.name);
                break;
        }

        // There are two icon slots: DeviceType takes the USB and Bluetooth icons and
        // ConnectionType2 takes the Ethernet and Wifi ones. Each case sets the sprite on one slot
        // and deactivates the other. Undefined or unknown types change neither slot, and unlisted
        // types throw.
        switch (item.ConnectionType)
        {
            case ConnectionType.USB:
                if (DeviceType.gameObject.activeSelf)
                    DeviceType.gameObject.SetActive(true);
                if (ConnectionType2.gameObject.activeSelf)
                    ConnectionType2.gameObject.SetActive(false);
                DeviceType.sprite = USBImage;
                break;
            case ConnectionType.Ethernet:
                if (DeviceType.gameObject.activeSelf)
                    DeviceType.gameObject.SetActive(false);
                // SetActive is called only when the slot's active state would change.
                if (!ConnectionType2.gameObject.activeSelf)
                    ConnectionType2.gameObject.SetActive(true);
                ConnectionType2.sprite = EthernetImage;
                break;
            case ConnectionType.Wifi:
            case ConnectionType.Hotspot:
                if (DeviceType.gameObject.activeSelf)
                    DeviceType.gameObject.SetActive(false);
                if (!ConnectionType2.gameObject.activeSelf)
                    ConnectionType2.gameObject.SetActive(true);
                ConnectionType2.sprite = WifiImage;
                break;
            case ConnectionType.BLE:
                if (DeviceType.gameObject.activeSelf)
                    DeviceType.gameObject.SetActive(true);
                if (ConnectionType2.gameObject.activeSelf)
                    ConnectionType2.gameObject.SetActive(false);
                DeviceType.sprite = BTLEImage;
                break;
            case ConnectionType.ConnectionUndefined:
            case ConnectionType.Unknown:
                break;
            default:
                throw new Exception(string.Format("Unsupported connection type: {0}", item.ConnectionType));
        }

        // The label text is read from the GameObject name set in the model switch, so any name
        // assigned there shows both in the hierarchy and on the tile.
        DeviceName.text = this.name;
        SerialNumber.text = item.Serial;
    }

    public void Click()
    {
        OnClick?.Invoke();
    }

    /// <summary>
    /// SetColor is subscribed here and removed only in OnDestroy, so a disabled tile still recolors
    /// on a theme change; it also runs once right away for the current theme.
    /// </summary>
    private void Awake()
    {
        backgroundImage = GetComponent<Image>();
        ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetColor;
        SetColor();
    }
    /// <summary>
    /// Sets the button pair once for the current theme; later theme changes reach HandleThemeChange
    /// through the OnEnable subscription.
    /// </summary>
    private void Start()
    {
        HandleThemeChange();
    }
    private void SetColor()
    {
        backgroundImage.color = Color.white;
        DeviceName.color = ServiceLocator.Instance.ColorChangeController.GetColor<SearchDialogPage>(ContentTypes.headerText);
        SerialNumber.color = ServiceLocator.Instance.ColorChangeController.GetColor<SearchDialogPage>(ContentTypes.headerText);
    }
    /// <summary>
    /// Compares the exact runtime type, so any other theme, including a subclass of either one,
    /// leaves both buttons as they are.
    /// </summary>
    private void HandleThemeChange()
    {
        Type theme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType();
        
        if (theme == typeof(WhiteColorTheme))
        {
            StudioButton.SetActive(false);
            HighContrastButton.SetActive(true);
        }
        else if (theme == typeof(DarkColorTheme))
        {
            StudioButton.SetActive(true);
            HighContrastButton.SetActive(false);
        }
    }

    /// <summary>
    /// Paired with OnDisable, so HandleThemeChange is attached once while the tile is enabled; the
    /// colors are also reapplied on each enable.
    /// </summary>
    private void OnEnable()
    {
        ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += HandleThemeChange;
        SetColor();
    }
    private void OnDisable()
    {
        ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= HandleThemeChange;
    }
    private void OnDestroy()
    {
        ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetColor;
    }
}
