/*
 * Lets the user pick a file in a native open-file dialog, reads its bytes and publishes them on
 * the OnBrandImageImport event as the square or the banner brand image, chosen by isSquare. An
 * import runs OnImport, then DoImport, then the delayed ImportTask, which queues JobEnded on the
 * main-thread dispatcher to show the result and re-enable the import button. The same event drives
 * HandleBrandingImage, which shows the delete button only while the matching image holds bytes.
 * The ofn and fileName fields carry the pick across these steps.
 */
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using LogType = Zenlanix.Tools.Logger.LogPrefixEnum;
using Logger = Zenlanix.Tools.Logger;

/// <summary>
/// handles the importing and sharing of the personal brand on the Eject screens
/// </summary>
public class BrandImageImporter : MonoBehaviour
{
    [SerializeField] TMP_Text textMessage;
    [SerializeField] Button buttonImport;
    [SerializeField] Button buttonDelete;
    /// <summary>
    /// Selects which event slot this instance writes and watches: true for the square image, false
    /// for the banner.
    /// </summary>
    [SerializeField] bool isSquare = false;

    /// <summary>
    /// Joined with the full path and passed to GetString, which returns that text unchanged when no
    /// entry matches.
    /// </summary>
    const string langKeyImportedSingle = "IMPORTED: ";
    const string langImportingFromFile = "ImportingFromFile";
    const string langImportImage = "ImportImage";
    const string nameImageFile = "UserBrandImage";

    private Task task;
    string fileName;

    bool isJobSuccessful = false;
    string jobMessage;
    const string MessageTitle = "Permission for photos is required";
    const string MessageBody = "Permission for photos is required to use personal branding functionality.";

    /// <summary>
    /// Dialog settings and chosen path of the current pick; kept so JobEnded can log the path, then
    /// cleared.
    /// </summary>
    private OpenFileName ofn;
    private IUiManager _uiManager;

    [Inject]
    void Constructor(IUiManager uiManager)
    {
        _uiManager = uiManager;
    }

    void Awake()
    {
        buttonImport.onClick.AddListener(OnImport);
        buttonDelete.onClick.AddListener(DeleteBrandImage);

        EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent += HandleBrandingImage; // update the view
        // Reads the values the event last held, so the delete button matches an image imported
        // before this object woke.
        this.HandleBrandingImage(EventManager.Instance.GetEvent<OnBrandImageImport>().imageBrandSquare, EventManager.Instance.GetEvent<OnBrandImageImport>().imageBrandBanner); // Get Last values
    }
    
    void OnDestroy()
    {
        buttonImport.onClick.RemoveListener(OnImport);
        buttonDelete.onClick.RemoveAllListeners();

        EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent -= HandleBrandingImage;
    }

    // clears out the warning message
    void OnEnable()
    {
        
        textMessage.gameObject.SetActive(false);
    }

    public void OnImport()
    {
        Logger.Log("Import");

        // Stays disabled until the dialog is cancelled or JobEnded runs, so a second import cannot
        // start while one is pending.
        buttonImport.interactable = false;

        ofn = new OpenFileName();
        ofn.structSize = Marshal.SizeOf(ofn);

        // A name and pattern pair, each null-terminated and closed by an extra null; the *.*
        // pattern allows any file.
        ofn.filter = "UserBrandImage" + "\0" + "*.*" + "\0\0";
        // A null-filled 256-char buffer that receives the chosen path; maxFile tells the dialog
        // its capacity.
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = UnityEngine.Application.dataPath;

        ofn.defExt = "png";

        //NOTE OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;
        ofn.title = LanguageProcessor.GetString(langImportImage);
        // False when the user cancels, in which case only the import button is re-enabled.
        if (DllTest.GetOpenFileName(ofn))
        {
            Logger.Log(1, "Selected file with full path: {0}" + ofn.file);

            DoImport(ofn.file);
        }
        else
        {
            buttonImport.interactable = true;
        } 
    }

    /// <summary>
    /// Clears both slots at once, with both flags set.
    /// </summary>
    public void OnDelete()
    {
        EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(null, null, true, true);
        textMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs from the dispatcher queue, colours the status text by outcome, shows jobMessage and
    /// resets the dialog state.
    /// </summary>
    public void JobEnded()
    {
        if (isJobSuccessful)
        {
            textMessage.color = new Color(0, 200, 0);
            Logger.Log("SUCCESS TO IMPORT: " + ofn.file);
        }
        else
        {
            textMessage.color = Color.red;
            Logger.Log("FAILED TO IMPORT: " + ofn.file);
        }

        textMessage.text = jobMessage;
        buttonImport.interactable = true;
        ofn = null;
    }

    // Starts the import process async with a 10ms delay to allow new windows to close/open
    private void DoImport(string file)
    {
        textMessage.text = LanguageProcessor.GetString(langImportingFromFile) + " " + Path.GetFileName(file);
        textMessage.gameObject.SetActive(true);

        fileName = file;
        Invoke(nameof(ImportTask), 0.01f);
    }

    private void ImportTask()
    {
        try
        {
            byte[] file;
            file = File.ReadAllBytes(fileName);
            Logger.Log($"{fileName} => BYTE ARRAY SIZE of {file.Length}");

            // Flags pair with slots: a square import fills the first slot and sets the first flag,
            // a banner import the second.
            if (isSquare)
            {
                EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(file, null, true, false);
            }
            else
            {
                EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(null, file, false, true);
            }
            string msg = langKeyImportedSingle;
            jobMessage = LanguageProcessor.GetString(msg + fileName);
            isJobSuccessful = true;
        }
        catch (Exception e)
        {
            // Any read failure, such as a missing file, ends here and its message is shown in red
            // by JobEnded.
            isJobSuccessful = false;
            jobMessage = e.Message;
        }
        UnityMainThreadDispatcher.Instance().Enqueue(() => { this.JobEnded(); });
    }

    private void HandleBrandingImage(object squareImage, object bannerImage)
    {
        // Example: a square instance given null or an empty array hides the delete button; any
        // non-empty array shows it.
        if (isSquare)
        {
            if (squareImage != null && squareImage is byte[] arr && arr.Length > 0)
            {
                buttonDelete.interactable = true;
                buttonDelete.gameObject.SetActive(true);
            }
            else
            {
                buttonDelete.interactable = false;
                buttonDelete.gameObject.SetActive(false);
            }
        }
        else
        {
            if (bannerImage != null && bannerImage is byte[] arr && arr.Length > 0)
            {
                buttonDelete.interactable = true;
                buttonDelete.gameObject.SetActive(true);
            }
            else
            {
                buttonDelete.interactable = false;
                buttonDelete.gameObject.SetActive(false);
            }
        }
    }

    public void SetBrandingImageDimension(bool isSquare)
    {
        EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeBool(isSquare);
    }
    /// <summary>
    /// Sends nulls with only this instance's flag set, leaving the other slot's flag false.
    /// </summary>
    private void DeleteBrandImage()
    {
        if (isSquare)
        {
            EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(null, null, true, false);
        }
        else
        {
            EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(null, null, false, true);
        }
    }
}
