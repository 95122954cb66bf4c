/*
 * Keeps a Toggle in step with the realtime flag of a saved iso config chosen by an inspector GUID,
 * and writes the config to JSON whenever the user flips the toggle. With forceEnabled set, the
 * flag is forced on and saved, and the toggle is hidden. The toggle is made non-interactable while
 * reports are open and restored when they close.
 */
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Toggle))]
public class RealTimeToggleComponent : MonoBehaviour
{
    [SerializeField]
    bool forceEnabled = false;
    [SerializeField]
    private string isoConfigDataModelGuid;

    Toggle toggle;
    IsoConfigDataModel isoConfigDataModel;
    IsoConfig isoConfig;
    
    private LineRenderingSystem _lineRenderingSystem;
    
    [Inject]
    private void Constructor([Inject(Id = FSXInstaller.LineRenderingSystemType.Isometric)] LineRenderingSystem lineRenderingSystem)
    {
        _lineRenderingSystem = lineRenderingSystem;
    }
    
    private void Awake()
    {         
        toggle = GetComponent<Toggle>();
        // Runs before OnEnable adds the listener, so setting isOn during setup does not trigger a
        // save.
        InitializeToggle();
    }

    void OnEnable()
    {
        toggle.onValueChanged.AddListener(HandleOnToggleRealtime);
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += RespondToReportsClosed;
    }

    void OnDisable()
    {
        toggle.onValueChanged.RemoveListener(HandleOnToggleRealtime);
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= RespondToReportsClosed;
    }
    
    void InitializeToggle()
    {
        isoConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(isoConfigDataModelGuid) as IsoConfigDataModel;
        isoConfig = isoConfigDataModel.GetIsoConfig();

        if (!forceEnabled )
        {
            if (isoConfigDataModel)
                toggle.isOn = isoConfig.realtime;
            else
                toggle.isOn = false;
        }
        else
        {
            ForceEnabledRealitme();
        }
    }
    
    void HandleOnToggleRealtime(bool value)
    {
        // Changes the cached config object, then saves the whole model.
        isoConfig.realtime = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(isoConfigDataModel);
    }

    void RespondToReportsOpened()
    {
        toggle.interactable = false;
    }

    void RespondToReportsClosed()
    {
        toggle.interactable = true;
    }

    void ForceEnabledRealitme()
    {
        // Writes to disk only when the flag actually changes.
        if (!isoConfig.realtime){
            isoConfig.realtime = true;
            ServiceLocator.Instance.SaveLibrary.WriteJson(isoConfigDataModel);
        }
        toggle.isOn = isoConfig.realtime;
        // The toggle is hidden, so the user cannot turn realtime off.
        toggle.gameObject.SetActive(false);
    }
}
