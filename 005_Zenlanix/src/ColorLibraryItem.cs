/*
 * Wraps a pooled UI node that shows one color on its Image; the pool must call
 * InitializePooledObject first, because that is where the Image is cached.
 */
using UnityEngine;
using Zenlanix.Pooling;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorLibraryItem : MonoBehaviour, IPoolable
{
    Image nodeImage; 
  

    public void SetColor(Color color)
    {
        // Throws a null reference if InitializePooledObject has not run yet, since nodeImage is
        // only assigned there.
        nodeImage.color = color;
    }

    public Color GetColor()
    {
        return nodeImage.color;
    }

    public Transform GetTransform()
    {
        return this.transform;
    }

    public void InitializePooledObject(bool isObjectActive)
    {
        nodeImage = GetComponent<Image>();
        gameObject.SetActive(isObjectActive);
    }
}
