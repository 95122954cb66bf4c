/*
 * Reads Unity profiler counters every frame and writes them into TextMeshPro labels. When _useGUI
 * is set, an IMGUI text area also shows frame time, memory and render counts. The recorders are
 * started in OnEnable and disposed in OnDisable, so the reads in Update and OnGUI rely on the
 * component being enabled. Buttons wired through UniRx in Awake fade the stats canvas in or out
 * and switch between the stats and histogram views. A coroutine steps through timed intervals
 * while Update advances a minutes:seconds clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Unity.Profiling;
using UniRx;

public class Benchmarker : MonoBehaviour
{
    [SerializeField]
    private Button _startAutomationButton;
    [Space(2), SerializeField]
    private CanvasGroup _canvas;
    [SerializeField]
    private Button _openButton;
    [SerializeField]
    private Button _showHistogramButton;

    [SerializeField]
    private TMP_Text _FPS;
    [SerializeField] 
    private TMP_Text _GPUMemory;
    [SerializeField]
    private TMP_Text _MainThred;
    [SerializeField]
    private TMP_Text _DrawCalls;
    [SerializeField]
    private TMP_Text _intervalCount, _elapsedTime;
    [SerializeField]
    private GameObject _statsView;
    [SerializeField]
    private GameObject _histogramView;

    [SerializeField]
    private bool _useGUI;

    bool _showHistogram;
    //Counters
    int _frameCounter, _curShotInterval;
    float elapsedTime, _currentTime;

    string statsText;

    ProfilerRecorder _systemMemoryRecorder;
    ProfilerRecorder _gcMemoryRecorder;
    ProfilerRecorder _gcTextureRecorder;
    ProfilerRecorder _mainThreadTimeRecorder;
    ProfilerRecorder _drawCallsCountRecorder;
    ProfilerRecorder _setPassCallsRecorder;
    ProfilerRecorder _verticesRecorder;
    ProfilerRecorder _totalReservedMemoryRecorder;
    ProfilerRecorder _trianglesRecorder;

    /// <summary>
    /// AutomateShots spends 0.5 s plus _intervalSeconds on each interval, so all 60 intervals take
    /// about 60 × 30.5 = 1830 seconds.
    /// </summary>
    int _totalIntervals = 60;
    int _intervalSeconds = 30;
    bool _automatingShots;

    private void Awake()
    {
        Destroy(_openButton.gameObject);
        Destroy(gameObject);

        this.CheckForSerializeFieldNulls();

        // AddTo ties each subscription to this component, so the subscriptions are disposed when
        // the component is destroyed.
        _openButton.OnClickAsObservable().Subscribe((Action)ToggleView).AddTo(this);
        _showHistogramButton.OnClickAsObservable().Subscribe((Action)ToggleHistogramView).AddTo(this);

        // Starts hidden with the stats view selected, which is the same state ToggleView sets up
        // each time it opens the canvas.
        _canvas.FadeOutAndDisable(.5f);
        _histogramView.SetActive(false);
        _statsView.SetActive(true);
    }

    void ToggleHistogramView()
    {
        _histogramView.SetActive(!_histogramView.activeSelf);
        // Takes the opposite of the histogram's new state, so exactly one of the two views is
        // active after each call.
        _statsView.SetActive(!_histogramView.activeSelf);
    }

    void ToggleView()
    {
        if (_canvas.IsShowing())
        {
            _canvas.FadeOutAndDisable(.5f);
            return;
        }
        // Opening always resets to the stats view, so a histogram left open before hiding is not
        // what appears next time.
        _statsView.SetActive(true);
        _histogramView.SetActive(false);
        _canvas.FadeInAndEnable(.5f);
    }

    void OnEnable()
    {
        _startAutomationButton.onClick.AddListener(StartAutomation);

        _systemMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "System Used Memory", 1, ProfilerRecorderOptions.Default);
        _gcMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "GC Reserved Memory", 1, ProfilerRecorderOptions.Default);
        _totalReservedMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Total Reserved Memory", 1, ProfilerRecorderOptions.Default);
        // Keeps 15 samples so that GetRecorderFrameAverage can smooth the frame time over recent
        // frames. The other recorders keep only one value, which is read through LastValue.
        _mainThreadTimeRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Internal, "Main Thread", 15, ProfilerRecorderOptions.Default);
        _drawCallsCountRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Render, "Draw Calls Count", 1, ProfilerRecorderOptions.Default);
        _setPassCallsRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Render, "SetPass Calls Count", 1, ProfilerRecorderOptions.Default);
        _verticesRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Render, "Vertices Count", 1, ProfilerRecorderOptions.Default);

        _gcTextureRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Texture Memory", 1, ProfilerRecorderOptions.Default);
        _trianglesRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Triangles Count", 1, ProfilerRecorderOptions.Default);

        GetAvailableProfilerStats.EnumerateProfilerStats();
    }

    void OnDisable()
    {
        _startAutomationButton.onClick.RemoveListener(StartAutomation);

        // Pairs with the StartNew calls in OnEnable; a later OnEnable starts a fresh set of
        // recorders.
        _systemMemoryRecorder.Dispose();
        _gcMemoryRecorder.Dispose();
        _totalReservedMemoryRecorder.Dispose();
        _mainThreadTimeRecorder.Dispose();
        _drawCallsCountRecorder.Dispose();
        _setPassCallsRecorder.Dispose();
        _verticesRecorder.Dispose();
        _gcTextureRecorder.Dispose();
        _trianglesRecorder.Dispose();
    }

    void Update()
    {
        PrintData();
        SetFPS();
        EllapseTime();
    }

    void OnGUI()
    {
        GUI.backgroundColor = Color.black;
        GUIStyle text = new GUIStyle(GUI.skin.textArea);
        text.fontSize = 22;
        text.normal.textColor = Color.green;
        if (_useGUI)
        {
            var sb = new StringBuilder(500);
            // The sample values are nanoseconds, and multiplying by 1e-6 gives milliseconds: an
            // average of 16,600,000 prints as 16.6 ms.
            sb.AppendLine($"Frame Time: {GetRecorderFrameAverage(_mainThreadTimeRecorder) * (1e-6f):F1} ms");
            // Integer division by 1024 × 1024 truncates bytes to whole megabytes, so 3,000,000
            // bytes shows as 2 MB.
            sb.AppendLine($"Total Reserved Memory: {_totalReservedMemoryRecorder.LastValue / (1024 * 1024)} MB");
            sb.AppendLine($"Texture Memory: {_gcTextureRecorder.LastValue / (1024 * 1024)} MB");
            sb.AppendLine($"SetPass Calls: {_setPassCallsRecorder.LastValue}");
            sb.AppendLine($"Vertices: {_verticesRecorder.LastValue}");
            sb.AppendLine($"Trianges: {_trianglesRecorder.LastValue}");
            statsText = sb.ToString();

            GUI.TextArea(new Rect(10, 30, 350, 200), statsText, text);
        }
    }

    public void StartAutomation()
    {
        StartCoroutine(AutomateShots());
    }

    /// <summary>
    /// Sums the samples copied out of the recorder and divides by the recorder's Capacity rather
    /// than by the number of samples copied. Returns 0 when the capacity is 0, which avoids
    /// dividing by zero.
    /// </summary>
    static double GetRecorderFrameAverage(ProfilerRecorder recorder)
    {
        var samplesCount = recorder.Capacity;
        if (samplesCount == 0)
            return 0;

        double r = 0;
        // The list is presized to the recorder's capacity so that CopyTo can fill it without
        // growing it.
        var samples = new List<ProfilerRecorderSample>(samplesCount);
        recorder.CopyTo(samples);
        for (var i = 0; i < samples.Count; ++i)
            r += samples[i].Value;
        r /= samplesCount;

        return r;
    }

    void PrintData()
    {
        // 1048576 is 1024 × 1024, so these labels show whole megabytes after integer division.
        _GPUMemory.text = "GC Memory: " + (_gcMemoryRecorder.LastValue / 1048576)+" MB";
        _MainThred.text = "System Memory: " + (_systemMemoryRecorder.LastValue / 1048576)+" MB";
        _DrawCalls.text = "Draw Calls: " + _drawCallsCountRecorder.LastValue;
        // Shows the progress of AutomateShots, for example "Interval: 12/60".
        _intervalCount.text = "Interval: " + _curShotInterval + "/" + _totalIntervals;
    }

    void SetFPS()
    {
        // Counts frames until the accumulated time passes one second, then shows that count as the
        // FPS. At 60 fps, about 60 to 61 frames accumulate before the sum exceeds 1. Resetting the
        // time to 0 drops the overshoot.
        _frameCounter++;
        _currentTime += Time.deltaTime;
        if (_currentTime > 1)
        {
            _FPS.text = "FPS: " + _frameCounter;
            _currentTime = 0;
            _frameCounter = 0;
        }
    }
    void EllapseTime()
    {
        // The clock only advances after AutomateShots has set _automatingShots.
        if (_automatingShots)
        {
            elapsedTime += Time.deltaTime;
            // Splits the total into whole minutes and the remaining seconds. For example, 125.4 s
            // gives minutes "02" and seconds "05", because ToString("00") rounds 5.4.
            string minutes = Mathf.Floor(elapsedTime / 60).ToString("00");
            string seconds = (elapsedTime % 60).ToString("00");

            _elapsedTime.text = string.Format("{0:0}:{1:00}", minutes, seconds);
        }
        
    }

    IEnumerator AutomateShots()
    {
        _automatingShots = true;
        // Each loop waits half a second, advances the counter, then waits the configured interval.
        // The counter therefore reads 1 after 0.5 s and 2 after 31 s.
        while (_curShotInterval < _totalIntervals)
        {
            yield return new WaitForSeconds(0.5f);
            _curShotInterval++;
            yield return new WaitForSeconds(_intervalSeconds);
        }
    }
}
