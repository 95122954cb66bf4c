/*
 * Drives the quit confirmation page. SetPage binds the ExitApplicationPage and the exit listener,
 * OnEnable re-adds listeners, and OnDisable removes them all. Exit reads the page's
 * IsClosedFromGame flag: when it is set and the active player has an online account, a
 * send-session dialog opens instead of quitting. In every other case the page quits, and cancel
 * only clears the flag.
 */
using System;
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Events;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static ServiceLocator;

[RequireComponent(typeof(EventRaiser))]
public class ExitAppPageComponent : PageComponent
{
    [SerializeField] private Button exitButton;
    [SerializeField] private Button cancelButton;

    private ExitApplicationPage exitPage;
    private IUiManager _uiManager;
    private DataSystem.DataSystemFacade _dataSystemFacade;

    [Inject]
    private void Constructor(IUiManager uiManager, DataSystem.DataSystemFacade dataSystemFacade)
    {
        _uiManager = uiManager;
        _dataSystemFacade = dataSystemFacade;
    }

    /// <summary>
    /// Any page other than an ExitApplicationPage throws.
    /// </summary>
    protected override void SetPage(IPage page)
    {
        if (page is ExitApplicationPage exitApplicationPage)
        {
            this.page = exitApplicationPage;
            exitPage = exitApplicationPage;

            exitButton.onClick.AddListener(QuitGame);
        }
        else
        {
            throw new Exception("ExitAppPageComponent needs a ExitApplicationPage to Set Page!");
        }
    }

    /// <summary>
    /// Before SetPage, page is null and nothing is added. RemoveListener before AddListener keeps
    /// QuitGame from being added twice after SetPage, and because OnDisable removes everything,
    /// each enable adds cancel exactly once.
    /// </summary>
    private void OnEnable()
    {
        if (page != null)
        {
            page = exitPage;
            exitPage = (ExitApplicationPage)page;
            cancelButton.onClick.AddListener(ClearState);
            exitButton.onClick.RemoveListener(QuitGame);
            exitButton.onClick.AddListener(QuitGame);
        }
    }

    private void OnDisable()
    {
        exitButton.onClick.RemoveAllListeners();
        cancelButton.onClick.RemoveAllListeners();
    }

    private void ClearState()
    {
        _uiManager.GetElement<ExitApplicationPage>().IsClosedFromGame = false;
    }

    /// <summary>
    /// The flag is cleared on both branches, so it does not carry into the next opening of the
    /// page.
    /// </summary>
    private void QuitGame()
    {
        if (_uiManager.GetElement<ExitApplicationPage>().IsClosedFromGame)
        {
            var player = _dataSystemFacade.GetActivePlayer();
            ClearState();

            if (player.IsOnlineAccount)
            {
                // The online case opens the send-session dialog with Data set to true and does not
                // quit here.
                var dialogPage = _uiManager.CreatePage<SendSessionToFSXLive>();
                dialogPage.SetActive(true, new BoolStateUiData
                {
                    Data = true
                });
            }
            else
            {
                exitPage.QuitGame();
            }
        }
        else
        {
            ClearState();
            exitPage.QuitGame();
        }
    }
}
