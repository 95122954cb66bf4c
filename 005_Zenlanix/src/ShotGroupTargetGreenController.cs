/*
 * Places a target green and its flag in the scene for a shot group. InstantiateGreen creates both
 * from the prefabs given to SetGreenAndFlagPrefabs, under the scene object named
 * DynamicObjectParent. SetGreen then moves the green along Z by the target distance, scales it to
 * the padded diameter and puts the flag at its centre. UpdateGreenPositionEvent calls SetGreen
 * again on the existing objects, and OnTargetModeDistanceSet destroys them. Dispose removes both
 * event handlers but leaves the scene objects in place.
 */
using System;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.WorldToScreenSpace;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class ShotGroupTargetGreenController : Injectable, IDisposable
{
    private Vector3 _greenPosition;
    private Vector3 _greenScale;
    // The Z and X padding is arbitrary
    private Vector3 _defaultGreenPosition = new Vector3(430, GreenYPos, 245);

    private Transform _dynamicObjectParent;
    
    private GameObject _targetFlagPrefab;
    private GameObject _targetGreenPrefab;
    private GameObject _targetFlagSceneReference;
    private GameObject _targetGreenSceneReference;

    private CamerasController _camerasController;
    private WorldToScreenSpaceAnchorFactory _worldToScreenSpaceAnchorFactory;

    
    private const string TargetGreenName = "CreatedByShotGroupTargetGreenController";
    private const string DynamicObjectParent = "DynamicObjectParent";
    
    private const float GreenYPos = 0.001f;
    
    private const float FringeOffset = 0.15f; //Fringe surround, set in meters

    [Inject]
    void Constructor(CamerasController camerasController, WorldToScreenSpaceAnchorFactory worldToScreenSpaceAnchorFactory)
    {
        _camerasController = camerasController;
        _worldToScreenSpaceAnchorFactory = worldToScreenSpaceAnchorFactory;
    }
    
    public ShotGroupTargetGreenController()
    {
        // Handlers are attached here, before injection, so they are live from construction. Until
        // InstantiateGreen runs, SetGreen fails on the missing green and only logs a warning.
        EventManager.Instance.GetEvent<UpdateGreenPositionEvent>().tripleFloatEvent += SetGreen;
        EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().simpleEvent += DestroyGreen;
        // GameObject.Find returns null when no active object has this name, and reading transform
        // then throws, so the parent must exist when this controller is built.
        _dynamicObjectParent = GameObject.Find(DynamicObjectParent).transform;
    }

    public void Dispose()
    {
        try
        {
            EventManager.Instance.GetEvent<UpdateGreenPositionEvent>().tripleFloatEvent -= SetGreen;
            EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().simpleEvent -= DestroyGreen;
        }
        catch (Exception e)
        {
            Logger.LogWarning($"Exception caught when destroying  green: {e}");
        }
    }

    public void SetGreenAndFlagPrefabs(GameObject flagPrefab, GameObject greenPrefab)
    {
        _targetFlagPrefab = flagPrefab;
        _targetGreenPrefab = greenPrefab;
    }
    
    public void InstantiateGreen(PerformanceShot shot)
    {
        try
        {
            float distance = 0;
            float radius = 0;

            // Static shots use their fixed target values; other shots use the randomized ones.
            if (shot.IsStatic)
            {
                distance = shot.TargetPosition;
                radius = shot.TargetRadius;
            }
            else
            { 
                // Both randomized values at zero mean the green is off, so no objects are created.
                if (shot.RandomizedDistance == 0 && shot.RandomizedRadius == 0)
                {
                    //green targets are inactive
                    return;
                }
                distance = shot.RandomizedDistance;
                radius = shot.RandomizedRadius;
            }
            
            var greenAnchor = _worldToScreenSpaceAnchorFactory.Create(_targetGreenPrefab, _dynamicObjectParent);
            // Each call creates a new pair and overwrites these references, so DestroyGreen only
            // reaches the latest pair.
            _targetGreenSceneReference = greenAnchor.gameObject;
            _targetGreenSceneReference.name = _targetGreenPrefab.name + TargetGreenName;

            // The flag starts at the origin, and SetGreen moves it onto the green.
            _targetFlagSceneReference = UnityEngine.Object.Instantiate(_targetFlagPrefab, Vector3.zero, Quaternion.identity, _dynamicObjectParent.transform);
        
            SetGreen(distance, radius);
        }
        catch (Exception e)
        {
            Logger.LogWarning($"Exception caught when instantiating green: {e}");
        }
    }
    public void DestroyGreen()
    {
        try
        {
            // The two objects are destroyed only together; if either reference is missing, neither
            // is removed.
            if (_targetGreenSceneReference != null && _targetFlagSceneReference != null)
            {
                UnityEngine.Object.Destroy(_targetGreenSceneReference);
                UnityEngine.Object.Destroy(_targetFlagSceneReference);
            }
        }
        catch (Exception e)
        {
            Logger.Log($"Exception caught when trying to destroy ShotGroup Green: {e}");
        }
    }
    
    // Keeps the default x position (which should be at dead center of the swinging area, and adds the distance to the Z position
    private void SetGreenPosition(float targetDistance)
    {
        // Example: the default position plus a distance of 100 gives (430, 0.001, 345).
        float yardagePosition = _defaultGreenPosition.z + targetDistance;
        _greenPosition = new Vector3(_defaultGreenPosition.x, GreenYPos, yardagePosition);
        _targetGreenSceneReference.transform.position = _greenPosition;
    }

    private void SetFlagPosition()
    {
        _targetFlagSceneReference.transform.position = _targetGreenSceneReference.transform.position;
    }
    
    // The height should always stay at default
    private void SetGreenScale (float targetRadius)
    {
        // The fringe grows the radius by a fraction, 0.15 in world units whatever the display
        // units: radius 10 gives 11.5 and a diameter of 23.
        targetRadius += targetRadius * FringeOffset; //adds your fringe surround

        float targetDiameter = targetRadius * 2;
        
        _greenScale = new Vector3(targetDiameter, _defaultGreenPosition.y, targetDiameter);
        _targetGreenSceneReference.transform.localScale = _greenScale;
    }
    
    /// <summary>
    /// Receives the three floats of UpdateGreenPositionEvent, and the third lands in minimum.
    /// </summary>
    private void SetGreen(float distance, float radius, float minimum = 0)
    {
        try
        {
            SetGreenPosition(distance);
            SetGreenScale(radius);
            // This must follow SetGreenPosition because it copies the green's new position.
            SetFlagPosition();
        }
        catch (Exception e)
        {
            // Any failure, such as a green not yet created, is logged as a warning instead of
            // reaching the event sender.
            Logger.LogWarning($"Exception caught while attempting to Set Target Green: {e}");
        }
    }
}
