/*
 * Shows and hides a profiler panel from a UI button. Each click flips a flag and sets the panel's
 * active state to match it. The button deactivates itself at start unless the build is a debug
 * build.
 */
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BenchmarkButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _benchmarkProfilerObject;
    private Button _button;

    /// <summary>
    /// Starts false, so the first click activates the profiler object and the second hides it
    /// again.
    /// </summary>
    private bool _displayToggle;

    private void Awake()
    {
        _displayToggle = false;
        _button = GetComponent<Button>();
    }
    private void OnValidate()
    {
        ExtensionMethods.HandleNullChecks(_benchmarkProfilerObject);
    }
    private void OnEnable()
    {
        // Awake has already cached _button by the time this runs. OnDisable removes this same
        // listener, so re-enabling does not add a second one.
        _button.onClick.AddListener(ToggleBenchmarkingDisplay);
    }
    private void Start()
    {
        if (Debug.isDebugBuild) { gameObject.SetActive(true); return; }
        gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        _button.onClick.RemoveListener(ToggleBenchmarkingDisplay);
    }
    private void ToggleBenchmarkingDisplay()
    {
        _displayToggle = !_displayToggle;
        _benchmarkProfilerObject.SetActive(_displayToggle);
    }
}
