/*
 * Pooled UI marker built around an Image. The pool activates or deactivates it through
 * InitializePooledObject, and GetImage looks up the Image on first use and caches it.
 */
using Zenlanix;
using Zenlanix.Pooling;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;

// The pool uses this as an interface in its containers
public class ClubFaceImpactMarkerComponent : MonoBehaviour, IPoolable
{
    private Image image;

    public Transform GetTransform()
    {
        return transform;
    }

    public void InitializePooledObject(bool isObjectActive)
    {
        // Any exception from the lookup or activation is swallowed, so this setup call never
        // throws to the pool.
        try
        {
            GetImage();
            gameObject.SetActive(isObjectActive);
            return;
        }
        catch { return; }
    }

    public Image GetImage()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }

        return image;
    }
}
