/*
 * Builds one toggle button per ball type in the ball library, placing them under this object's
 * transform. The buttons are built once, either on Awake or on an earlier explicit Initialize
 * call. Each button is a prefab clone whose BallComponent receives its ball type, is reparented,
 * reset to unit scale and moved to z zero, then initialized. Its Toggle is collected into
 * togglesToSync for other code to read.
 */
using Zenlanix.DataStructures.Ball;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BallTypeVisualizer : MonoBehaviour
{
    /// <summary>
    /// Holds one toggle per ball type, in library order; it stays null until Initialize has run.
    /// </summary>
    public List<Toggle> togglesToSync { get; private set; }

    [SerializeField] private GameObject ballTypeButtonPrefab;
    [SerializeField] private BallLibrary ballLibrary;

    [SerializeField] SyncEventsComponent syncEventsComponent;

    private bool initialized;

    private List<BallComponent> ballComponents = new List<BallComponent>();

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Guard so Awake and an outside caller can both call Initialize without building the
        // buttons twice.
        if (initialized) { return; }
        ballLibrary.Initialize();
        GenerateClubButtons();
        initialized = true;
    }

    private void GenerateClubButtons()
    {
        togglesToSync = new List<Toggle>();
        var ballTypesCount = ballLibrary.GetBallTypes.Count;
        for (int i = 0; i < ballTypesCount; i++)
        {
            var clone = Instantiate(ballTypeButtonPrefab);
            var clubComponent = clone.GetComponent<BallComponent>();
            var toggle = clone.GetComponent<Toggle>();
            clubComponent.BallSO = ballLibrary.GetBallTypes[i];
            // The clone is parented here, so its scale and depth are reset afterwards to sit flat
            // in this layout.
            clubComponent.transform.SetParent(transform);
            clubComponent.transform.localScale = new Vector3(1, 1, 1);
            var pos = clubComponent.transform.localPosition;
            pos.z = 0;
            clubComponent.transform.localPosition = pos;
            ballComponents.Add(clubComponent);
            clubComponent.Initialize();
            togglesToSync.Add(toggle);
        }
    }
}
