/*
 * Extension that walks every transform returned by GetAllChildren for the root and calls
 * SetLocalColors on each one that has a ChangeColorComponent; transforms without the component are
 * skipped.
 */
using System.Collections.Generic;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.Extensions;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public static class GameObjectExtensions
    {
        public static void UpdateColorsLocally(this GameObject root)
        {
            List<Transform> children = root.transform.GetAllChildren();
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i].TryGetComponent(out ChangeColorComponent changeColorComponent))
                {
                    changeColorComponent.SetLocalColors();
                }
            }
        }
    }
}
