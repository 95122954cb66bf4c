using UnityEngine;

public class DistanceMarkerMaterialHandler : MonoBehaviour
{
    [SerializeField]
    Material desktopMaterial;
    [SerializeField]
    Material mobileMaterial;
    [SerializeField]
    LineRenderer lineRenderer;

    void Awake()
    {
#if UNITY_IOS || UNITY_ANDROID
        lineRenderer.material = mobileMaterial;
#else
        lineRenderer.material = desktopMaterial;
#endif
    }
}
