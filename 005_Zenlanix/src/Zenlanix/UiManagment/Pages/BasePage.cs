/*
 * Base for UI pages: holds a page GameObject, its IPageComponent and a list of ISubpage children.
 * InitData binds the GameObject and calls the InitSubpages hook. Initialize subscribes to color
 * theme changes and recolors once, and Dispose unsubscribes and disposes every subpage. Show, Hide
 * and the SetActive overloads toggle the GameObject, and the subpage helpers find, add, replace,
 * show or remove children by exact runtime type or by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using Zenlanix.ContainerManagment;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.SubPages;
using Zenlanix.Extensions;
using UnityEngine;
using UniRx;
using Zenlanix.Saving;
using Zenlanix.UiManagment.UiData;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class BasePage : IPage, IDisposable
    {
        public GameObject page;
        /// <summary>
        /// Found by GetComponent in InitData; it is null when the page GameObject is null or has no
        /// IPageComponent.
        /// </summary>
        protected IPageComponent pageElements;

        public bool IsDestructible { get; set; } = false;

        /// <summary>
        /// Null until a subclass's InitSubpages assigns it; several helpers below then do nothing
        /// or return null.
        /// </summary>
        protected List<ISubpage> subpages;
        protected CompositeDisposable _disposables = new CompositeDisposable();

        protected SaveLibrary _saveLibrary;
        protected IUiManager _uiManager;
        protected DataSystemFacade _dataSystemFacade;

        public BasePage(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Zenject uses this [Inject] constructor; the one-argument constructor leaves _saveLibrary
        /// null.
        /// </summary>
        [Inject]
        public BasePage(IUiManager uiManager, SaveLibrary saveLibrary)
        {
            _uiManager = uiManager;
            _saveLibrary = saveLibrary;
        }

        public void InitData(GameObject page)
        {
            this.page = page;
            // The null-conditional lookup gives null pageElements for a null page instead of
            // throwing.
            pageElements = page?.GetComponent<IPageComponent>();
            
            InitSubpages();
        }

        protected virtual void InitSubpages() { }

        public void SetFacade(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        public virtual void Dispose()
        {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= ChangeChildrenColors;

            RemoveAllSubpage();
        }

        public virtual void Initialize()
        {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += ChangeChildrenColors;

            // Applies the current theme at once, since the subscription only catches later
            // changes.
            ChangeChildrenColors();
        }

        public virtual void Show()
        {
            SetActive(true);
        }

        public virtual void Hide()
        {
            SetActive(false);
        }

        public virtual void SetActive(bool state)
        {
            page.SetActive(state);
        }

        /// <summary>
        /// The data argument is ignored here; subclasses read it by overriding this overload.
        /// </summary>
        public virtual void SetActive(bool state, IUiData data)
        {
            page.SetActive(state);
        }

        public bool CheckActive()
        {
            // activeInHierarchy is false whenever a parent is inactive, even if the page itself is
            // set active.
            return page.activeInHierarchy;
        }

        public virtual void SetData(IUiData data)
        {

        }

        public virtual void Update() { }

        public GameObject GetPageObject()
        {
            return page;
        }

        public IPageComponent GetPageComponent()
        {
            return pageElements;
        }

        /// <summary>
        /// This is a direct cast, so a pageElements of another type throws InvalidCastException.
        /// </summary>
        public T GetPageComponent<T>()
        {
            return (T)pageElements;
        }

        /// <summary>
        /// Walks depth-first and lists each parent before its children: a root with children A
        /// (holding A1) and B yields [A, A1, B].
        /// </summary>
        public List<Transform> GetAllChildren(Transform root)
        {
            var nodes = new List<Transform>();

            for (var i = 0; i < root.childCount; i++)
            {
                var transform = root.GetChild(i);
                nodes.Add(transform);

                if (transform.childCount != 0)
                {
                    nodes.AddRange(GetAllChildren(transform));
                }
            }

            return nodes;
        }

        protected virtual void ChangeChildrenColors()
        {
            if(page == null)
                return;
            
            // Uses the Transform extension GetAllChildren from Zenlanix.Extensions, not the member
            // method above.
            var allChildTransform = page.transform.GetAllChildren();
            
            foreach (var childTransform in allChildTransform)
            {
                if (childTransform == null)
                {
                    continue;
                }

                GameObject childObject = childTransform.gameObject;

                // The Equals(null) check also catches Unity objects that are destroyed but still
                // referenced, which Unity reports as equal to null.
                if (childObject == null || childObject.Equals(null))
                {
                    continue;
                }

                // Passes this page as the context for each child's color reset.
                ServiceLocator.Instance.ColorChangeController.ResetObjectColor(this, childObject);
            }
        }

        public T GetSubpage<T>()
        {
            // Matches the exact runtime type, so a subclass of T is not found; returns null when
            // there is no list or no match.
            return (T)subpages?.FirstOrDefault(x => x.GetType() == typeof(T));
        }

        public void UpdateColorTheme()
        {
            ChangeChildrenColors();
        }

        protected void RemoveAllSubpage()
        {
            if (subpages != null)
            {
                // Iterates a ToList copy because the loop removes from subpages, and changing a
                // list while enumerating it breaks the enumeration.
                foreach (var sp in subpages.ToList())
                {
                    sp.Dispose();
                    subpages.Remove(sp);
                }
            }
        }

        public void AddSubpage(ISubpage subpage)
        {
            subpages?.Add(subpage);
        }

        public void ReplaceSubpage<S>(ISubpage newSubpage)
        {
            // If no subpage of type S exists, Remove(null) does nothing and the new subpage is
            // simply appended.
            ISubpage currentSubpage = subpages.FirstOrDefault(x => x.GetType() == typeof(S));
            subpages.Remove(currentSubpage);
            subpages.Add(newSubpage);
        }

        /// <summary>
        /// With isDisable true, every subpage not exactly of type T is hidden; with false, those
        /// subpages are left as they are. Each match is shown, and its CanvasGroup, if any, is made
        /// fully opaque and interactive.
        /// </summary>
        public virtual void SetActiveSubpage<T>(bool isDisable = true)
        {
            if (subpages != null)
            {
                foreach (var sp in subpages)
                {
                    if (sp.GetType() == typeof(T))
                    {
                        sp.SetActive(true);
                        var canvasGroup = sp.GetSubpageRoot().GetComponent<CanvasGroup>();
                        if(canvasGroup != null)
                        {
                            canvasGroup.alpha = 1;
                            canvasGroup.interactable = true;
                            canvasGroup.blocksRaycasts = true;
                        }
                    }
                    else if (isDisable)
                    {
                        sp.SetActive(false);
                    }
                }
            }
        }

        public virtual void SetActiveSubpage<T, S>(bool isDisable = true)
        {
            if (subpages != null)
            {
                // Only subpages that are S, subclasses included, are considered, so subpages of
                // other kinds keep their state; T still needs an exact type match.
                foreach (var sp in subpages.Where(x => x is S).ToList())
                {
                    if (sp.GetType() == typeof(T))
                    {
                        sp.SetActive(true);
                        var canvasGroup = sp.GetSubpageRoot().GetComponent<CanvasGroup>();
                        if(canvasGroup != null)
                        {
                            canvasGroup.alpha = 1;
                            canvasGroup.interactable = true;
                            canvasGroup.blocksRaycasts = true;
                        }
                    }
                    else if (isDisable)
                    {
                        sp.SetActive(false);
                    }
                }
            }
        }

        public virtual ISubpage GetSubpageById(string id)
        {
            // Compares ids with string equality and returns null when none matches.
            return subpages.FirstOrDefault(x => x.GetSubpageId() == id);
        }

        public void RemoveSubpage<S>()
        {
            ISubpage subpage = subpages?.FirstOrDefault(x => x.GetType() == typeof(S));
            subpages.Remove(subpage);
            subpage.Dispose();
        }

        public void RemoveSubpage(string id)
        {
            ISubpage subpage = subpages?.FirstOrDefault(x => x.GetSubpageId() == id);
            // Unknown ids are ignored.
            if (subpage != null)
            {
                subpages.Remove(subpage);
                subpage.Dispose();
            }
        }
        
    }
}
