/*
 * Loads pop-up prefabs through the factory, tracks the open ones by prefab name, and keeps a stack
 * of those that joined it, so the latest one can be found and unloaded. A load hands back the
 * existing coordinator if the pop-up is already open. Otherwise it can unload the current pop-up
 * first, then waits for the target canvas, builds the prefab, runs Setup, records the result and
 * sets the background overlay. Unloading closes the coordinator and removes it from both
 * collections. The overlay then follows whichever pop-up is now on top, or is hidden when none is
 * left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.Tools;
using UniRx;
using UnityEngine;
using CanvasManagement = Zenlanix.Tools.CanvasManagement;
using Logger = Zenlanix.Tools.Logger;

public class PrefabLoader
{
    private PrefabLoaderBackgroundController _backgroundController;

    /// <summary>
    /// Keyed by PrefabModelBase.Prefab, so only one pop-up per prefab name is tracked at a time.
    /// </summary>
    private readonly Dictionary<string, PrefabCoordinatorBase> _popupList = new Dictionary<string, PrefabCoordinatorBase>();
    private readonly CanvasManagement.CanvasCoordinator _canvasCoordinator;
    /// <summary>
    /// Each new key is one above the current highest key, so the highest key is the most recent
    /// stacked pop-up.
    /// </summary>
    private readonly SortedList<int, string> _popupStackList = new SortedList<int, string>();
    private readonly PrefabLoaderFactory _prefabLoaderFactory;

    private CompositeDisposable _disposables = new CompositeDisposable();
    private Canvas _popupCanvas;

    public PrefabCoordinatorBase CurrentPrefab
    {
        get
        {
            if (_popupStackList.Values.Count == 0)
            {
                return null;
            }

            // SortedList values come in key order, so the last value is the name with the highest
            // key, the most recently stacked pop-up; a name with no open coordinator gives null.
            var lastPopup = _popupStackList.Values.LastOrDefault();
            return _popupList.TryGetValue(lastPopup, out var prefabCoordinator) ? prefabCoordinator : null;
        }
    }

    public PrefabLoader(CanvasManagement.CanvasCoordinator canvasCoordinator,
                        PrefabLoaderFactory prefabLoaderFactory)
    {
        _canvasCoordinator = canvasCoordinator;
        _prefabLoaderFactory = prefabLoaderFactory;
        
        // The UI canvas is stored once it is delivered; the subscription is held in _disposables.
        _canvasCoordinator.GetCanvas("UiCanvas")
                          .Subscribe(OnPopupManageCanvasReceived)
                          .AddTo(_disposables);
    }

    public void SetViewController(PrefabLoaderBackgroundController viewController)
    {
        _backgroundController = viewController;
        // The overlay starts hidden until a loaded pop-up asks for it.
        _backgroundController.Hide();
    }

    public IObservable<T> LoadPopupAsObservable<T>(PrefabModelBase model)
    {
        // An already open pop-up is handed back again instead of being created a second time.
        if (_popupList.TryGetValue(model.Prefab, out var coordinator))
        {
            Debug.Log(("Popup already exists: " + model.Prefab).AsWarning());
            // The existing coordinator is emitted straight away, and no setup, stacking or overlay
            // change runs again.
            return Observable.Create<T>(observer =>
            {
                // The cast through object lets any coordinator be returned as T; a T the
                // coordinator is not throws InvalidCastException when the value is emitted.
                observer.OnNext((T) (object) coordinator);
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }

        // The replaced pop-up is closed and unstacked before the new one is built.
        if (model.UnloadCurrentPopup && CurrentPrefab != null)
        {
            UnloadPopup(CurrentPrefab.Model.Prefab);
        }

        
        // The load starts only when the result is subscribed to, and the canvas and creation
        // subscriptions are not tied to the disposable returned here.
        return Observable.Create<T>(observer =>
        {
            _canvasCoordinator.GetCanvas(model.CanvasId)
                              .Subscribe(canvas => CreatePrefabWithCoordinator<T>(model, canvas.transform)
                                             .Subscribe(PrefabLoadedReceived));
            return Disposable.Empty;

            void PrefabLoadedReceived(T coordinatorInstance)
            {
                if (model.AddToViewStack)
                {
                    // The new key is placed above the highest key still on the stack.
                    var stackKey = _popupStackList.Count == 0 ? 0 : _popupStackList.Keys[_popupStackList.Count - 1] + 1;
                    // Example: if keys 0 and 2 remain after the pop-up at key 1 was unloaded, the
                    // next pop-up gets key 3, so stack order still follows load order.
                    _popupStackList.Add(stackKey, model.Prefab);
                }
                
                var instanceReference = coordinatorInstance as PrefabCoordinatorBase;
                // The overlay follows the new pop-up's model and sorting layer even when the
                // pop-up is not stacked.
                _backgroundController.SetVisibility(model, instanceReference.CanvasSortingLayer);

                _popupList.Add(model.Prefab,instanceReference);
                observer.OnNext(coordinatorInstance);
                observer.OnCompleted();
            }
        });
    }

    public void UnloadCurrentPopup()
    {
        Logger.Log($"unload current: {CurrentPrefab == null}, {_popupStackList.Count}".Yellow());
        if (CurrentPrefab == null)
        {
            return;
        }

        // Only stacked pop-ups can be current, so a pop-up loaded with AddToViewStack off is never
        // unloaded here; UnloadUnstackedPopup takes its name instead.
        UnloadPopup(CurrentPrefab.Model.Prefab);
    }

    public void UnloadPopupByCoordinator(PrefabCoordinatorBase coordinator)
    {
        UnloadPopup(coordinator.Model.Prefab);
    }

    public void UnloadUnstackedPopup(string popup)
    {
        UnloadPopup(popup);
    }

    /// <summary>
    /// An unknown name does nothing; any exception is logged and then rethrown to the caller.
    /// </summary>
    private void UnloadPopup(string popup)
    {
        try
        {
            if (_popupList.TryGetValue(popup, out var prefabCoordinator))
            {
                prefabCoordinator.Close();
                _popupList.Remove(popup);
                if (_popupStackList.ContainsValue(popup))
                {
                    // The key is found by searching for the value, because the key given to each
                    // pop-up is not stored elsewhere.
                    var key = _popupStackList.First(x => x.Value == popup).Key;

                    Logger.Log(("removing from stack list: " + popup).AsWarning());
                    _popupStackList.Remove(key);
                }

                // Runs after the stack entry is removed, so CurrentPrefab names the pop-up now on top.
                if (CurrentPrefab != null)
                {
                    _backgroundController.SetVisibility(CurrentPrefab.Model, CurrentPrefab.CanvasSortingLayer);
                }
                else
                {
                    _backgroundController.Hide();    
                }
            }
            
        }
        catch (Exception e)
        {
            Debug.Log(e);
            throw;
        }
    }
    
    private void OnPopupManageCanvasReceived(Canvas canvas) { _popupCanvas = canvas; }

    /// <summary>
    /// Instantiates the prefab under the given parent, runs Setup with the model, then casts the
    /// coordinator to T.
    /// </summary>
    public IObservable<T> CreatePrefabWithCoordinator<T>(PrefabModelBase model, Transform _popupParent)
    {
        return _prefabLoaderFactory.CreateWithCoordinator(model, _popupParent)
                                   .Select(popupCoordinatorBase =>
                                   {
                                       popupCoordinatorBase.Setup(model);
                                       return (T) (object) popupCoordinatorBase;
                                   });
    }
}
