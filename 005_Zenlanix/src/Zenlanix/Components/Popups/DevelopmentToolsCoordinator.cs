/*
 * Loads the development toolbar popup each time the UI scene loads, but only when the
 * DevelopmentToolsPanel feature flag is on, and exposes a normalized-shot simulation that
 * delegates to that toolbar.
 */
using System;
using Zenlanix.Base;
using Zenlanix.Global;
using Zenlanix.Repositories;
using Zenlanix.SDK;
using Zenlanix.Tools;
using UniRx;

namespace Zenlanix.Components.Popups
{
  public class DevelopmentToolsCoordinator : CoordinatorBase
  {
    #region Internal Variables

    private readonly SceneCoordinator _sceneCoordinator;
    private readonly PrefabLoader _prefabLoader;

    private DevelopmentToolbarPopupCoordinator _developmentToolbarPopupCoordinator;

    #endregion

    #region Lifecycle

    public DevelopmentToolsCoordinator(SceneCoordinator sceneCoordinator, PrefabLoader prefabLoader)
    {
      // With the flag off, the constructor returns early, leaving both fields null and no scene
      // subscription, so the toolbar is never loaded.
      if(!FeatureFlagController.DevelopmentToolsPanel)
      {
        return;
      }
      _prefabLoader = prefabLoader;
      _sceneCoordinator = sceneCoordinator;
      _sceneCoordinator.OnSceneLoadedObservable.Subscribe(OnSceneLoaded).AddTo(_disposables);
    }

    /// <summary>
    /// Work starts only on subscription and needs the toolbar to be loaded already. Subscribers
    /// receive completion but no values, and returning Disposable.Empty means unsubscribing does
    /// not stop the inner simulation.
    /// </summary>
    public IObservable<Unit> SimulateNormalizedShot(PerformanceShot shot, float ballSpeed, float backSpin, float launchAngle)
    {
      return Observable.Create<Unit>(observer =>
       {
          _developmentToolbarPopupCoordinator.SimulateNormalizationShot(shot, ballSpeed, backSpin, launchAngle).Subscribe(_ => { }, () =>
          {
             this.LogInc("Normalized shot sim complete".Bold().Size(16).Yellow(), LogColors.LAWN_GREEN);
             observer.OnCompleted();
          });
          return Disposable.Empty;
       });
    }

    #endregion

    #region Events

    private void OnSceneLoaded(SceneLoadModel model)
    {
      if(model.SceneId != SceneId.UI_SCENE)
      {
        return;
      }

      _prefabLoader.LoadPopupAsObservable<DevelopmentToolbarPopupCoordinator>(new DevelopmentToolbarPopupModel()).Subscribe(coordinator =>
      {
        _developmentToolbarPopupCoordinator = coordinator;
      });
    }

    #endregion
  }
}
