/*
 * A pooled UI dot whose Image color marks a shot as remaining or used. The pool and the visualizer
 * reach it through IPoolable to move it, show it or hide it.
 */
using Zenlanix.Pooling;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Workflows.Gap
{
    [RequireComponent(typeof(Image))]
    public class ShotNodeComponent : MonoBehaviour, IPoolable
    {
        private Image image;
        
        private void Awake()
        {
            // Cached in Awake, so SetImageColor needs the object to have woken first.
            image = GetComponent<Image>();
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void SetImageColor(Color32 color)
        {
            image.color = color;
        }

        public void InitializePooledObject(bool isObjectActive)
        {
            gameObject.SetActive(isObjectActive);
        }
    }
}
