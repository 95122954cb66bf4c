/*
 * Pooled marker that, when set up, copies its position into two detached view markers scaled to
 * the flight view's side and top orthographic cameras, then renders that view; disabling the
 * marker hides both.
 */
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.Pooling;
using UnityEngine;
using Zenject;
public class BallMarkerComponent : MonoBehaviour, IPoolable
{
	#region Editor Variables
	[SerializeField]
	private RectTransform topView;
	[SerializeField]
	private RectTransform sideView;
	#endregion

    #region Locals
    private const int cameraSizeDivider = 20;
	private Vector3 _viewAngle = new Vector3(0.0f, 90.0f, 0.0f);
    #endregion

    #region DI
    private CamerasController _camerasController;
	#endregion

	public Transform GetTransform()
	{
		return transform;
	}
	public SpriteRenderer GetBallMarker()
	{
		return GetComponent<SpriteRenderer>();
	}

	[Inject]
    private void Constructor(CamerasController camerasController)
    {
		_camerasController = camerasController;
	}
	private void OnDisable()
    {
		DisableMarkers();
	}
    public void InitializePooledObject(bool isObjectActive)
    {
        gameObject.SetActive(isObjectActive);
    }
    public void SetScale(float scale)
    {
        GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1.0f);
    }
    public void SetupMarkers()
    {
        EnableMarkers();
        _camerasController.GetCamerasByType<FlightViewCameraItem>().Render();
    }
    private void SetSiblingsScale(float orthographicCameraSize, RectTransform view)
    {
        // Detaching puts the view under the scene root, so the copied localPosition, which is
        // relative to this marker's parent, becomes a world position.
        view.parent = null;
        view.localPosition = GetComponent<RectTransform>().localPosition;
        // Scale is the orthographic size divided by 20, so a camera size of 40 gives a scale of 2
        // on every axis.
        view.localScale = new Vector3(orthographicCameraSize, orthographicCameraSize, orthographicCameraSize) / cameraSizeDivider;
        //rotate one
        if (view == sideView)
        view.eulerAngles = _viewAngle;
        view.gameObject.SetActive(true);
    }

    private void EnableMarkers()
    {
        SetSiblingsScale(_camerasController.GetCamerasByType<FlightViewCameraItem>().GetSideCamera().orthographicSize, sideView);
        SetSiblingsScale(_camerasController.GetCamerasByType<FlightViewCameraItem>().GetTopCamera().orthographicSize, topView);
    }
    private void DisableMarkers()
    {
		topView.gameObject.SetActive(false);
		sideView.gameObject.SetActive(false);
    }
}
