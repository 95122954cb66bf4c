// The physical-camera settings of the hitting view camera that the impact display tunes (ImpactDisplay): sensor size, lens shift and near plane.
using UnityEngine;

/// <summary>
/// Sensor size is in millimetres and lens shift in fractions of the sensor, as set on a physical
/// camera; the near plane is the camera's near clip plane.
/// </summary>
[RequireComponent(typeof(Camera))]
public class HittingCameraComponent : MonoBehaviour
{
    [SerializeField] private Vector2 _sensorSize = new Vector2(36f, 24f);
    [SerializeField] private Vector2 _lensShift = Vector2.zero;

    private Camera Camera => GetComponent<Camera>();

    public Vector2 GetSensorSize()
    {
        return _sensorSize;
    }

    public void SetSensorSize(float x, float y)
    {
        _sensorSize = new Vector2(x, y);
    }

    public Vector2 GetLensShift()
    {
        return _lensShift;
    }

    public void SetLensShift(float x, float y)
    {
        _lensShift = new Vector2(x, y);
    }

    public float GetNearPlane()
    {
        return Camera.nearClipPlane;
    }

    public void SetNearPlane(float nearPlane)
    {
        Camera.nearClipPlane = nearPlane;
    }
}
