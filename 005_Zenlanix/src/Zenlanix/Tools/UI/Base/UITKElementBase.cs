/*
 * Base MonoBehaviour for UI Toolkit views backed by a UIDocument on the same GameObject. Awake
 * fetches that document and runs AssignQueryResults on its root against this object. Close tears
 * the view down, and CreateElement clones templates loaded from Resources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using QuickEye.UIToolkit;

namespace Zenlanix.Tools.UI.Base
{
    public class UITKElementBase : MonoBehaviour
    {
        [SerializeField] protected UIDocument _uiDocument;

        public VisualElement Container => _uiDocument.rootVisualElement;

        protected virtual void Awake()
        {
            // TryGetComponent overwrites any inspector value; with no UIDocument present, the
            // field becomes null and query binding is skipped.
            if (!TryGetComponent(out _uiDocument))
                return;

            _uiDocument.rootVisualElement.AssignQueryResults(this);
        }

        protected virtual void OnValidate()
        {
            TryGetComponent(out _uiDocument);
        }
                    
        protected virtual void Init()
        {
        }
        
        public virtual void Close()
        {
            if (_uiDocument != null)
            {
                _uiDocument.rootVisualElement.RemoveFromHierarchy();
                Destroy(_uiDocument);
            }

            // Unity's == reports an already destroyed component as null, and in that case its
            // gameObject is left alone.
            if (this == null)
                return;
            
            Destroy(gameObject);
        }

        public virtual VisualElement CreateElement(string pathToDoc, VisualElement parent = null)
        {
            // Fails with an exception when the path has no VisualTreeAsset, since Load then
            // returns null, or when the template has no children, since First throws.
            var element = Resources.Load<VisualTreeAsset>(pathToDoc)
                .CloneTree().contentContainer.Children().First();
            parent?.Add(element);
            return element;
        }
    }
}
