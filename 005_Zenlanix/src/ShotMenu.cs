/*
 * Shows a context menu at the mouse pointer for either one PerformanceShot or a ShotGroup,
 * offering delete and an edit action. Only one menu lives at a time: Initialize destroys the menu
 * held in the static currentMenu before this one registers itself. A left click outside the menu,
 * or picking an action, destroys it. Delete opens a confirmation panel whose proceed action
 * removes the shot or the whole group, chosen by whether CurrentlyEditedShot is null.
 */
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(MouseInputHandler))]
public class ShotMenu : MonoBehaviour
{
    [SerializeField]
    private Button editButton;

    [SerializeField]
    private Button deleteButton;

    private Canvas _canvas;

    private MouseInputHandler mouseInputHandler;

    /// <summary>
    /// Set by the shot overload and cleared by the group overload; null versus non-null decides
    /// what Delete removes and which message it shows.
    /// </summary>
    public static PerformanceShot CurrentlyEditedShot;

    private static ShotMenu currentMenu;

    private ShotGroup _shotGroup;

    private const string DeleteTheShotGroup = "PERMANENTLY DELETE THE SHOT GROUP?";

    private const string RemoveMessage = "THIS ACTION IS NON REVERSIBLE";

    private const string DeleteTitle = "DELETE";

    private const string CancelTitle = "CANCEL";

    private const string UiLayer = "UI";

    private IUiManager _uiManager;

    private DataSystemFacade _dataSystemFacade;

    [Inject]

    private void Constructor(IUiManager uiManager, DataSystemFacade dataSystemFacade)
    {
        _uiManager = uiManager;
        _dataSystemFacade = dataSystemFacade;
    }
    public void Initialize(PerformanceShot shot)
    {
        if (currentMenu != null) Destroy(currentMenu.gameObject);
        // Moves the canvas, if one is present, onto the UI sorting layer.
        if (TryGetComponent(out _canvas)) _canvas.sortingLayerName = UiLayer;
        CurrentlyEditedShot = shot;

        BaseInitialize();
    }

    public void Initialize(ShotGroup shotGroup)
    {
        if (currentMenu != null) Destroy(currentMenu.gameObject);
        if (TryGetComponent(out _canvas)) _canvas.sortingLayerName = UiLayer;
        _shotGroup = shotGroup;
        CurrentlyEditedShot = null;

        BaseInitialize();
    }
    private void BaseInitialize()
    {
        currentMenu = this;
        mouseInputHandler = GetComponent<MouseInputHandler>();
        // Registers this menu as current before placing it and hooking up the buttons.
        SetPositionNextToPointer();

        deleteButton.onClick.AddListener(DeleteClicked);
        editButton?.onClick.AddListener(EditClicked);
    }


    private void Update()
    {
        // Closes the menu on a left press anywhere outside it, as tracked by the required
        // MouseInputHandler.
        if (Input.GetMouseButtonDown(0) && !mouseInputHandler.MouseIsOver)
        {
            Destroy(this.gameObject);
        }
    }

    private void DeleteClicked()
    {
        UnityEngine.Events.UnityAction OnClickDelete = null;

        if (CurrentlyEditedShot == null)
        {
            OnClickDelete = () => { RemoveShotGroup(); };
        }
        else
        {
            // Captures the shot that is current now, so the shot deleted is the one shown in the
            // confirmation.
            PerformanceShot shotToDelete = CurrentlyEditedShot;
            OnClickDelete = () => { _dataSystemFacade.DeleteShot(shotToDelete, false); };
        }

        string body = "";

        if (CurrentlyEditedShot == null)
        {
            body = LanguageProcessor.GetString(DeleteTheShotGroup);
        }
        else
        {
            // The template is upper-cased before lookup, and the shot number is passed as its
            // single token.
            body = LanguageProcessor.GetStringWithTokens("Permanently delete shot #{0}?".ToUpper(), new System.Collections.Generic.List<string>() { CurrentlyEditedShot.ShotNumber.ToString() });
        }
        string header = LanguageProcessor.GetString(RemoveMessage);

        string proceedTitle = LanguageProcessor.GetString(DeleteTitle);

        string cancelTitle = LanguageProcessor.GetString(CancelTitle);


        // The confirm panel is created on the default layout page, with no action for cancel.
        _uiManager.GetElement<DefaultLayoutPage>().page.GetComponent<ConfirmPanelController>().CreateConfirmPanel(
            body,
            header,
            proceedTitle,
            cancelTitle,
            OnClickDelete, null);

        // The menu is destroyed right away; the delete itself runs later, only if the user
        // confirms.
        Destroy(this.gameObject);
    }

    private void EditClicked()
    {
        EventManager.Instance.Invoke<OnEditShotEvent>();
        Destroy(this.gameObject);
    }


    private void SetPositionNextToPointer()
    {
        // Pointer coordinates in screen pixels are used directly as the position, with z set to 0
        // and scale reset to one.
        Vector3 mousePos = Input.mousePosition;
        float scaling = 1;
        mousePos *= scaling;
        mousePos.z = 0; // NOTE: This is 2D after all...
        this.transform.localScale = Vector3.one;
        transform.position = mousePos;
    }

    private void RemoveShotGroup()
    {
        _dataSystemFacade.DeleteShotGroupFromTheShotTree(_shotGroup);
    }

}
