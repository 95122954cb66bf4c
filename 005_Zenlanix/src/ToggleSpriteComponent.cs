/*
 * Shows an on or off sprite on an Image, and optionally a pressed object, fires serialized
 * UnityEvents on enable and disable, and reports compare toggles to analytics. SetSpriteState is
 * the public path: after its first call, each later call sends a Compare Enabled or Compare
 * Disabled event through the injected AnalyticsCoordinator. When flagged as a target mode toggle,
 * the component listens to two EventManager events while enabled and drives the same visuals
 * without analytics.
 */
using Zenlanix.EventSystem;
using SegmentAnalytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class ToggleSpriteComponent : MonoBehaviour
{
    [SerializeField]
    private Image img;
    [SerializeField]
    private GameObject pressed;
    [SerializeField]
    private Sprite offSprite;
    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private bool _isTargetModeToggle;

    [SerializeField]
    private UnityEvent onEnableEvent;
    [SerializeField]
    private UnityEvent onDisableEvent;

    [Inject] private AnalyticsCoordinator _analyticsCoordinator;
    /// <summary>
    /// The first SetSpriteState call sends no analytics because this is still true; a target mode
    /// event arriving first also clears it.
    /// </summary>
    private bool _isFirstTime = true;

    private void OnEnable()
    {
        onEnableEvent.Invoke();
        
        if (_isTargetModeToggle)
        {
            // Added in OnEnable and removed in OnDisable, so a disabled toggle ignores these
            // events.
            EventManager.Instance.GetEvent<OnTargetModeHideEditButton>().simpleEvent += HideTargetModeEditButton;
            EventManager.Instance.GetEvent<OnTargetModeSwitchToTargetModeShotGroup>().simpleEvent += ShowTargetModeEditButton;    
        }
    }

    private void OnDisable()
    {
        onDisableEvent.Invoke();
        if (_isTargetModeToggle)
        {
            EventManager.Instance.GetEvent<OnTargetModeHideEditButton>().simpleEvent -= HideTargetModeEditButton;
            EventManager.Instance.GetEvent<OnTargetModeSwitchToTargetModeShotGroup>().simpleEvent -= ShowTargetModeEditButton;    
        }
    }

    public void SetSpriteState(bool isOn)
    {
        if (!_isFirstTime)
        {
            if (isOn)
            {
                // The null-conditional call skips tracking when no coordinator was injected.
                _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Compare Enabled - Pro", new AnalyticsTrackData());
            }
            else
            {
                _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Compare Disabled - Pro", new AnalyticsTrackData());
            }
        }

        img.sprite = isOn ? onSprite : offSprite;
        if (pressed != null)
        {
            pressed.SetActive(isOn);
        }

        _isFirstTime = false;
    }

    private void SetTargetModeButtonSpriteState(bool isOn)
    {
        img.sprite = isOn ? onSprite : offSprite;
        if (pressed != null)
        {
            pressed.SetActive(isOn);
        }
        _isFirstTime = false;
    }

    private void HideTargetModeEditButton()
    {
        SetTargetModeButtonSpriteState(false);
    }

    private void ShowTargetModeEditButton()
    {
        SetTargetModeButtonSpriteState(true);
    }
}
