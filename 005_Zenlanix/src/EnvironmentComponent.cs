/*
 * Forwards a show/hide flag to the injected EnvironmentController's second-display driving range,
 * letting UI callbacks hold only this component.
 */
using Zenlanix.EnvironmentControl;
using UnityEngine;
using Zenject;

public class EnvironmentComponent : MonoBehaviour
{
    private EnvironmentController _environmentController;
    
    [Inject]
    private void Constructor(EnvironmentController environmentController)
    {
        _environmentController = environmentController;
    }

    public void ShowHideSecondDisplayDrivingRange(bool show)
    {
        _environmentController.ShowHideForSecondDisplayDrivingRange(show);
    }
}
