/*
 * Runs the Unity scene side of a wand-based camera calibration. Start builds a CalibrationSystem
 * over a device manager fed with the host's IPv4 addresses, and the public methods forward
 * calibration commands to it. Zone data models become pooled scene objects, and wand sample sets
 * become floor markers. Every frame the wand model eases toward its latest target. Subzone
 * completion counters are compared with thresholds set in InitializeZones to raise mediator
 * events. Device scans run on a worker task in Refresh, and DisplayDevices shows the results in
 * pooled slots and clears the refresh guard.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using TMPro;

using CameraCalibrationNet.Calibration;

using CommonNet.Math;

using DeviceNet.Data;
using DeviceNet.Devices;

using CydeRel;

using Newtonsoft.Json;
using System.Reactive.Linq;


/// <summary>
/// Start calls InitializePool on every pool field without a null check, so all five pools and their
/// storage parents must be assigned in the inspector. The lists below are filled at runtime by
/// InitializeZones, LoadCalibrationPositions and DisplayDevices.
/// </summary>
internal class CalibrationFacade : MonoBehaviour
{
    // Object pooling
    [Header("Assign your Object pool controllers")]
    [SerializeField] ObjectPoolingController calibrationPointPool;
    /// <summary>
    /// Pooled marker transforms for wand sample points. The list only grows while loading, and
    /// entry k holds the k-th point counted across all sample sets in order. ResetZones hands these
    /// back to the pool and empties the list.
    /// </summary>
    readonly List<Transform> calibrationPositions = new();
    [SerializeField] ObjectPoolingController outboardGridPool;
    /// <summary>
    /// GenerateZones replaces this list with a fresh pull from the outboard pool rather than
    /// clearing it. It rebuilds the component and renderer lists in the same order, so index i
    /// names the same zone object in all three.
    /// </summary>
    List<Transform> outboardGridZoneTransforms = new();
    readonly List<CalibrationZoneComponent> outboardGridZoneCalComponents = new();
    readonly List<MeshRenderer> outboardGridZoneMeshRenderer = new();
    [SerializeField] ObjectPoolingController inboardGridLeftPool;
    [SerializeField] ObjectPoolingController inboardGridRightPool;
    /// <summary>
    /// Several loops walk the left and right inboard lists with one shared index taken from the
    /// left side, so the two sides are kept the same length.
    /// </summary>
    List<Transform> leftGridZoneTransforms = new();
    List<Transform> rightGridZoneTransforms = new();
    readonly List<MeshRenderer> leftGridZoneMeshRenderer = new();
    readonly List<MeshRenderer> rightGridZoneMeshRenderer = new();
    readonly List<CalibrationZoneComponent> leftGridZoneCalComponents = new();
    readonly List<CalibrationZoneComponent> rightGridZoneCalComponents = new();

    // device section
    [SerializeField] ObjectPoolingController deviceSlotPool;
    [Header("Assign the wand reference here")]
	[SerializeField] GameObject wandReference;
    [Header("Assign the parent for device slots")]
    [SerializeField] Transform deviceSlotListParent;
    [SerializeField] Text DevicesCountText;
    /// <summary>
    /// Slots are pulled from deviceSlotPool when more devices appear, and the list only shrinks
    /// through ResetDisplayDevices. Slot i shows entry i of the serial and model lists.
    /// </summary>
    readonly List<IPoolable> deviceSlots = new();
    
    [Tooltip("Where to store the calibration point objects")]
    [SerializeField] Transform calibrationPointStorage;
    [Tooltip("Where to store the outboard grid objects")]
    [SerializeField] Transform outboardGridStorage;
    [Tooltip("Where to store the inboard grid right objects")]
    [SerializeField] Transform inboardGridRightStorage;
    [Tooltip("Where to store the inboard grid left objects")]
    [SerializeField] Transform inboardGridLeftStorage;
    [Tooltip("Where to store the devices objects")]
    [SerializeField] Transform devicesStorage;

    [SerializeField] GameObject calibrationRayPrefab;

    // Calibration system
    CalibrationSystem calibrationSystem;
    Locator locator;

    /// <summary>
    /// Counts the wand sample sets whose markers are already placed. LoadCalibrationPositions
    /// resumes from this value and then sets it to the full set count, and ResetZones sets it back
    /// to 0.
    /// </summary>
    int wandSampleSetsAlreadyRendered = 0;
    /// <summary>
    /// Each completion counter is tested for equality with its threshold. A mapped flag is
    /// therefore raised on the one call that reaches the threshold, and extra calls past it raise
    /// nothing.
    /// </summary>
    int currentCompletedHittingAreaZones = 0;
    int hittingAreaZoneThreshold = 0;
    int currentCompletedRoomZones = 0;
    int roomZoneThreshold = 0;
    bool isHittingAreaMapped = false;
    bool isRoomMapped = false;
    bool isCenterLineSet = false;
    bool isGroundPlaneSet = false;
    bool isRefreshing = false;
    /// <summary>
    /// pointA/quaternionA is the start pose and pointB/quaternionB the target pose of the wand
    /// easing. timeElapsed counts seconds since UpdateWandPosition last set them.
    /// </summary>
    Quaternion quaternionA = Quaternion.identity;
    Quaternion quaternionB = Quaternion.identity;
    float timeElapsed;
    Vector3 pointA;
    Vector3 pointB;

    const bool isDebugging = false;
    /// <summary>
    /// Sample and zone coordinates are in millimeters, and multiplying by this value gives scene
    /// units. For example, ZoneFloorPositionY of -2900 becomes -2.9.
    /// </summary>
    const float convertMillimetersToMeters = 0.001f;
    const int ZoneFloorPositionY = -2900;
    const int WandStartPositionMaxHeightY = -2650;
    const int WandEndPositionMaxHeightY = -2400;
    /// <summary>
    /// The number of points LoadCalibrationPositions assumes each wand sample set holds when it
    /// sizes the marker list.
    /// </summary>
    const int WandSamplePoints = 4;
    /// <summary>
    /// Port number paired with every local address when the device finder endpoints are built.
    /// </summary>
    const int DesiredServerEndpoint = 0;
    const string CheckInternetConnectionUrl = "https://google.com";
    const float LerpDurationSec = 0.5f;
    const float InternetConnectionCheckRate = 0.1f;

    /// <summary>
    /// These getters read through calibrationSystem, so they throw a NullReferenceException if
    /// InitializeCalibrationSystem failed and left it null.
    /// </summary>
    public List<WandSampleSet> GetWandSampleSets => calibrationSystem.CalibrationDataModel.GetWandSampleSets;
    public WandSampleSet GetCurrentWandSampleSet => calibrationSystem.CalibrationDataModel.GetCurrentWandSampleSet;
    public bool GetIsHittingAreaMapped => isHittingAreaMapped;
    public bool GetIsRoomMapped => isRoomMapped;
    public bool GetIsCenterLineSet => isCenterLineSet;
    public bool GetIsGroundPlaneSet => isGroundPlaneSet;
    public CalibrationSystem GetCalibrationSystem => calibrationSystem;


    void Awake()
    {
        // The locator is found in Awake so that it is already set when Start passes it into the
        // CalibrationSystem constructor.
        locator = FindObjectOfType<Locator>();

    }

    void Start()
    {
        // The root config file must exist before InitializeZones runs, because that method copies
        // it into each new calibration folder.
        SetupRootConfigFile();

        InitializeCalibrationSystem();

        // Each pool is given its storage parent here, and every later pull comes from these pools.
        calibrationPointPool.InitializePool(calibrationPointStorage);
        outboardGridPool.InitializePool(outboardGridStorage);
        inboardGridLeftPool.InitializePool(inboardGridLeftStorage);
        inboardGridRightPool.InitializePool(inboardGridRightStorage);
        deviceSlotPool.InitializePool(devicesStorage);
    }

    void Update()
    {
        HandleWandPositionLerping();
    }

    #region device setup
    public string GetSelectedDevice()
    {
        // Returns the selected device's serial as text, or an empty string when no device is
        // selected. DisplayDevices and DisplaySelectedDevice compare slot labels with this value.
        string deviceSerial = string.Empty;
        if (calibrationSystem.GetSelectedDevice != null)
        {
            deviceSerial = $"{calibrationSystem.GetSelectedDevice.DeviceInfo.SerialNumber}";
        }
        return deviceSerial;
    }

    /// <summary>
    /// Unlike GetSelectedDevice, this reads the serial string stored on the calibration system
    /// rather than the selected device object.
    /// </summary>
    public string GetPreviouslySelectedDevice()
    {
        return calibrationSystem.CurrentDeviceSerial;
    }

    /// <summary>
    /// Starts a device scan. It hides all slots, starts the refresh animation, resets the device
    /// manager and updates the next button, then runs the scan on a worker task. Because it is
    /// async void, control returns to the caller at the await, and an exception thrown by the scan
    /// surfaces in the catch below.
    /// </summary>
    public async void Refresh()
    {
        try
        {

            // This guard drops overlapping refreshes. DisplayDevices clears the flag, as does the
            // catch below on failure, so if neither runs, every later Refresh call returns here
            // without doing anything.
            if (isRefreshing) return;
            isRefreshing = true;

            for (int i = 0; i < deviceSlots.Count; i++)
            {
                // Hides every existing slot so devices from the last scan are not shown during the
                // new one.
                deviceSlots[i].InitializePooledObject(false);
            }

            FindObjectOfType<RefreshAnimatorComponent>().BeginAnimation();

            calibrationSystem.ResetDeviceManager();

            GetSelectedDevice();

            locator.GetCalibrationController().HandleButtonNextButtonDisplay();

            // Task.Run moves the scan onto a thread-pool thread, so the frame loop keeps running
            // while devices are found.
            await Task.Run(() => calibrationSystem.RefreshDevicesCommand());

        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e);
            isRefreshing = false;
            // The animator lookup uses ?. here, so a missing RefreshAnimatorComponent does not
            // raise a second exception inside the handler.
            FindObjectOfType<RefreshAnimatorComponent>()?.EndAnimation();
        }

    }
    #endregion
    #region Calibration calls
    public void LoadCalibration()
    {
        if (calibrationSystem != null)
        {
            // The zone data models are initialized before the file is loaded, so the load writes
            // into freshly initialized models.
            calibrationSystem.InitializeZoneDataModels();
            calibrationSystem.LoadCalibrationFile();
        }
    }

    public void DeleteCalibration()
    {
        if(calibrationSystem != null)
        {
            calibrationSystem.DeleteCurrentCalibrationFile();
        }
    }

    public void StartCalibration()
    {
        if (calibrationSystem != null)
        {
            calibrationSystem.StartCalibrationCommand();
        }
    }

    public void SetDeviceInfo()
    {
        calibrationSystem.SetDeviceInfoToWandFileCommand();
    }

    public void StopCalibration()
    {
        // Stopping is skipped when no device is selected as well as when the calibration system is
        // missing.
        if (calibrationSystem != null && calibrationSystem.GetSelectedDevice != null)
        {
            calibrationSystem.StopCalibrationCommand();
        }
    }

    public void SetCenterLine()
    {
        if (calibrationSystem != null)
        {
            calibrationSystem.ProcZeroAziWandCommand();
        }
    }

    public void SetGroundPlane()
    {
        if (calibrationSystem != null)
        {    
            calibrationSystem.ProcOrthoWandCommand();
        }
    }

    public void SaveCalibration()
    {
        if(calibrationSystem != null)
        {
            calibrationSystem.SaveCalibrationFile();
        }
    }

    public void FinishCalibration()
    {
        if(calibrationSystem != null)
        {
            // The controller's HandleNext runs before the finish command is sent to the
            // calibration system.
            locator.GetCalibrationController().HandleNext();
            calibrationSystem.FinishCalibrationCommand();
        }
    }

    /// <summary>
    /// Hides every zone object and then resets the calibration process. Counters, mapped flags and
    /// markers are left for ResetZones to clear.
    /// </summary>
    public void ResetCalibrationProcess()
    {

        for (int i = 0; i < outboardGridZoneTransforms.Count; i++)
        {
            outboardGridZoneTransforms[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < leftGridZoneTransforms.Count; i++)
        {
            leftGridZoneTransforms[i].gameObject.SetActive(false);
            rightGridZoneTransforms[i].gameObject.SetActive(false);
        }

        if (calibrationSystem != null)
        {
            calibrationSystem.ResetCalibrationProcess();
        }
    }

    /// <summary>
    /// Called once for each completed inboard subzone. With 5 left and 5 right zones the threshold
    /// is 10, so the tenth call sets isHittingAreaMapped. While the controller reports loading, the
    /// flag is set with no event. If the room is already mapped, the combined event is raised
    /// instead of the hitting-area event.
    /// </summary>
    public void HandleHittingAreaSubzoneCompleted()
    {
        currentCompletedHittingAreaZones++;
        if (currentCompletedHittingAreaZones == hittingAreaZoneThreshold)
        {
            isHittingAreaMapped = true;
            if (!locator.GetCalibrationController().GetIsLoading)
            {
                if (!isRoomMapped)
				{
                    CalibrationMediator.TriggerOnHittingAreaCompleted();
                    CalibrationMediator.OnMessage.Invoke(StringMessages.HittingAreaCompleteMessage);
                }
                else
				{
                    CalibrationMediator.TriggerOnHittingAndRoomAreaCompleted();
                    CalibrationMediator.OnMessage.Invoke(StringMessages.HittingAndRoomAreaCompleteMessage);
                }
            }

        }
    }

    /// <summary>
    /// Counterpart for outboard subzones. The room event fires here only when the hitting area is
    /// already mapped. Otherwise HandleHittingAreaSubzoneCompleted raises the combined event later,
    /// when the hitting area completes.
    /// </summary>
    public void HandleRoomSubzoneCompleted()
    {
        currentCompletedRoomZones++;
        if (currentCompletedRoomZones == roomZoneThreshold)
        {           
            isRoomMapped = true;
            if (!locator.GetCalibrationController().GetIsLoading)
            {
                if (isHittingAreaMapped)
				{
                    CalibrationMediator.TriggerOnRoomAreaCompleted();
                    CalibrationMediator.OnMessage.Invoke(StringMessages.RoomOutboardMappingCompleteMessage);
                }
            }
        }
    }

    public void HandleCenterLineSet()
    {
        isCenterLineSet = true;
    }

    public void HandleGroundPlaneSet()
    {
        isGroundPlaneSet = true;
    }
    #endregion
    #region zone processing
    /// <summary>
    /// Builds the zone objects, creates a new calibration folder, then sets both thresholds from
    /// the zone counts. GenerateZones reads a property of the selected device, so a device must be
    /// selected before this is called.
    /// </summary>
    public void InitializeZones()
    {
        GenerateZones();
        SetupCurrentCalibrationConfigFile();

        for (int i = 0; i < outboardGridZoneTransforms.Count; i++)
        {
            outboardGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(true);
        }

        for (int i = 0; i < leftGridZoneTransforms.Count; i++)
        {
            leftGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(true);
            rightGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(true);
        }

        // Room threshold is the outboard zone count, and the hitting-area threshold is the left
        // plus right inboard counts. For example, 12 outboard zones and 4 + 4 inboard zones give
        // thresholds of 12 and 8.
        roomZoneThreshold = outboardGridZoneTransforms.Count;
        hittingAreaZoneThreshold = leftGridZoneTransforms.Count + rightGridZoneTransforms.Count;
    }

    /// <summary>
    /// Clears the counters and flags, returns the markers to their pool, hides the zone objects and
    /// parks the wand. The thresholds keep their last values.
    /// </summary>
    public void ResetZones()
    {
        currentCompletedRoomZones = 0;
        currentCompletedHittingAreaZones = 0;
        wandSampleSetsAlreadyRendered = 0;
        isHittingAreaMapped = false;
        isRoomMapped = false;
        isCenterLineSet = false;
        isGroundPlaneSet = false;

        int calibrationPositionsCount = calibrationPositions.Count;
        // One loop bounded by the marker count serves three lists, and the guards skip indices
        // past the end of each zone list.
        for (int i = 0; i < calibrationPositionsCount; i++)
        {
            calibrationPointPool.AddPoolable(calibrationPositions[i].GetComponent<IPoolable>());
            if(i < outboardGridZoneTransforms.Count) outboardGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(false);
            if(i < leftGridZoneTransforms.Count)
            {
                leftGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(false);
                rightGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(false);
            }
        }
        // With the list emptied, the next LoadCalibrationPositions pulls every marker from the
        // pool again.
        calibrationPositions.Clear();
        ResetWand();
    }

	#endregion
    #region calibration posiitons

    /// <summary>
    /// Sets a new easing target from the current sample set. Sample Z maps to scene x and sample X
    /// maps to scene z, with fixed heights. For example, a last point of X=800, Z=1500 mm becomes
    /// (1.5, -2.4, 0.8), and a first point of X=800, Z=1000 becomes (1.0, -2.65, 0.8).
    /// </summary>
    public void UpdateWandPosition()
    {

        List<Vector3D> worldPoints = GetCurrentWandSampleSet.WorldPoints;

        int size = worldPoints.Count - 1;

        Vector3 startPosition = new Vector3((float)worldPoints[0].Z, WandStartPositionMaxHeightY, (float)worldPoints[0].X) * convertMillimetersToMeters;

        Vector3 endPostiion = new Vector3((float)worldPoints[size].Z, WandEndPositionMaxHeightY, (float)worldPoints[size].X) * convertMillimetersToMeters;

        Vector3 endDirection = (startPosition - endPostiion).normalized;

        // The clock restarts and the start pose is the wand's current pose, so
        // HandleWandPositionLerping eases from wherever the wand is now.
        timeElapsed = 0;
        pointA = wandReference.transform.position;
        pointB = endPostiion;
        quaternionA = wandReference.transform.rotation;
        // The wand is turned to face from its end point back toward its start point. In the
        // example above, the direction is (-0.5, -0.25, 0) normalized.
        quaternionB = Quaternion.LookRotation(endDirection);
    }

    /// <summary>
    /// Spawns ray objects for the current sample when it counts as inbound, outboard or both. A
    /// sample with neither is only logged.
    /// </summary>
    public void GenerateCalibrationFromASample(bool isInbound, bool isOutboard)
    {
        WandSampleSet currentSample = GetCurrentWandSampleSet;

        if (isInbound || isOutboard) GenerateCalibrationRay(currentSample);

        if (!isInbound && !isOutboard)
        {
            Debug.LogError("A sample was generated with no valid inbound or outboard samples.  " +
                "This should not occur.  Check the CalibrationSystem.cs");
        }

    }

    /// <summary>
    /// Creates one new instance per world point at floor height, parented under the calibration
    /// point storage. These instances are not added to calibrationPositions, so ResetZones does not
    /// touch them.
    /// </summary>
    void GenerateCalibrationRay(WandSampleSet currentSample)
    {
        List<Vector3D> worldPoints = currentSample.WorldPoints;

        for (int w = 0; w < currentSample.WorldPoints.Count; w++)
        {
            Vector3 worldPosition = new Vector3((float)worldPoints[w].Z, ZoneFloorPositionY, (float)worldPoints[w].X) * convertMillimetersToMeters;
            Instantiate(calibrationRayPrefab, worldPosition, Quaternion.identity, calibrationPointStorage);
        }
    }

    /// <summary>
    /// Coroutine that places pooled markers for every sample set not yet drawn. It moves the wand
    /// to each set's end pose, one set per frame, and then clears the loading flag. When there are
    /// no sample sets, it only clears the flag.
    /// </summary>
    public IEnumerator LoadCalibrationPositions()
    {
        var wandSampleSets = GetWandSampleSets;
        if (wandSampleSets == null)
        {
            LoadComplete();
            yield break;
        }

        // If 2 sets of 4 points each were drawn before, the index starts at 8.
        int index = wandSampleSets.Take(wandSampleSetsAlreadyRendered).Sum(s => s.WorldPoints.Count);

        // The result is negative when more markers are needed, counting WandSamplePoints per set.
        // For example, 8 markers held and 3 sets give 8 - 12 = -4, so 4 more markers are pulled.
        int amountOfPointsToGenerate = calibrationPositions.Count - (wandSampleSets.Count * WandSamplePoints);

        if (amountOfPointsToGenerate < 0)
        {
            List<Transform> polledTransforms = calibrationPointPool.GetTransformOfPoolables(Mathf.Abs(amountOfPointsToGenerate));
            for (int i = 0; i < polledTransforms.Count; i++)
            {
                calibrationPositions.Add(polledTransforms[i]);
            }
        }

        // The loop resumes at wandSampleSetsAlreadyRendered, so sets drawn on an earlier pass are
        // not placed again. The index into calibrationPositions starts after the points of those
        // earlier sets.
        for (int i = wandSampleSetsAlreadyRendered; i < wandSampleSets.Count; i++)
        {
            for (int j = 0; j < wandSampleSets[i].WorldPoints.Count; j++)
            {
                Vector3D worldPoint = wandSampleSets[i].WorldPoints[j];

                Vector3 calibrationPointPosition = new Vector3((float)worldPoint.Z, ZoneFloorPositionY, (float)worldPoint.X) * convertMillimetersToMeters;

                calibrationPositions[index].transform.position = calibrationPointPosition;
                calibrationPositions[index].GetComponent<IPoolable>().InitializePooledObject(true);
                index++;
            }
            // Each set leaves the wand at its last point facing back toward its first point, using
            // the same conversion as UpdateWandPosition.
            int lastWandPoint = wandSampleSets[i].WorldPoints.Count - 1;

            Vector3 startPosition = new Vector3((float)wandSampleSets[i].WorldPoints[0].Z, WandStartPositionMaxHeightY, (float)wandSampleSets[i].WorldPoints[0].X) * convertMillimetersToMeters;

            Vector3 endPosition = new Vector3((float)wandSampleSets[i].WorldPoints[lastWandPoint].Z, WandEndPositionMaxHeightY, (float)wandSampleSets[i].WorldPoints[lastWandPoint].X) * convertMillimetersToMeters;

            Vector3 endDirection = (startPosition - endPosition).normalized;

            wandReference.transform.SetPositionAndRotation(endPosition, Quaternion.LookRotation(endDirection));

            // Yielding after each set spreads the placement over frames.
            yield return new WaitForEndOfFrame();
        }

        // Storing the count lets the next call resume after these sets.
        wandSampleSetsAlreadyRendered = wandSampleSets.Count;
        LoadComplete();
    }

	#endregion
    #region zone display settings
    /// <summary>
    /// Left and right renderers share one index, so the right renderer list needs at least as many
    /// entries as the left.
    /// </summary>
    public void SetHittingAreaZoneVisibilty(bool isVisible)
    {
        for (var i = 0; i < leftGridZoneMeshRenderer.Count; i++)
        {
            leftGridZoneMeshRenderer[i].enabled = isVisible;
            rightGridZoneMeshRenderer[i].enabled = isVisible;
        }
    }

    public void SetRoomZoneAreaVisibilty(bool isVisible)
    {
        // The loop is bounded by the transform count, and GenerateZones fills the renderer list
        // alongside the transforms, so the two lists have the same length.
        for (var i = 0; i < outboardGridZoneTransforms.Count; i++)
        {
            outboardGridZoneMeshRenderer[i].enabled = isVisible;
        }
    }
	#endregion
	#region
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the index is 0 or 1 and each
	/// string has an equal chance.
	/// </summary>
	string RandomBetweenStrings(string str1, string str2)
    {
        string[] strings = { str1, str2 };

        int randomIndex = UnityEngine.Random.Range(0, strings.Length);
        return strings[randomIndex];
    }
	#endregion
	#region device display settings
	/// <summary>
	/// Shows the scanned devices in slots and pulls more slots from the pool when needed. With 3
	/// slots and 5 serials, 3 - 5 = -2, so 2 slots are pulled. With 5 slots and 3 serials, the last
	/// 2 slots are hidden. The serial and model lists are read by the same index, so they are
	/// expected to match in order and length.
	/// </summary>
	public void DisplayDevices()
	{
        List<string> deviceSerialList = calibrationSystem.GetDeviceSerials();
        List<string> deviceModelList = calibrationSystem.GetDeviceModels();
		int adjustedSize = deviceSlots.Count - deviceSerialList.Count;
        DevicesCountText.text = $"{deviceSerialList.Count} Devices";

		if (adjustedSize < 0)
		{
            List<IPoolable> polledDeviceSlots = deviceSlotPool.GetPoolables(Mathf.Abs(adjustedSize));
            deviceSlots.AddRange(polledDeviceSlots);
        }

		for (int i = 0; i < deviceSlots.Count; i++)
		{
			if (i < deviceSerialList.Count)
			{
                DeviceButtonComponent deviceButtonComponent = deviceSlots[i].GetTransform().GetComponent<DeviceButtonComponent>();

                deviceButtonComponent.GetDeviceModelText().text = deviceModelList[i];
                deviceButtonComponent.GetDeviceSerialText().text = deviceSerialList[i];
                deviceButtonComponent.GetTransform().SetParent(deviceSlotListParent);
                deviceButtonComponent.GetTransform().localScale = Vector3.one;
                deviceButtonComponent.gameObject.SetActive(true);

                // Every listed slot was activated just above. InitializePooledObject(true) is then
                // skipped only for the slot whose serial matches the selected device.
                if (deviceButtonComponent.GetDeviceSerialText().text != GetSelectedDevice()) deviceSlots[i].InitializePooledObject(true);

            }
			else
			{
                deviceSlots[i].InitializePooledObject(false);
            }
		}

        // Ends the refresh that Refresh started and lets the next Refresh through.
        isRefreshing = false;
        FindObjectOfType<RefreshAnimatorComponent>().EndAnimation();
    }

	public void ResetDisplayDevices()
	{
		// Slots go back to deviceSlotPool, so the next DisplayDevices pulls them again.
		for (int i = 0; i < deviceSlots.Count; i++)
		{
            // The slots are returned to the pool and deviceSlots is cleared afterwards, so the
            // list no longer holds their references.
            deviceSlotPool.AddPoolable(deviceSlots[i]);
		}
        deviceSlots.Clear();
	}

    /// <summary>
    /// Selects the device by serial, then updates each slot's connected marker and the next button.
    /// </summary>
    public void SetSelectedDevice(string deviceSerial)
    {
        calibrationSystem.SetDeviceCommand(deviceSerial);
        DisplaySelectedDevice();
        locator.GetCalibrationController().HandleButtonNextButtonDisplay();
    }

    public void ConnectToDevice()
    {
        calibrationSystem.ConnectToDeviceCommand();
    }

	#endregion
	#region wand reference controllers
	public void ResetWand()
	{
        // Parks the wand at a fixed pose, and ResetZones calls this on every reset.
        wandReference.transform.position = new Vector3(10, -2f, -2f);
        wandReference.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

	public void ActivateWand(bool active)
	{
        wandReference.SetActive(active);
	}
    #endregion
    #region setup and initializing
    /// <summary>
    /// Writes a default ConfigurationDataModel as JSON only when no config file exists, so an
    /// existing file is left untouched. Failures are logged and not rethrown, so Start continues.
    /// </summary>
    void SetupRootConfigFile()
    {
        try
        {
            string configPath = Path.Combine(Application.persistentDataPath, UniversalConstantMembers.ConfigFileName);

            if (!File.Exists(configPath))
            {
                string serializedConfigurationDataModel = JsonConvert.SerializeObject(new ConfigurationDataModel());

                // The using blocks flush and close the file before it is logged as created.
                using (FileStream fs = new(configPath, FileMode.Create))
                {
                    using StreamWriter sw = new(fs);
                    sw.Write(serializedConfigurationDataModel);
                }

                LogProcessor.Log(nameof(CalibrationFacade), $"Root Config file created => {configPath}", false);
            }
        }
        catch (Exception e)
        {
            LogProcessor.Log(nameof(CalibrationFacade), $"Failed create config file: {e.Message}", false);
        }
    }

    /// <summary>
    /// Creates the first free numbered folder for the current date stamp and copies the root config
    /// into it. If folders _1 and _2 exist, the loop creates _3. If the copy throws, the new folder
    /// remains without the file and the error is only logged.
    /// </summary>
    void SetupCurrentCalibrationConfigFile()
    {
        try
        {
            string date = DateTime.Now.ToString(UniversalConstantMembers.CalibrationFileDateFormat);
            string calibrationFolderName = UniversalConstantMembers.CalibrationFolderName;
            int calibrationCount = 1;

            while (true)
            {
                string directoryName = $"{calibrationFolderName}{date}_{calibrationCount}";

                string calibrationDirectoryPath = Path.Combine(Application.persistentDataPath, directoryName);

                if (!Directory.Exists(calibrationDirectoryPath))
                {
                    Directory.CreateDirectory(calibrationDirectoryPath);
                    File.Copy(Path.Combine(Application.persistentDataPath, UniversalConstantMembers.ConfigFileName),
                        Path.Combine(calibrationDirectoryPath, UniversalConstantMembers.ConfigFileName));
                    break;
                }

                calibrationCount++;
            }
        }
        catch (Exception e)
        {
            LogProcessor.Log(nameof(CalibrationFacade), $"Failed create config file: {e.Message}", false);
        }
    }

    /// <summary>
    /// Outboard subzones become scaled tiles, and each inboard polygon becomes an 8-vertex mesh.
    /// Every zone object gets the selected device's flag and is activated.
    /// </summary>
    void GenerateZones()
    {
        List<ZoneProcessor.SubZone> subZones = GetSubZones();

        // The outboard lists are cleared and refilled on every call, so the IsFalcon writes below
        // index the new entries from 0.
        outboardGridZoneTransforms = outboardGridPool.GetTransformOfPoolables(subZones.Count);
        outboardGridZoneCalComponents.Clear();
        outboardGridZoneMeshRenderer.Clear();
        bool isFalcon = calibrationSystem.GetSelectedDevice.IsFalcon;
        for (int i = 0; i < outboardGridZoneTransforms.Count; i++)
        {
            outboardGridZoneCalComponents.Add(outboardGridZoneTransforms[i].GetComponent<CalibrationZoneComponent>());
            outboardGridZoneMeshRenderer.Add(outboardGridZoneTransforms[i].GetComponent<MeshRenderer>());

            outboardGridZoneCalComponents[i].IsFalcon = isFalcon;
        }


        // Each tile is centred between its start and end, with sample y mapped to scene x and
        // sample x mapped to scene z. A start of (1000, 2000) and an end of (1400, 2600) mm give
        // the centre (2.3, -2.9, 1.2).
        for (int i = 0; i < subZones.Count; i++)
        {
            ZoneProcessor.SubZone subzone = subZones[i];
            Vector3 newPosition = new Vector3(
                (subzone.EndPositionMillimeter.y + subzone.StartPositionMillimeter.y) * 0.5f,
                ZoneFloorPositionY,
                (subzone.EndPositionMillimeter.x + subzone.StartPositionMillimeter.x) * 0.5f) * convertMillimetersToMeters;

            // Scale is width × 100 mm × height, so a 500 × 800 mm zone gets (0.5, 0.1, 0.8).
            Vector3 widthHeightDepth = new Vector3(subzone.WidthMillimeter, 100, subzone.HeightMillimeter) * convertMillimetersToMeters;

            outboardGridZoneTransforms[i].position = newPosition;
            outboardGridZoneTransforms[i].localScale = widthHeightDepth;
            outboardGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(true);
        }


        (List<ZoneProcessor.SubZonePolygon> leftZoneProcessorSubZones, List<ZoneProcessor.SubZonePolygon> rightZoneProcessorSubZones) = GetPolygonSubZones();

        leftGridZoneTransforms = inboardGridLeftPool.GetTransformOfPoolables(leftZoneProcessorSubZones.Count);
        rightGridZoneTransforms = inboardGridRightPool.GetTransformOfPoolables(rightZoneProcessorSubZones.Count);
        leftGridZoneCalComponents.Clear();
        leftGridZoneMeshRenderer.Clear();
        rightGridZoneCalComponents.Clear();
        rightGridZoneMeshRenderer.Clear();


        for (int i = 0; i < leftGridZoneTransforms.Count; i++)
        {
            leftGridZoneCalComponents.Add(leftGridZoneTransforms[i].GetComponent<CalibrationZoneComponent>());
            leftGridZoneMeshRenderer.Add(leftGridZoneTransforms[i].GetComponent<MeshRenderer>());

            leftGridZoneCalComponents[i].IsFalcon = isFalcon;
        }

        for (int i = 0; i < rightGridZoneTransforms.Count; i++)
        {
            rightGridZoneCalComponents.Add(rightGridZoneTransforms[i].GetComponent<CalibrationZoneComponent>());
            rightGridZoneMeshRenderer.Add(rightGridZoneTransforms[i].GetComponent<MeshRenderer>());

            rightGridZoneCalComponents[i].IsFalcon = isFalcon;
        }

        // One scratch vertex array is reused for every left and right mesh. Indices 0-3 are the
        // corners at y 0, and indices 4-7 are the same corners at y 100 in reverse order. Each
        // corner's negated z becomes scene x and its x becomes scene z.
        Vector3[] leftTriangles = new Vector3[8];
        Vector3 leftScaleDefault = new Vector3(1, 1, 1);
        // -3000 mm gives a parent offset of (0, -3, 0) at scale 1, so every mesh sits 3 units
        // below the origin.
        Vector3 leftPositionDefault = new Vector3(0, -3000, 0) * convertMillimetersToMeters;

        for (int i = 0; i < leftZoneProcessorSubZones.Count; i++)
        {
            var subzone = leftZoneProcessorSubZones[i];
            leftTriangles[3] = new Vector3(-subzone.TopLeftWorldPositionMillimeters.z, 0f, subzone.TopLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[2] = new Vector3(-subzone.TopRightWorldPositionMillimeters.z, 0f, subzone.TopRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[1] = new Vector3(-subzone.BottomRightWorldPositionMillimeters.z, 0f, subzone.BottomRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[0] = new Vector3(-subzone.BottomLeftWorldPositionMillimeters.z, 0f, subzone.BottomLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;

            leftTriangles[7] = new Vector3(-subzone.BottomLeftWorldPositionMillimeters.z, 100, subzone.BottomLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[6] = new Vector3(-subzone.BottomRightWorldPositionMillimeters.z, 100f, subzone.BottomRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[5] = new Vector3(-subzone.TopRightWorldPositionMillimeters.z, 100f, subzone.TopRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[4] = new Vector3(-subzone.TopLeftWorldPositionMillimeters.z, 100f, subzone.TopLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;

            leftGridZoneTransforms[i].GetComponent<CustomMeshComponent>().GenerateMesh(leftTriangles);
            leftGridZoneTransforms[i].position = leftPositionDefault;
            leftGridZoneTransforms[i].localScale = leftScaleDefault;

            leftGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(true);

            // The right polygon with the same index is built in the same pass, so the right list
            // needs at least as many entries as the left.
            subzone = rightZoneProcessorSubZones[i];
            leftTriangles[3] = new Vector3(-subzone.TopLeftWorldPositionMillimeters.z, 0f, subzone.TopLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[2] = new Vector3(-subzone.TopRightWorldPositionMillimeters.z, 0f, subzone.TopRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[1] = new Vector3(-subzone.BottomRightWorldPositionMillimeters.z, 0f, subzone.BottomRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[0] = new Vector3(-subzone.BottomLeftWorldPositionMillimeters.z, 0f, subzone.BottomLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;

            leftTriangles[7] = new Vector3(-subzone.BottomLeftWorldPositionMillimeters.z, 100, subzone.BottomLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[6] = new Vector3(-subzone.BottomRightWorldPositionMillimeters.z, 100f, subzone.BottomRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[5] = new Vector3(-subzone.TopRightWorldPositionMillimeters.z, 100f, subzone.TopRightWorldPositionMillimeters.x) * convertMillimetersToMeters;
            leftTriangles[4] = new Vector3(-subzone.TopLeftWorldPositionMillimeters.z, 100f, subzone.TopLeftWorldPositionMillimeters.x) * convertMillimetersToMeters;

            rightGridZoneTransforms[i].GetComponent<CustomMeshComponent>().GenerateMesh(leftTriangles);
            rightGridZoneTransforms[i].position = leftPositionDefault;
            rightGridZoneTransforms[i].localScale = leftScaleDefault;

            rightGridZoneTransforms[i].GetComponent<IPoolable>().InitializePooledObject(true);

        }

    }

    /// <summary>
    /// Collects the host's IPv4 addresses, each paired with port DesiredServerEndpoint, for the
    /// device finder. If any step throws, the error is logged and calibrationSystem stays null. The
    /// null checks in the calibration calls guard against that case.
    /// </summary>
    void InitializeCalibrationSystem()
    {
        try
        {
            NetDeviceFinder endpoints = new(Dns.GetHostEntry(Dns.GetHostName()).AddressList
                                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                                .Select(a => new IPEndPoint(a, DesiredServerEndpoint)).ToArray());


            DeviceManager deviceManager = new(endpoints);

            calibrationSystem = new CalibrationSystem(deviceManager, locator);
        }
        catch (Exception e)
        {
            Debug.LogError($"Error initializing calibration system: {e}");
        }
    }
	#endregion

	#region data management
	/// <summary>
	/// Makes count random serial strings from 12345 to 99998, since the int upper bound is
	/// exclusive. Duplicates are possible.
	/// </summary>
	List<string> GenerateRandomDeviceSerials(int count)
    {
        List<string> serials = new();

        for (int i = 0; i < count; i++)
        {
            int newSerial = UnityEngine.Random.Range(12345, 99999);
            serials.Add(newSerial.ToString());
        }

        return serials;
    }

    /// <summary>
    /// Converts each outboard data-model subzone into a ZoneProcessor subzone. Order is kept, so
    /// index i matches outboard zone object i in GenerateZones.
    /// </summary>
    List<ZoneProcessor.SubZone> GetSubZones()
    {
        List<OutboardZoneDataModel.OutboardSubZone> rawHittingAreaSubzones = calibrationSystem.OutboardZoneDataModel.GetOutboardSubZones;
        List<ZoneProcessor.SubZone> zoneProcessorSubZones = new();

        foreach (OutboardZoneDataModel.OutboardSubZone zone in rawHittingAreaSubzones)
        {
            zoneProcessorSubZones.Add(ZoneProcessor.GetSubZone
                (
                    zone.WidthMillimeter,
                    zone.HeightMillimeter,
                    zone.StartPositionMillimeter.X,
                    zone.StartPositionMillimeter.Y,
                    zone.EndPositionMillimeter.X,
                    zone.EndPositionMillimeter.Y
                )
            );
        }

        return zoneProcessorSubZones;
    }

    (List<ZoneProcessor.SubZonePolygon> leftZoneProcessorSubZones, List<ZoneProcessor.SubZonePolygon> rightZoneProcessorSubZones)
    GetPolygonSubZones()
    {
        // Converts the inboard polygons for both sides using one index taken from the left count,
        // so the right model must hold at least as many polygons. The four scratch arrays are
        // refilled for each polygon and passed in the order TopLeft, BottomRight, TopRight,
        // BottomLeft.
        var rawLeftHittingAreaPolgyonSubzones = calibrationSystem.InboardZoneDataModelLeft.InboardSubZonePolygons;
        var rawRightHittingAreaPolgyonSubzones = calibrationSystem.InboardZoneDataModelRight.InboardSubZonePolygons;

        List<ZoneProcessor.SubZonePolygon> leftZoneProcessorSubZones = new();
        List<ZoneProcessor.SubZonePolygon> rightZoneProcessorSubZones = new();

        var countLeft = rawLeftHittingAreaPolgyonSubzones.Count;
        InboardZoneDataModel.InboardSubZonePolygon polygonSubzone;

        double[] TopLeftPoint = new double[3];
        double[] BottomRightPoint = new double[3];
        double[] TopRightPoint = new double[3];
        double[] BottomLeftPoint = new double[3];

        for (int i = 0; i < countLeft; i++)
        {
            polygonSubzone = rawLeftHittingAreaPolgyonSubzones[i];
            TopLeftPoint[0] = polygonSubzone.TopLeftWorldPositionMillimeters.X;
            TopLeftPoint[1] = polygonSubzone.TopLeftWorldPositionMillimeters.Y;
            TopLeftPoint[2] = polygonSubzone.TopLeftWorldPositionMillimeters.Z;

            BottomRightPoint[0] = polygonSubzone.BottomRightWorldPositionMillimeters.X;
            BottomRightPoint[1] = polygonSubzone.BottomRightWorldPositionMillimeters.Y;
            BottomRightPoint[2] = polygonSubzone.BottomRightWorldPositionMillimeters.Z;

            TopRightPoint[0] = polygonSubzone.TopRightWorldPositionMillimeters.X;
            TopRightPoint[1] = polygonSubzone.TopRightWorldPositionMillimeters.Y;
            TopRightPoint[2] = polygonSubzone.TopRightWorldPositionMillimeters.Z;

            BottomLeftPoint[0] = polygonSubzone.BottomLeftWorldPositionMillimeters.X;
            BottomLeftPoint[1] = polygonSubzone.BottomLeftWorldPositionMillimeters.Y;
            BottomLeftPoint[2] = polygonSubzone.BottomLeftWorldPositionMillimeters.Z;

            leftZoneProcessorSubZones.Add(ZoneProcessor.GetSubZonePolygon(
                TopLeftPoint, BottomRightPoint, TopRightPoint, BottomLeftPoint));

            polygonSubzone = rawRightHittingAreaPolgyonSubzones[i];
            TopLeftPoint[0] = polygonSubzone.TopLeftWorldPositionMillimeters.X;
            TopLeftPoint[1] = polygonSubzone.TopLeftWorldPositionMillimeters.Y;
            TopLeftPoint[2] = polygonSubzone.TopLeftWorldPositionMillimeters.Z;

            BottomRightPoint[0] = polygonSubzone.BottomRightWorldPositionMillimeters.X;
            BottomRightPoint[1] = polygonSubzone.BottomRightWorldPositionMillimeters.Y;
            BottomRightPoint[2] = polygonSubzone.BottomRightWorldPositionMillimeters.Z;

            TopRightPoint[0] = polygonSubzone.TopRightWorldPositionMillimeters.X;
            TopRightPoint[1] = polygonSubzone.TopRightWorldPositionMillimeters.Y;
            TopRightPoint[2] = polygonSubzone.TopRightWorldPositionMillimeters.Z;

            BottomLeftPoint[0] = polygonSubzone.BottomLeftWorldPositionMillimeters.X;
            BottomLeftPoint[1] = polygonSubzone.BottomLeftWorldPositionMillimeters.Y;
            BottomLeftPoint[2] = polygonSubzone.BottomLeftWorldPositionMillimeters.Z;

            rightZoneProcessorSubZones.Add(ZoneProcessor.GetSubZonePolygon(
                TopLeftPoint, BottomRightPoint, TopRightPoint, BottomLeftPoint));

        }

        return (leftZoneProcessorSubZones, rightZoneProcessorSubZones);
    }

    /// <summary>
    /// Builds count model names, each picked at random from two DeviceProductType names through
    /// RandomBetweenStrings.
    /// </summary>
    List<string> GenerateRandomDeviceModels(int count)
    {
        List<string> deviceModels = new();

        for (int i = 0; i < count; i++)
        {
            deviceModels.Add(RandomBetweenStrings(DeviceProductType.GCHawk.ToString(),
                DeviceProductType.Falcon.ToString()));
        }

        return deviceModels;
    }

    /// <summary>
    /// Clears the controller's loading flag. Until it is cleared, the subzone handlers set their
    /// flags without raising events.
    /// </summary>
    void LoadComplete()
    {
        locator.GetCalibrationController().SetIsLoading(false);
	}

    /// <summary>
    /// Marks each listed slot as connected or not by comparing its serial text with the selected
    /// serial. The loop stops at the first slot past the device count, since those slots are
    /// hidden.
    /// </summary>
    void DisplaySelectedDevice()
    {
        List<string> deviceSerials = calibrationSystem.GetDeviceSerials();
		for (int i = 0; i < deviceSlots.Count; i++)
        {
            if (i < deviceSerials.Count)
			{
				if (deviceSlots[i].GetTransform().GetComponent<DeviceButtonComponent>().GetDeviceSerialText().text == GetSelectedDevice())
				{
                    deviceSlots[i].GetTransform().GetComponent<DeviceButtonComponent>().DisplayDeviceConnected(true);
				}
				else
				{
                    deviceSlots[i].GetTransform().GetComponent<DeviceButtonComponent>().DisplayDeviceConnected(false);
				}
			}
			else break;
        }
	}

	/// <summary>
	/// Eases the wand from the start pose to the target pose over LerpDurationSec, then holds the
	/// target. 0.25 s after UpdateWandPosition the factor is 0.25 / 0.5 = 0.5, so the wand is
	/// halfway. Update calls this every frame, so it overwrites any wand pose set elsewhere on the
	/// next frame.
	/// </summary>
	void HandleWandPositionLerping()
	{
        Vector3 interpolatedPosition;
        Quaternion interpolatedRotation;
		if (timeElapsed < LerpDurationSec)
		{
            float lerpPoint = timeElapsed / LerpDurationSec;
            interpolatedPosition = Vector3.Lerp(pointA, pointB, lerpPoint);
            // If either quaternion has w = 0, the in-between frames use identity instead of a
            // lerp.
            interpolatedRotation = quaternionA.w == 0 || quaternionB.w == 0 ? Quaternion.identity : Quaternion.Lerp(quaternionA, quaternionB, lerpPoint);
            timeElapsed += Time.deltaTime;
		}
        else
        {
            interpolatedPosition = pointB;
            interpolatedRotation = quaternionB;
        }

        // Before any target is set, both points are still zero, so the position is zero and gets
        // this fixed fallback. A rotation with w = 0 likewise gets a fixed fallback rotation.
        if (interpolatedPosition == Vector3.zero) interpolatedPosition = new Vector3(2, -2.5f, -1);
        if (interpolatedRotation.w == 0) interpolatedRotation = Quaternion.Euler(-90, 90f, 0);

        wandReference.transform.SetPositionAndRotation(interpolatedPosition, interpolatedRotation);
	}
	#endregion
	#region testing server support
	/// <summary>
	/// Logs the response body or the network error, labelled with the text after the last '/' of
	/// the uri. For a uri ending in '/', that label is empty.
	/// </summary>
	IEnumerator GetRequest(string uri)
    {
        using UnityWebRequest webRequest = UnityWebRequest.Get(uri);

        // Request and wait for the desired page.
        yield return webRequest.SendWebRequest();

        string[] pages = uri.Split('/');
        int page = pages.Length - 1;

        if (webRequest.isNetworkError)
        {
            Debug.Log(pages[page] + ": Error: " + webRequest.error);
        }
        else
        {
            Debug.Log(pages[page] + ":\nReceived: " + webRequest.downloadHandler.text);
        }
    }

    /// <summary>
    /// Coroutine that reports connectivity. The request counts as connected unless it ends in a
    /// network or HTTP error. The result goes to resultCallback once, after a further 0.1 s of real
    /// time, which Time.timeScale does not affect.
    /// </summary>
    public IEnumerator CheckInternetConnection(Action<bool> resultCallback)
    {
        bool isConnected = true;
        using (UnityWebRequest webRequest = UnityWebRequest.Get(CheckInternetConnectionUrl))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                isConnected = false;
            }
        }
        yield return new WaitForSecondsRealtime(InternetConnectionCheckRate);
        resultCallback(isConnected);
    }
	#endregion
}
