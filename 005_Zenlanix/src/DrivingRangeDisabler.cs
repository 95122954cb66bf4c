/*
 * Holds an injected environment controller that can be initialized and then hidden; Start is
 * empty, so nothing here runs on its own.
 */
using Zenlanix;
using Zenlanix.EnvironmentControl;
using UnityEngine;
using Zenject;

public class DrivingRangeDisabler : MonoBehaviour
{
    EnvironmentController _environmentController;

    [Inject]
    void Constructor(EnvironmentController environmentController)
    {
        _environmentController = environmentController;
    }
    void Start()
    {
    }

    void DisableDrivinRangeOnStart()
    {
        // Init runs before the hide call, so the controller is set up before the environment is
        // hidden.
        _environmentController.Init();
        _environmentController.ShowHideEnvironment(false);
    }
}
