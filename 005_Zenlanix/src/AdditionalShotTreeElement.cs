using UnityEngine;

/// <summary>
/// Вспомогательный класс для дополнительных элементов дерева сессий.
/// </summary>
public class AdditionalShotTreeElement : MonoBehaviour    //Parent class for shot tree additional elements
{
    protected bool _shown = true;
    public bool IsShown
    {
        get
        {
            return _shown;
        }
        protected set
        {
            _shown = value;
        }
    }
    /// <summary>
    /// Starts hidden, so derived OnHide runs from the initial shown state of true.
    /// </summary>
    private void Awake()
    {
        OnHide();
    }

    /// <summary>
    /// Dispatches to the virtual handlers so subclasses can resize before the state flips.
    /// </summary>
    public void Show(bool show)
    {
        if (show)
            OnShow();
        else
            OnHide();
    }

    protected virtual void OnShow()
    {
        IsShown = true;
    }

    protected virtual void OnHide()
    {
        IsShown = false;
    }
}
