/*
 * Drives a button that shows the active shot group's name and asks the facade to create a new shot
 * group when clicked. Active-group changes are stored and passed on to a plain view object that
 * Start builds. Listeners are attached in OnEnable and removed in OnDisable, so a disabled button
 * neither updates nor reacts.
 */
using DataSystem;
using TMPro;
using UnityEngine;
using Zenject;

public class NextShotShotGroupButtonComponent : MonoBehaviour
{
    [SerializeField] private TMP_Text buttonText = null;
    [SerializeField] private ButtonWithEvents button = null;
    private ShotGroup shotGroup;
    private NextShotShotGroupButtonView view;
    private DataSystemFacade _dataSystemFacade;

    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    /// <summary>
    /// Subscribing in OnEnable can fire before Start creates the view; a change that early is
    /// skipped, as the view shows the active group when Start creates it.
    /// </summary>
    private void OnEnable()
    {
        _dataSystemFacade.SubscribeToActiveChanges(HandleOnActiveArgsChanged);
        button.onClick.AddListener(HandleOnButtonClicked);
    }

    private void OnDisable()
    {
        _dataSystemFacade.UnsubscribeToActiveChanges(HandleOnActiveArgsChanged);
        button.onClick.RemoveListener(HandleOnButtonClicked);
    }

    private void Start()
    {
        var args = new NextShotShotGroupButtonView.ConstructorArgs();
        args.buttonText = buttonText;
        args.sessionsWrapper = _dataSystemFacade;
        // The view reads the active group in its constructor, so the label is filled at once,
        // without waiting for a change event.
        view = new NextShotShotGroupButtonView(args);
    }

    private void HandleOnButtonClicked()
    {
        _dataSystemFacade.CreateShotGroup(true);
    }

    private void HandleOnActiveArgsChanged(PerformanceAppActiveArgs args)
    {
        shotGroup = args.ActiveShotGroup;
        view?.UpdateActiveShotGroup(shotGroup);
    }
}
