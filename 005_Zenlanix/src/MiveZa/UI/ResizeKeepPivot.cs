using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MiveZa.UI
{
    /// <summary>
    /// Runs in edit mode as well, so the size follows the parent while the layout is being edited.
    /// </summary>
    [ExecuteInEditMode]
    public class ResizeKeepPivot : MonoBehaviour, IInitializable
    {
        // A MonoBehavior utility function that scales the UI between
        // assigned min and max sizes. The parent is kept as the pivot
        // for scale calculations

        private RectTransform thisRectTransform; // the RectTransform from this MonoBehavioru
        private RectTransform parentRectTransform; // The size of our parent container

        public bool m_EnableVertical = true;
        public float m_FractionHeightOfParent = 1.0f; // The fraction of the parent container to use for determining scale

        public Image m_MyImage;

        public float m_FractionWidthOfParent = 1.0f;

        [SerializeField] private bool externalInitialization = false;
        public bool m_EnableHorizontal = false;
        private bool initialized = false;

        /// <summary>
        /// When externalInitialization is set, nothing happens here and InitializeAsync must set
        /// the component up instead.
        /// </summary>
        private void Awake()
        {
            if (!externalInitialization)
            {
                thisRectTransform = GetComponent<RectTransform>();
                if (thisRectTransform)
                {
                    // Assumes a parent exists, since a root object would throw here.
                    parentRectTransform = thisRectTransform.parent.GetComponent<RectTransform>();
                }

                initialized = true;
            }
        }

        private void OnEnable()
        {
            if (!externalInitialization)
            {
                UpdateSizeAndPos();
            }
        }

        /// <summary>
        /// Resizes every frame once initialized, so any size set from elsewhere is overwritten.
        /// </summary>
        void Update()
        {
            if (initialized)
            {
                if (thisRectTransform)
                {
                    // In case we are in the editor the parent can change - this always updates the parent reference
                    parentRectTransform = thisRectTransform.parent.GetComponent<RectTransform>();
                }

                UpdateSizeAndPos();
            }
        }

        /// <summary>
        /// Runs only once, and does nothing if Awake has already initialized the component.
        /// </summary>
        public void InitializeAsync()
        {
            if (!initialized)
            {
                thisRectTransform = GetComponent<RectTransform>();
                if (thisRectTransform)
                {
                    parentRectTransform = thisRectTransform.parent.GetComponent<RectTransform>();
                }

                UpdateSizeAndPos();
                initialized = true;
            }
        }

        /// <summary>
        /// If both axes are enabled, the horizontal pass runs last and wins. For example, a sprite
        /// of 200 by 100 in a parent 300 high with a fraction of 0.5 gives 150 high and 300 wide.
        /// </summary>
        public void UpdateSizeAndPos()
        {
            Vector2 sizeRef = thisRectTransform.sizeDelta;

            if (m_EnableVertical)
            {
                sizeRef.y = m_FractionHeightOfParent * parentRectTransform.rect.height;
                if (null != m_MyImage && m_MyImage.preserveAspect)
                {
                    Sprite thisSprite = m_MyImage.sprite;
                    if (null != thisSprite)
                    {
                        // A sprite with zero height would give an infinite ratio.
                        float fRatioXY = (thisSprite.rect.width / thisSprite.rect.height);
                        sizeRef.x = fRatioXY * sizeRef.y;
                    }
                }
            }

            if (m_EnableHorizontal)
            {
                sizeRef.x = m_FractionWidthOfParent * parentRectTransform.rect.width;
                if (null != m_MyImage && m_MyImage.preserveAspect)
                {
                    // vector art scales with the width setting
                    Sprite thisSprite = m_MyImage.sprite;
                    if (null != thisSprite)
                    {
                        float fRatioXY = (thisSprite.rect.width / thisSprite.rect.height);
                        sizeRef.y = sizeRef.x / fRatioXY;
                    }
                }
            }

            thisRectTransform.sizeDelta = sizeRef;
        }
    }
}
