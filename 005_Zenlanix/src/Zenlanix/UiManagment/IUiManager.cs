/*
 * UI manager contract. Pages and popups are found, shown, hidden, created or destroyed by generic
 * type, by name, by GameObject or by index, with IUiData passed when shown or through SetData. It
 * also gives a screen collector, a dynamic parent Transform and an environment controller
 * dependency. Component views are shown and hidden by string. The parent of CreatePage<T> is
 * optional and defaults to null.
 */
using Zenlanix.UiManagment.UiData;
using UnityEngine;

namespace Zenlanix.UiManagment
{
    public interface IUiManager
    {
        void InitManager();
        T GetElement<T>();
        IPage GetElement(GameObject page);
        IPage GetElement(string name);
        T GetElement<T>(string name);
        UIScreenCollector GetScreenCollector();
        void HideAll();
        void HidePage<T>();
        void HidePopup<T>();
        void ShowPage<T>();
        void ShowPage<T>(IUiData data);
        void ShowPopup<T>();
        void ShowPopup<T>(IUiData data);
        void Update();
        void SetData<T>(IUiData data);
        void ShowPopup(GameObject page);
        void HidePopup(GameObject page);
        void CreatePage(GameObject page);
        void DestroyPage(GameObject page);
        void AddPage(IPage page);
        GameObject GetPageGameobject(int i);
        int CheckCount();
        bool CheckActive<T>();
        T CreatePage<T>(Transform parent = null);
        void DestroyPage<T>();
        void DestroyAllPageOfType<T>();
        Transform GetDynamicParent();
        void SetEnvironmentDependency(EnvironmentControl.EnvironmentController environmentController);
        void OnShowComponentView(string view);
        void OnHideComponentView(string view);
    }
}
