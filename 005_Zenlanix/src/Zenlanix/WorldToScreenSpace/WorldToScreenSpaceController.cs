/*
 * Pairs world-space anchors with screen-space UI elements by Link value and controls the
 * visibility of the target-mode data tiles. Anchors and UI register themselves into two
 * dictionaries, each keeping only the latest registration per link. A change of active shot shows
 * the tiles only when the feature flag is on, a target mode manager exists, and the active shot is
 * absent or uses target practice. A target practice state change shows them when both the flag and
 * the new state are true. Handlers are subscribed in Awake and removed in OnDestroy.
 */
using Zenlanix.EventSystem;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using DataSystem;
using Zenlanix.Global;

namespace Zenlanix.WorldToScreenSpace
{
    public class WorldToScreenSpaceController : MonoBehaviour
    {
        /// <summary>
        /// Only one link value exists, so each dictionary holds at most one entry.
        /// </summary>
        public enum Link { TargetModeDataTiles }

        //-----------------------------------------------------
        //MEMBERS
        //-----------------------------------------------------

        private DataSystemFacade _dataSystemFacade = null;

        /// <summary>
        /// Exposes the anchor dictionary so UI elements can look up their anchor by link.
        /// </summary>
        public Dictionary<Link, WorldToScreenSpaceAnchor> AnchorDict
        {
            get { return _anchorDict; }
            private set { _anchorDict = value; }
        }
        private Dictionary<Link, WorldToScreenSpaceAnchor> _anchorDict = new Dictionary<Link, WorldToScreenSpaceAnchor>();
        private Dictionary<Link, WorldToScreenSpaceUI> _uiDict = new Dictionary<Link, WorldToScreenSpaceUI>();

        //----------------------------------------
        //INIT
        //----------------------------------------

        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        //UNITY-LIFECYCLE
        private void Awake()
        {
            EventManager.Instance.GetEvent<OnSetActiveShot>().simpleEvent += HandleTargetModeChangeShot;
            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().boolEvent += HandleTargetChangeState;
            // Applies the hidden state once at startup; this reaches the tiles only if their UI
            // registered before this Awake.
            HandleTargetChangeState(false);
        }

        //UNITY-LIFECYCLE
        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnSetActiveShot>().simpleEvent -= HandleTargetModeChangeShot;
            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().boolEvent -= HandleTargetChangeState;
        }

        //---------------------------------------------
        //METHODS - PUBLIC
        //---------------------------------------------

        public void UpdateAnchorDict(Link link, WorldToScreenSpaceAnchor worldToScreenSpaceAnchor)
        {
            // Replaces any earlier anchor for the same link, so the most recent registration wins.
            if (_anchorDict.ContainsKey(link))
            {
                _anchorDict[link] = worldToScreenSpaceAnchor;
            }

            else
            {
                _anchorDict.Add(link, worldToScreenSpaceAnchor);
            }
        }
        /// <summary>
        /// Same replace-or-add rule as UpdateAnchorDict, applied to UI elements.
        /// </summary>
        public void UpdateUIDict(Link link, WorldToScreenSpaceUI worldToScreenSpaceUI)
        {
            if (_uiDict.ContainsKey(link))
            {
                _uiDict[link] = worldToScreenSpaceUI;
            }

            else
            {
                _uiDict.Add(link, worldToScreenSpaceUI);
            }
        }
        //---------------------------------------------
        //METHODS - PRIVATE
        //---------------------------------------------

        //EVENT
        private void HandleTargetModeChangeShot()
        {
            if (FeatureFlagController.UseWorldSpaceToScreenSpaceFeatureFlag)
            {
                IServiceLocator serviceLocator = ServiceLocator.Instance;
                PerformanceShot activeShot = _dataSystemFacade.GetActiveShot();

                // Example: flag on, a manager present and no active shot leaves the tiles shown,
                // while flag on with an active shot that does not use target practice hides them.
                // Requires a UI registered for TargetModeDataTiles, because the dictionary is
                // indexed directly.
                if (serviceLocator.TargetModeManager == null || (activeShot != null && !activeShot.UsesTargetPractice)) { _uiDict[Link.TargetModeDataTiles].gameObject.SetActive(false); }
                else { _uiDict[Link.TargetModeDataTiles].gameObject.SetActive(true); }
            }

            else
            {
                _uiDict[Link.TargetModeDataTiles].gameObject.SetActive(false);
            }
        }
        //EVENT
        private void HandleTargetChangeState(bool state)
        {
            if (_uiDict.TryGetValue(Link.TargetModeDataTiles, out WorldToScreenSpaceUI worldToScreenSpaceUI))
            {
                // The tiles show only when both the flag and state are true. TryGetValue lets this
                // run safely before any UI has registered.
                worldToScreenSpaceUI.gameObject.SetActive(FeatureFlagController.UseWorldSpaceToScreenSpaceFeatureFlag & state);
            }
        }
    }
}
