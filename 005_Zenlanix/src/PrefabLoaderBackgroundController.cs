/*
 * Drives a blocking overlay shown with pop-ups. When injected, it registers itself with the loader
 * and waits for the background canvas. SetVisibility then shows or hides its CanvasGroup according
 * to each model, and for a non-default sorting layer it raises the canvas to the sort index
 * reserved for that layer.
 */
using UniRx;
using UnityEngine;
using CanvasManagement = Zenlanix.Tools.CanvasManagement;


public class PrefabLoaderBackgroundController : MonoBehaviour
{
    private Canvas _canvas;

    [SerializeField] private CanvasGroup _canvasGroup;

    private SortingLayerDataAggregator _dataAggregator;

    [Zenject.Inject]
    private void Inject(PrefabLoader prefabLoader, CanvasManagement.CanvasCoordinator canvasCoordinator, SortingLayerDataAggregator dataAggregator)
    {
        prefabLoader.SetViewController(this);
        _dataAggregator = dataAggregator;

        canvasCoordinator.GetCanvas("BackgroundBlocker")
                         .Subscribe(OnCanvasReceived)
                         .AddTo(this);
    }

    public void SetVisibility(PrefabModelBase model, string canvasSortingOrder)
    {
        if (!model.ShowOverlay)
        {
            Hide();
            return;
        }

        // For the Default layer the canvas keeps whatever sort settings it was given last.
        if (canvasSortingOrder != "Default")
        {
            _canvas.overrideSorting = true;
            _canvas.sortingOrder = _dataAggregator.GetReservedSortIndexForTarget(canvasSortingOrder);
        }
        
        Show();
    }

    public void Show()
    {
        _canvasGroup.ShowAndActivate();
    }

    public void Hide()
    {
        _canvasGroup.HideAndDeactivate();
    }


    private void OnCanvasReceived(Canvas canvas) { _canvas = canvas; }
}
