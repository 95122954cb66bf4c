/*
 * Base coordinator that links a prefab's view controller, its canvas sorting controller and its
 * model. Setup stores the model and applies the model's custom sorting layer when one is set.
 * Close runs the overridable Cleanup, which closes the view, then disposes the subscriptions and
 * signals OnCloseObservable.
 */
using System;
using UniRx;

public abstract class PrefabCoordinatorBase
{
    private Subject<Unit> _onCloseSubject = new Subject<Unit>();
    protected CompositeDisposable _disposables = new CompositeDisposable();

    private CanvasSortingOrderController _sortingOrderController;
    protected PrefabControllerBase _prefabController;
    public PrefabModelBase Model { get; protected set; }

    public string CanvasSortingLayer => _sortingOrderController.CanvasSortingLayer;
    public int CanvasSortingOrder => _sortingOrderController == null ? 0 : _sortingOrderController.CanvasSortingOrder;

    public IObservable<Unit> OnCloseObservable => _onCloseSubject.AsObservable();

    public PrefabCoordinatorBase(CanvasSortingOrderController sortingOrderController,
                                 PrefabControllerBase viewController)
    {
        _sortingOrderController = sortingOrderController;
        _prefabController = viewController;
    }

    public virtual void Setup(PrefabModelBase model)
    {
        Model = model;
        // A null or empty layer keeps the sorting controller's current layer.
        if (!string.IsNullOrEmpty(Model.CustomSortingLayer))
        {
            _sortingOrderController.SetSortingLayer(model.CustomSortingLayer);
        }
    }

    public void Close()
    {
        Cleanup();
        // Subclasses add their subscriptions to _disposables, and these are released before
        // listeners hear of the close.
        _disposables?.Dispose();
        _onCloseSubject.OnNext(Unit.Default);
    }

    protected virtual void Cleanup()
    {
        _prefabController.Close();
    }
}
