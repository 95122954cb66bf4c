/*
 * Selects the saved language in the settings list. On the first Start it finds the direct child
 * whose LanguageSetter matches the model's selected language, makes that child's Button the
 * default and clicks it through Reset. SetLanguage updates the model, then asks the main menu
 * controller to refresh its text.
 */
using System.Collections.Generic;
using Zenlanix.Components.Popups;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;

public class LanguageController : ResettableSetting
{
    [SerializeField]
    private List<TMP_Text> buttonTexts;
    [SerializeField]
    private Button defaultButton;

    private LanguageDataModel model;
    private bool isInited;

    private IMainMenuController _mainMenuController;

    #region Injection

    [Inject]
    private void Inject(InjectionCoordinator injectionCoordinator)
    {
        // The menu controller arrives later through this callback; SetLanguage throws while
        // _mainMenuController is still null.
        injectionCoordinator.Inject<IMainMenuController>(Injection);
    }
    
    private void Injection(IMainMenuController mainMenuController)
    {
        _mainMenuController = mainMenuController;
    }

    #endregion

    private void Awake()
    {
    }

    private void Start()
    {
        Initalize();
    }

    public void Initalize()
    {
        if (isInited)
            return;
        model = ServiceLocator.Instance.LangugageDataModel;

        foreach (Transform child in transform)
        {
            // Every direct child must have a LanguageSetter, and the first match with a Button
            // wins. With no match, the inspector's defaultButton stays the default.
            LanguageSetter setter = child.GetComponent<LanguageSetter>();
            if (setter.LanguageSet == model.SelectedLanguage)
            {
                Button button = setter.gameObject.GetComponent<Button>();
                if (button != null)
                {
                    SetNewDefaultButton(button);
                    break;
                }
            }
        }

        Reset();
        isInited = true;
    }

    public void SetLanguage(string language)
    {
        model.SetLanguage(language);
        _mainMenuController.UpdateMenuText();
    }

    public void SetNewDefaultButton(Button button)
    {
        defaultButton = button;
    }

    public override void Reset()
    {
        // Invoking onClick runs the button's listeners as a real click would.
        defaultButton.onClick.Invoke();
    }
    
}
