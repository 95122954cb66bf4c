/*
 * Loads, activates and unloads Unity scenes, and publishes each step as an observable. The
 * constructor queues the loader, main and UI scene models, and BootstrapInitialized then loads
 * them one after another. Each load starts only after the previous one has emitted. Scenes are
 * tracked by id in _loadedScenes, which LoadScene, UnloadScene and SetToActive all check. A load
 * completes when the async operation is done and, if the model asks for it, after the model
 * reports initialization; models that set SetActive are made the active scene by polling every
 * frame.
 */
using System;
using System.Collections.Generic;
using Zenlanix.CameraManagment;
using Zenlanix.Tools.Models;
using UniRx;
using UnityEngine.SceneManagement;
using Scripts.Bootstrap;

namespace Zenlanix.Tools
{
    public class SceneCoordinator : IBootstrapActionHandler, ISceneActionHandler
    {
        public IObservable<SceneLoadModel> OnSceneLoadedObservable => _onSceneLoadedSubject.AsObservable();
        public IObservable<string> OnSceneUnloadedObservable => _onSceneUnloadedSubject.AsObservable();
        public IObservable<SceneLoadModel> OnSceneActivatedObservable => _onSceneActivatedSubject.AsObservable();


        private SceneModelFactory _factory;
        
        private Subject<SceneLoadModel> _onSceneLoadedSubject = new Subject<SceneLoadModel>();
        private Subject<string> _onSceneUnloadedSubject = new Subject<string>();
        private Subject<SceneLoadModel> _onSceneActivatedSubject = new Subject<SceneLoadModel>();

        /// <summary>
        /// Registry of scenes started through this coordinator. An entry is added when a load is
        /// requested, not when it finishes, and is removed on unload.
        /// </summary>
        private readonly Dictionary<string, SceneLoadModel> _loadedScenes = new Dictionary<string, SceneLoadModel>();
        private Queue<SceneLoadModel> _appLoadingMap = new Queue<SceneLoadModel>();
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private CamerasController _camerasController;
        private InjectionCoordinator _injectionCoordinator;
        
        public SceneCoordinator(SceneModelFactory factory, InjectionCoordinator injectionCoordinator)
        {
            _factory = factory;
            _injectionCoordinator = injectionCoordinator;
            _injectionCoordinator.Inject<CamerasController>(Inject);
            var loaderSceneModel = _factory.CreateModel<LoaderSceneLoadModel>(SceneId.LOADER_SCENE);
            var mainMenuSceneModel = _factory.CreateModel<MainSceneModel>(SceneId.MAIN_SCENE);
            var uiSceneModel = _factory.CreateModel<UISceneModel>(SceneId.UI_SCENE);

            // Each factory observable yields one model, so Zip emits once with the models in list
            // order, and the queue ends up as loader, main, UI.
            Observable
            .Zip(new List<IObservable<SceneLoadModel>>
            {
                loaderSceneModel,
                mainMenuSceneModel,
                uiSceneModel
            })
            .Subscribe(zipped =>
            {
                foreach (var model in zipped)
                {
                    _appLoadingMap.Enqueue(model);
                }
            });
        }

        public void BootstrapInitialized()
        {
            LoadAppScenes();
        }
        
        public void UnloadScene(string sceneId)
        {
            if (!_loadedScenes.ContainsKey(sceneId))
                return;
            
            _loadedScenes.Remove(sceneId);
            SceneManager.UnloadSceneAsync(sceneId);
            // Subscribers are notified as soon as the unload is requested, not when SceneManager
            // has finished unloading.
            _onSceneUnloadedSubject.OnNext(sceneId);
        }
        
        public void LoadScene(SceneLoadModel model)
        {
            // Also asks SceneManager directly, so a scene loaded by other code is not loaded a
            // second time.
            if (_loadedScenes.ContainsKey(model.SceneId) || IsSceneLoaded(model.SceneId.ToString()))
                return;
            
            LoadSceneAsObservable(model)
                .Subscribe();
        }

        public IObservable<SceneLoadModel> LoadSceneAsObservable(SceneLoadModel model)
        {
            // Dictionary.Add throws on an existing id, so calling this directly for a scene that
            // is already tracked fails before any load starts; LoadScene checks for that case
            // first.
            _loadedScenes.Add(model.SceneId, model);
            
            return Observable.Create<SceneLoadModel>(observer =>
            {
                SceneManager.LoadSceneAsync(model.SceneId.ToString(), model.LoadAsAdditive ?LoadSceneMode.Additive : LoadSceneMode.Single)
                    .AsAsyncOperationObservable()
                    .Subscribe(x =>
                {
                    if (!x.isDone)
                        return;
                    
                    if (model.SetActive)
                        SetToActive(model);

                    if (model.WaitForInitialization)
                    {
                        // The handler is subscribed before Initialize is called, so a value
                        // emitted synchronously inside Initialize, as LoaderSceneLoadModel does,
                        // still arrives. Any emitted value, true or false, counts as initialized.
                        model.OnInitializedObservable
                            .Subscribe(initialized =>
                            {
                                _onSceneLoadedSubject.OnNext(model);
                                observer.OnNext(model);
                                observer.OnCompleted();
                            });
                        model.Initialize();
                    }
                    else
                    {
                        _onSceneLoadedSubject.OnNext(model);
                        observer.OnNext(model);
                        observer.OnCompleted();
                    }
                });
                return Disposable.Empty;
            });
        }
        
        private void Inject(CamerasController camerasController)
        {
            _camerasController = camerasController;
        }

        private void LoadAppScenes()
        {   
            if (_appLoadingMap.Count == 0)
                return;
            
            // Setting it to null first disposes the previous step's subscription before the next
            // load is requested.
            _disposable.Disposable = null;
            // Chains the loads: the loader scene's emission starts the main scene load, whose
            // emission starts the UI load, and with the queue empty the next call simply returns.
            _disposable.Disposable = LoadSceneAsObservable(_appLoadingMap.Dequeue())
                .Subscribe(x => LoadAppScenes());
        }

        /// <summary>
        /// Retries every frame because SetActiveScene can fail until the scene is ready. When the
        /// scene is active, it raises OnSceneActivatedObservable, re-renders the cameras and stops
        /// polling. Polling also stops once the scene no longer appears in SceneManager.
        /// </summary>
        protected void SetToActive(SceneLoadModel model)
        {
            if (!_loadedScenes.ContainsKey(model.SceneId))
                return;

            if (!IsSceneLoaded(model.SceneId))
                return;
            
            var pollDisposable = new SerialDisposable();

            Observable.Create<Unit>(observer =>
            {
                 var scene = SceneManager.GetSceneByName(model.SceneId.ToString());
                pollDisposable.Disposable = Observable.IntervalFrame(1).Subscribe(x =>
                {
                    if (!IsSceneLoaded(model.SceneId))
                    {
                        pollDisposable.Disposable = null;      
                        observer.OnCompleted();
                    }
                    
                    if (SceneManager.GetActiveScene() == scene || SceneManager.SetActiveScene(scene))
                    {
                        _onSceneActivatedSubject.OnNext(model);
                        // _camerasController is set only by the InjectionCoordinator callback, so
                        // it can still be null here, and rendering is then skipped.
                        _camerasController?.RenderCameras();
                        pollDisposable.Disposable = null;
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }
                });

                return Disposable.Empty;
            }).Subscribe();
        }
        
        /// <summary>
        /// Linear scan by name over the scenes SceneManager currently lists; it returns false when
        /// none of them match.
        /// </summary>
        private bool IsSceneLoaded(string sceneName)
        {
            var count = SceneManager.sceneCount;
            var isLoaded = false;
            
            for (var i = 0; i < count; ++i)
            {
                var item = SceneManager.GetSceneAt(i);
                if (item.name != sceneName)
                    continue;
                
                isLoaded = true;
                break;
            }

            return isLoaded;
        }
    }
}
