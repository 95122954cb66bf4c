/*
 * Base class for page components that drive the shared universal header. Subclasses set the layout
 * and dropdown types, by default through SetupHeaderForPage, and then call HandlePageDisplay. That
 * method reports the page to the UI manager and, from the second call onward, applies the types to
 * the header.
 */
using UnityEngine;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenject;
using uui = Zenlanix.UiManagment.UiManager;

public abstract class HeaderDisplayerComponent : InjectableMonoBehaviour
{
    [SerializeField] protected UniversalHeaderComponent _universalHeaderComponent;
    protected UniversalHeaderComponent.HeaderLayoutType _headerType;
    protected DropDownPanel.DropdownType _dropdownType;
    protected bool _isFirstCall = true;
    protected uui _uiManager;

    /// <summary>
    /// The UI manager arrives through a coordinator callback, so it may still be null when a page
    /// is first shown.
    /// </summary>
    [Inject]
    private void Inject(InjectionCoordinator injectionCoordinator) =>
              injectionCoordinator.Inject<uui>(Injection);

    private void Injection(uui uiManager) => _uiManager = uiManager;

    void Awake()
    {
        this.HandleNullChecks(_universalHeaderComponent);
    }

    protected virtual void SetupHeaderForPage()
    {
        _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
        _dropdownType = DropDownPanel.DropdownType.Default;
    }

    protected void HandlePageDisplay()
    {
        _uiManager?.OnShowComponentView(name);
        // The first display only notifies the UI manager and leaves the header as it is.
        if (_isFirstCall)
        {
            _isFirstCall = false;
            return;
        }

        _universalHeaderComponent.UpdateHeaderComponents(_headerType, _dropdownType);
    }
}
