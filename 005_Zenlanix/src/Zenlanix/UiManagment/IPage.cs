/*
 * Page contract for the UI manager. It covers initialization, updating, showing, hiding and
 * activation, with data passed as IUiData. It gives access to the page's GameObject, and subpages
 * are looked up, added, removed or replaced by type. SetActive has an overload that passes data as
 * well, and IsDestructible can be both read and set.
 */
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.Components.TargetPractice;
using Zenlanix.EnvironmentControl;
using Zenlanix.UiManagment.SubPages;
using Zenlanix.UiManagment.UiData;
using UnityEngine;

namespace Zenlanix.UiManagment
{
    public interface IPage
    {
        void Initialize();
        void SetFacade(DataSystemFacade dataSystemFacade);
        void Update();
        void SetActive(bool state);
        void SetActive(bool state, IUiData data);
        void Show();
        void Hide();
        void SetData(IUiData data);
        GameObject GetPageObject();
        bool CheckActive();
        T GetSubpage<T>();
        void AddSubpage(ISubpage subpage);
        void RemoveSubpage<S>();
        void ReplaceSubpage<S>(ISubpage newSubpage);

        bool IsDestructible { get; set; }
    }
}
