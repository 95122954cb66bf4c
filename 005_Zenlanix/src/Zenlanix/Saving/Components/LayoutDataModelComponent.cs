/*
 * Restores and saves a panel layout: which configured view sits in each container and where each
 * splitter was dragged. On Awake, Initialize casts the inherited save model to
 * LayoutConfigDataModel and InitializeViews builds the views; the component then subscribes to
 * view selection and shot tree resize events. Containers and splitters are matched to the model's
 * viewGuids and SplitterPositions by array index, so their inspector order must stay in step with
 * the saved lists. SaveToDataModel reads the live layout back into the model and writes it as
 * JSON, on each view selection and on application quit.
 */
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Workflows;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Saving.Components
{
    public class LayoutDataModelComponent : SaveDataModelComponent
    {
        [SerializeField]
        private GameObject[] containers;

        [SerializeField]
        private GameObject[] splitters;

        private LayoutConfigDataModel layoutDataModel;
        private bool initialized;

        /// <summary>
        /// Holds the guid of the view last shown in the main panel. InitializeViews sets it
        /// directly, and the OnSelectViewEvent string handler sets it afterwards.
        /// </summary>
        public string ActivePanel;
        private const string ContainerName = "MainPanel";

        private LayoutContainerComponent.ViewFactory _viewFactory;
        private ViewLibrary _viewLibrary;

        /// <summary>
        /// Zenject calls this injection method to supply the view factory and view library used to
        /// build container contents.
        /// </summary>
        [Inject]
        private void Constructor(LayoutContainerComponent.ViewFactory viewFactory, ViewLibrary viewLibrary)
        {
            _viewFactory = viewFactory;
            _viewLibrary = viewLibrary;
        }

        protected override void Awake()
        {
            base.Awake();

            //Set initial dataModel
            if (!initialized)
                Initialize();

            // These subscriptions are added after Initialize, so the OnSelectViewEvent that
            // InitializeViews raises during startup does not reach UpdateActive; this is why
            // ActivePanel is set directly there.
            EventManager.Instance.GetEvent<OnSelectViewEvent>().simpleEvent += SaveToDataModel;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += UpdateActive;
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent += SaveShotTreeState;
        }

        /// <summary>
        /// Removes the same three handlers so the event manager holds no reference to a destroyed
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnSelectViewEvent>().simpleEvent -= SaveToDataModel;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= UpdateActive;
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent -= SaveShotTreeState;
        }

        /// <summary>
        /// On any exception, initialized is reset to false, so a later SaveToDataModel will call
        /// Initialize again, which rebuilds the views.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                if (saveDataModel == null)
                {
                    TryGetSaveDataModel();
                }

                //Grab layout data model
                layoutDataModel = saveDataModel as LayoutConfigDataModel;

                InitializeViews();
                        
                initialized = true;
            }
            catch (Exception e)
            {
                initialized = false;
                Debug.LogError(e);
            }
        }

        private void InitializeViews()
        {
            //Double safety check in initialized is true before layout data model is set up.
            if (!initialized)
            {
                layoutDataModel = saveDataModel as LayoutConfigDataModel;
                initialized = true;
            }

            //Grab all Ids for containers
            for (int i = 0; i < containers.Length; i++)
            {
                GameObject container = containers[i];
                ConfiguredView view = _viewLibrary.GetView(layoutDataModel.viewGuids[i]);

                // A container whose saved view is the data tile strip view is left untouched.
                if (view.name == "ConfiguredView-DataTileStrip")
                {
                    continue;
                }

                if (container.name == ContainerName)
                {
                    //Handle Fitting Scenarios
                    if (ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>())
                    {
                        view = _viewLibrary.GetView(SystemGuids.IsometricViewGuid);
                    }

                    ActivePanel = layoutDataModel.viewGuids[i];
                    EventManager.Instance.InvokeString<OnSelectViewEvent>(layoutDataModel.viewGuids[i]);

                    LayoutContainerComponent layoutContainer = container.GetComponent<LayoutContainerComponent>();

                    if (layoutContainer)
                    {
                        layoutContainer.SwapView(view);
                    }
                }
                else
                {
                    // Returning here ends InitializeViews, so containers after this one are not
                    // filled and the splitter positions below are not applied in this pass.
                    if ((container.transform.childCount > 0) && container.transform.GetComponentsInChildren<DataTileStrip>().Length != 0)
                    {
                        // The selection view does not show data tiles, and is the only instantiated view outside of the main panel, all other views won't have data tiles.
                        return;
                    }

                    // Every other container gets a fresh instance of the view prefab, named after
                    // the view.
                    GameObject viewObject = _viewFactory.Create(view.GetViewPrefab, container.transform);
                    viewObject.name = view.name;

                    // Sets the first sibling as the LayoutContainer will make its child active if there is none.
                    viewObject.transform.SetAsFirstSibling();
                }
            }

            // A model saved without splitter data gets an empty list, so the loop below can append
            // defaults.
            if (layoutDataModel.SplitterPositions == null)
            {
                layoutDataModel.SplitterPositions = new List<SplitterPosition>();
            }

            for (int j = 0; j < splitters.Length; j++)
            {
                var layoutDragComponent = splitters[j].GetComponent<LayoutDragComponent>();
                if (layoutDragComponent == null)
                {
                    continue;
                }

                // Example: with three splitters and two saved positions, splitters 0 and 1 restore
                // their saved x and y. Splitter 2 keeps its current local position, which is also
                // appended to the model. Splitters without a LayoutDragComponent are skipped.
                if (j < layoutDataModel.SplitterPositions.Count)
                {
                    var position = new Vector2(layoutDataModel.SplitterPositions[j].x, layoutDataModel.SplitterPositions[j].y);
                    layoutDragComponent.InitializePosition(position, layoutDataModel.shotTreeExpanded);
                }
                else
                {
                    layoutDataModel.SplitterPositions.Add(new SplitterPosition(layoutDragComponent.local.x, layoutDragComponent.local.y));
                    layoutDragComponent.InitializePosition(layoutDragComponent.local, layoutDataModel.shotTreeExpanded);
                }
            }
        }

        private void OnApplicationQuit()
        {
            SaveToDataModel();
        }

        /// <summary>
        /// Calling Initialize here rebuilds the views if startup failed. After that, each container
        /// with a current view overwrites its slot with that view's guid, and containers with no
        /// view keep their old guid.
        /// </summary>
        public void SaveToDataModel()
        {
            if (!initialized)
            {
                Initialize();
            }

            for (int i = 0; i < containers.Length; i++)
            {
                //Grab all Ids for containers
                LayoutContainerComponent container = containers[i].GetComponent<LayoutContainerComponent>();

                if (container == null || container.currentView == null)
                {
                    continue;
                }

                if (container)
                {
                    layoutDataModel.viewGuids[i] = container.currentView.GetKey();
                }
            }

            // When the saved count differs from the splitter count, the list is cleared and
            // refilled, so each index ends up matching splitters[i]. Example: two saved entries
            // and three splitters give three fresh entries.
            if (layoutDataModel.SplitterPositions == null)
            {
                layoutDataModel.SplitterPositions = new List<SplitterPosition>();
            }
            else if (layoutDataModel.SplitterPositions.Count != splitters.Length)
            {
                layoutDataModel.SplitterPositions.Clear();
            }

            for (int i = 0; i < splitters.Length; i++)
            {
                // Each splitter needs a RectTransform; its localPosition is what gets stored.
                var pos = splitters[i].GetComponent<RectTransform>().localPosition;

                if (layoutDataModel.SplitterPositions.Count <= i)
                {
                    layoutDataModel.SplitterPositions.Add(new SplitterPosition(pos.x, pos.y));
                }
                else
                {
                    layoutDataModel.SplitterPositions[i] = new SplitterPosition(pos.x, pos.y);
                }
            }

            ServiceLocator.Instance.SaveLibrary.WriteJson(layoutDataModel);
        }

        private void UpdateActive(string activeView)
        {
            ActivePanel = activeView;
        }

        /// <summary>
        /// Writes only once inmotion is false, so an expand or collapse still in progress does not
        /// cause repeated saves.
        /// </summary>
        private void SaveShotTreeState(bool expanded, bool inmotion)
        {
            if (!inmotion)
            {
                Tools.Logger.Log($"Saving shot tree expansion = {expanded}");
                layoutDataModel.shotTreeExpanded = expanded;

                ServiceLocator.Instance.SaveLibrary.WriteJson(layoutDataModel);
            }
        }
    }
}
