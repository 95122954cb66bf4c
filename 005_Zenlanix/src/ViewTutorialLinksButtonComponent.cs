/*
 * Opens the tutorial popup for one feature when its button is pressed, showing either the full
 * text or the feature name along with a video link. The object hides itself when the help-system
 * setting is off, or during report generation if it is set to follow report events. Event-bus
 * toggles for help and reports then show or hide the button while it exists.
 */
using System;
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ViewTutorialLinksButtonComponent : MonoBehaviour
{
  [SerializeField] private Button buttonOpen;
  [SerializeField] private string nameOfFeature;
  [SerializeField] private string fullText;
  [SerializeField] private string videoLink;
  [SerializeField] private string alternativeVideoLink;
  [SerializeField] private bool subscribeToReportEvents = false;
  [SerializeField] private bool replaceAllByFullText = false;

  private IUiManager _uiManager;

  [Inject]
  private void Constructor(IUiManager uiManager)
  {
    _uiManager = uiManager;
  }

  private void Awake()
  {
    if (buttonOpen == null)
    {
      throw new NullReferenceException("buttonOpen is null on Awake!");
    }
    
    // An empty alternative link falls back to the main link, so the popup always receives one of
    // the two.
    if (string.IsNullOrEmpty(alternativeVideoLink))
    {
      alternativeVideoLink = videoLink;
    }

    if (subscribeToReportEvents)
    {
      EventManager.Instance.GetEvent<OnReportGenerationEvent>().boolEvent += HandleEvent;
    }
    buttonOpen.onClick.AddListener(() =>
    {
      // The popup page is created through the UI manager on first use and reused afterwards.
      var tutorialPopupPage = _uiManager.GetElement<TutorialPopupPage>();
      if (tutorialPopupPage == null)
      {
        tutorialPopupPage = _uiManager.CreatePage<TutorialPopupPage>();
      }
      tutorialPopupPage.SetActive(true);
      EventManager.Instance.GetEvent<OnShowTutorialLinkEvent>().OpenTutorialWindow(replaceAllByFullText ? fullText : nameOfFeature, alternativeVideoLink, replaceAllByFullText);
    });

    EventManager.Instance.GetEvent<OnToggleHelpSystem>().boolEvent += HandleToggleHelpSystem;
  }

  /// <summary>
  /// Runs on each enable: during report generation a report-following button switches itself off;
  /// otherwise the saved helpSystem setting decides whether it stays visible.
  /// </summary>
  private void OnEnable()
  {
    if (subscribeToReportEvents)
    {
      if (LineRenderingSystem.GeneratingReport)
      {
        gameObject.SetActive(false);
        return;
      }
    }

    var settings = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
    gameObject.SetActive(settings.helpSystem);
  }

  private void OnDestroy()
  {
    if (subscribeToReportEvents)
    {
      EventManager.Instance.GetEvent<OnReportGenerationEvent>().boolEvent -= HandleEvent;
    }
    EventManager.Instance.GetEvent<OnToggleHelpSystem>().boolEvent -= HandleToggleHelpSystem;
  }

  /// <summary>
  /// Report-generation events show or hide the button's own object, while OnEnable acts on the
  /// whole component's object.
  /// </summary>
  private void HandleEvent(bool state)
  {
    buttonOpen.gameObject?.SetActive(state);
  }

  private void HandleToggleHelpSystem(bool on)
  {
    buttonOpen.gameObject?.SetActive(on);
  }
}
