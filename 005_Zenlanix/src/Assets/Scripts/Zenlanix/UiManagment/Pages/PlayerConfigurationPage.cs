/*
 * Declares a page type that adds nothing to BasePage; its constructor only forwards the UI
 * manager, so all of its behavior comes from the base page.
 */
using Zenlanix.Coordinators;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Tags;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Utils;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Zenlanix.UiManagment.Pages
{
    internal class PlayerConfigurationPage : BasePage
    {
        public PlayerConfigurationPage(IUiManager uiManager) : base(uiManager)
        {
        }
    }
}
