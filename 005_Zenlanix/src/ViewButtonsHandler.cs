/*
 * Shows or hides the split-screen button by feature flag and opens the view options or the view
 * switch on the default layout page component. That component is looked up once through the UI
 * manager at injection.
 */
using System;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ViewButtonsHandler : MonoBehaviour
{
  [SerializeField]
  private Button _splitScreenButton;
  [SerializeField]
  private Button _optionsButton;

  private IUiManager _uiManager;
  private DefaultLayoutPageComponent _defaultLayoutPageComponent;

  [Inject]
  private void Constructor(IUiManager uiManager)
  {
    _uiManager = uiManager;
    _defaultLayoutPageComponent =
      _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>();
  }

  private void Awake()
  {
    this.CheckForSerializeFieldNulls();
    _splitScreenButton.gameObject.SetActive(FeatureFlagController.UseViewScreenSplit);

    // AddTo(this) ties the click subscription to this component, so it is disposed when the
    // component's GameObject is destroyed.
    _optionsButton.OnClickAsObservable().Subscribe(_ => OnClickShowSettings()).AddTo(this);
  }

  private void OnClickShowSettings()
  {
    _defaultLayoutPageComponent.ShowViewOptions();
  }

  /// <summary>
  /// Opens the view switch, not the view options opened by the options button.
  /// </summary>
  public void OpenViewOptionsButtonHandler()
  {
    _defaultLayoutPageComponent.ShowViewSwitch();
  }
}
