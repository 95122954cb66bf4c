using UnityEngine;
using System;

using Zenject;

using Zenlanix;
using Zenlanix.Tools;
using Zenlanix.DataStructures;
using Zenlanix.Repositories;
using Zenlanix.EventSystem;

using DataSystem;

namespace MiveZa.UI.Reports.ClubScreen
{


    /// <summary>
    /// This is the base class for all panels on the CLUB REPORT that display information about
    /// their respective clubs. A panel is an ellipse piece that displays information. Embedded in a panel is: Some text, a club icon, or a unique Canvas/RectTransform entirely
    /// This base class facilitates a RectTransform UI element referred to as the 'Selectively resized element' 
    /// that will be used anytime the iPad/Screen resizes. This RectTransform is supposed to keep the same ratios!
    /// </summary>
    public class ClubPanelBase : MonoBehaviour
    {
        [Header("Root RectTransform of the Club Face View")]
        public RectTransform m_Root;

        protected float m_fLeftHandScalar = 1f;

        protected bool m_bLeftHanded;

        private bool m_bUpdateRequired = true;

        private ResizeKeepPivot[] m_ChildrenWhoseSizeDependOnParent;

        private Vector2 m_ParentDims = new Vector2(0f, 0f);

        protected DataSystem.DataSystemFacade _dataSystemFacade;

        protected IGenericSessionDataSource _sessionDataSource;

        [Inject]
        private void Constructor(DataSystem.DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataSource)
        {
            this._dataSystemFacade = dataSystemFacade;
            this._sessionDataSource = sessionDataSource;
        }

        /// <summary>
        /// Listens for an update-event. This gets launched when the parent canvas gets resized
        /// </summary>
        protected virtual void OnEnable()
        {
            // Subscribing here and removing in OnDisable keeps disabled panels from reacting to
            // resizes and avoids double subscription when re-enabled.
            EventManager.Instance.GetEvent<OnClubViewResized>().simpleEvent += InternalUpdate;
        }

        protected virtual void OnDisable()
        {
            EventManager.Instance.GetEvent<OnClubViewResized>().simpleEvent -= InternalUpdate;
        }

        protected virtual void Start()
        {
            // Resizable children are collected once, so ones added later are not rescaled by the
            // resize event.
            m_ChildrenWhoseSizeDependOnParent = GetComponentsInChildren<ResizeKeepPivot>();

            m_bUpdateRequired = true;
            // The size is taken in Start, so a resize event arriving before Start finds the child
            // list still null; that failure is caught and logged below.
            m_ParentDims = m_Root.rect.size;
        }

        protected void InternalUpdate()
        {
            // Children are resized first so that the values reapplied by subclasses are laid out
            // against the new sizes.
            UpdateChildSizes();

            VReapplyAllValues();

            // The stored size is updated last, after children and values have used the change.
            m_ParentDims = m_Root.rect.size;
        }

        /// <summary>
        /// Subclasses override this to redraw their values after a resize; the base does nothing.
        /// </summary>
        protected virtual void VReapplyAllValues() { }

        private void UpdateChildSizes()
        {
            // One failing child stops the rest of the loop but is only logged, so the resize event
            // never throws back to its sender.
            try
            {
                foreach(ResizeKeepPivot x in m_ChildrenWhoseSizeDependOnParent)
                {
                    x.UpdateSizeAndPos();
                }
            }
            catch(Exception x)
            {
                Zenlanix.Tools.Logger.LogError(x.Message);
            }
        }

        /// <summary>
        /// Normal RectTransforms support automatic position updates. This RectTransform does not, it's position must be dynamically scaled according to the panel itself
        /// </summary>
        /// <param name="startingCanvasSize"></param> The starting canvas size. This is the canvas size that is being started with, to keep consistent positions with the background
        /// <param name="currentCanvasSize"></param> The canvas size we're resizing to. This is the new resolution to scale the position of the button with 
        /// <param name="offset"></param>The base offset of the button. That is, the local position
        /// <returns></returns> Return a vector of the new offset (i.e. the new local position for displaying to everyone)
        protected Vector2 ResizeOffset(Vector2 startingCanvasSize, Vector2 currentCanvasSize, Vector2 offset)
        {
            // The offset is kept as a fraction of the canvas; for example, an x of 100 on a 1000
            // wide canvas becomes 150 on a 1500 wide canvas.
            float fOffsetXRatio = offset.x / startingCanvasSize.x;
            float fOffsetYRatio = offset.y / startingCanvasSize.y;
            float fNewPosX = currentCanvasSize.x * fOffsetXRatio;
            float fNewPosY = currentCanvasSize.y * fOffsetYRatio;

            return new Vector2(fNewPosX, fNewPosY);
        }

        protected void SetTextAlpha(TMPro.TMP_Text headerText, TMPro.TMP_Text amountText, bool isVisible) {
            // Both texts are switched fully on or off together so a header never shows without its
            // amount.
            var alphaValue = isVisible ? 1 : 0;

            headerText.alpha = alphaValue;
            amountText.alpha = alphaValue;
        }

        public virtual void ClearData() { }
    }
}
