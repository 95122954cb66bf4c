/*
 * Drives the loading splash, which is a background CanvasGroup and a content CanvasGroup shown
 * together and hidden after a delay. Each scene load reported by SceneCoordinator hides the splash
 * _fadeOutDelay seconds later, except when the loaded scene is the loader scene itself. Once
 * InjectionCoordinator supplies an FSXProInitializer, three EventManager events are bridged into
 * observables. The show-main-menu and hide-loading events show the splash and then hide it after
 * the delay, while the hide-main-menu event only shows it. Every subscription is bound to this
 * GameObject with AddTo.
 */
using System;
using System.Threading.Tasks;
using DG.Tweening;
using Zenlanix.EventSystem;
using FSXPro;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Tools
{
    public class LoaderSceneController : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _background;

        [SerializeField]
        private CanvasGroup _loadingContentGroup;

        [SerializeField]
        private float _fadeOutDelay = 2;
        
        private SceneCoordinator _sceneCoordinator;
        private IDisposable _activeSceneDisposable;
        
        [Inject]
        private void Inject(SceneCoordinator sceneCoordinator, InjectionCoordinator injectionCoordinator)
        {
            _sceneCoordinator = sceneCoordinator;
            _sceneCoordinator.OnSceneLoadedObservable.Subscribe(OnSceneLoaded).AddTo(this);
            injectionCoordinator.Inject<FSXProInitializer>(Injection);
        }

        private void Injection(FSXProInitializer layoutActionHandler)
        {
            var showMainMenu = EventManager.Instance.GetEvent<OnShowMainMenuEvent>();
            var hideMainMenu = EventManager.Instance.GetEvent<OnHideMainMenuEvent>();
            var emptyHideLoading = EventManager.Instance.GetEvent<OnHideLoadingCanvasEvent>();
            
            // FromEvent adds the handler to simpleEvent on subscribe and removes it when AddTo
            // disposes the subscription along with this object, so no handler outlives the
            // controller.
            Observable
                .FromEvent<Action>(
                    handler => handler,
                    h => showMainMenu.simpleEvent += h,
                    h => showMainMenu.simpleEvent -= h)
                .Subscribe(_ => OnMainMenuSelected())
                .AddTo(this);
            
            Observable
                .FromEvent<Action>(
                    handler => handler,
                    h => hideMainMenu.simpleEvent += h,
                    h => hideMainMenu.simpleEvent -= h)
                .Subscribe(_ => OnMainMenuHide())
                .AddTo(this);
            
            Observable
                .FromEvent<Action>(
                    handler => handler,
                    h => emptyHideLoading.simpleEvent += h,
                    h => emptyHideLoading.simpleEvent -= h)
                .Subscribe(_ => OnMainMenuSelected())
                .AddTo(this);
        }
        
        /// <summary>
        /// In the editor, re-reads the CanvasGroup on this GameObject into _loadingContentGroup on
        /// every validation, overwriting any inspector assignment.
        /// </summary>
        private void OnValidate()
        {
            TryGetComponent<CanvasGroup>(out _loadingContentGroup);
        }
        
        private void ShowSplashScreen(bool value)
        {
            if (value)
            {
                _background.ShowAndActivate();
                _loadingContentGroup.ShowAndActivate();
            }
            else
            {
                _loadingContentGroup.FadeOutAndDisable(0.5f);
                _background.FadeOutAndDisable(0.5f);
            }
        }

        private async void OnMainMenuSelected()
        {
            ShowSplashScreen(true);
            await FadeSplashScreen(_fadeOutDelay);
        }

        private void OnMainMenuHide()
        {
            ShowSplashScreen(true);
        }
        
        private async void OnSceneLoaded(SceneLoadModel model)
        {
            if (model.SceneId == SceneId.LOADER_SCENE)
                return;

            await FadeSplashScreen(_fadeOutDelay);
        }

        /// <summary>
        /// With the default delay of 2, the hide starts 2 seconds after the call, and both groups
        /// then receive FadeOutAndDisable(0.5f).
        /// </summary>
        private async Task FadeSplashScreen(float delay)
        {
            await Task.Delay(TimeSpan.FromSeconds(delay));
            ShowSplashScreen(false);
        }
    }
}
