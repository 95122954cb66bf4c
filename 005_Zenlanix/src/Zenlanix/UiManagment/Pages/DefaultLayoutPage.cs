/*
 * Analysis layout page that hosts one swappable configured view at a time as a subpage. SwapView
 * removes the current container by id, then creates a subpage for the new GameObject from a type
 * name. It records the matching ConfiguredViewType and returns a new id for the next swap. Events
 * open, close and toggle the layout UI, and Show also recolors the page's children.
 */
using System.Collections.Generic;
using Zenlanix.ContainerManagment;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.SubPages;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class DefaultLayoutPage : BasePage
    {
        public enum ConfiguredViewType
        {
            IsometricView,
            FlightView,
            ClubView,
            TableView
        }

        /// <summary>
        /// Updated only when CreateContainer recognizes a type name; an unknown name leaves the
        /// last value.
        /// </summary>
        private ConfiguredViewType _currentViewType;
        public ConfiguredViewType CurrentViewType => _currentViewType;
        
        /// <summary>
        /// SwapView's type argument must equal one of these strings exactly for a container to be
        /// created.
        /// </summary>
        private const string IsometricViewName = "ConfiguredView-Isometric";
        private const string FlightViewName = "ConfiguredView-Flight";
        private const string ClubViewName = "ConfiguredView-Club";
        private const string TableViewName = "ConfiguredView-Table";
        
        public DefaultLayoutPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        protected override void InitSubpages()
        {
            // Starts empty; containers are added only through SwapView.
            subpages = new List<ISubpage>();
        }

        public override void Show()
        {
            base.Show();
            // Recolors on each show, on top of the recolor done in Initialize and on theme
            // changes.
            ChangeChildrenColors();
        }
        
        public override void Initialize()
        {
            base.Initialize();
            EventManager.Instance.GetEvent<OnOpenAnalysisCanvasEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnCloseAnalysisCanvasEvent>().simpleEvent += Hide;
            EventManager.Instance.GetEvent<OnShowHideDefaultLayoutUI>().boolEvent += ShowHideUI;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnOpenAnalysisCanvasEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnCloseAnalysisCanvasEvent>().simpleEvent -= Hide;
            EventManager.Instance.GetEvent<OnShowHideDefaultLayoutUI>().boolEvent -= ShowHideUI;
        }

        private void ShowHideUI(bool isEnable)
        {
            (pageElements as DefaultLayoutPageComponent).ShowHideUI(isEnable);
        }
        
        public void UpdateDefaultViewPanels()
        {
            (pageElements as DefaultLayoutPageComponent).UpdateActiveSessionObjects();
        }
        
        /// <summary>
        /// Callers keep the returned id and pass it as currentId on the next call; a null or empty
        /// id skips removal. Example: SwapView(null, obj, "ConfiguredView-Flight") adds a
        /// FlightViewSubpageContainer, sets FlightView and returns its id.
        /// </summary>
        public string SwapView(string currentId, GameObject newObject, string type)
        {
            if (!string.IsNullOrEmpty(currentId))
            {
                RemoveSubpage(currentId);
            }
            return CreateContainer(newObject, type);
        }

        private string CreateContainer(GameObject container, string type)
        {
            // The id is created before the type is checked, so it is returned even when no
            // container is added, and a later removal by that id finds nothing.
            string id = ContainerUtilits.GenerateContainerCode(25);
            
            switch (type)
            {
                case IsometricViewName:
                    _currentViewType = ConfiguredViewType.IsometricView;
                    // The new container is added to subpages here, so a later RemoveSubpage by
                    // this id removes it.
                    subpages.Add(new IsometricViewSubpageContainer(container, id));
                    break;
                case FlightViewName:
                    _currentViewType = ConfiguredViewType.FlightView;
                    subpages.Add(new FlightViewSubpageContainer(container, id));
                    break;
                case ClubViewName:
                    _currentViewType = ConfiguredViewType.ClubView;
                    subpages.Add(new ClubViewSubpageContainer(container, id));
                    break;
                case TableViewName:
                    _currentViewType = ConfiguredViewType.TableView;
                    subpages.Add(new TableViewSubpageContainer(container, id));
                    break;
            }
            
            return id;
        }
    }
}
