using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// This class is used a button to the close header of various panels that can be opened or
/// swapped out using the prefab loader and popups manager
/// </summary>
public class CloseButtonController : MonoBehaviour
{
    [SerializeField] private Button _button;
    
    private PrefabLoader _prefabLoader;

    [Inject]
    private void Inject(PrefabLoader prefabLoader)
    {
        _prefabLoader = prefabLoader;
    }
    
    private void Awake()
    {
        // The serialized button is replaced by the component on this object; without one, no click
        // handling is set up.
        if (!TryGetComponent(out _button))
        {
            return;
        }
        
        // AddTo ties the subscription to this object so it ends when the object is destroyed.
        _button
            .OnClickAsObservable()
            .Subscribe(_ => OnCloseSelected())
            .AddTo(this);
    }

    /// <summary>
    /// When clicked, currently open popup will be unloaded
    /// </summary>
    private void OnCloseSelected()
    {
        _prefabLoader.UnloadCurrentPopup();
    }
}
