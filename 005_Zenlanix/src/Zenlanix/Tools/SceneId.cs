/*
 * Holds the scene names used as ids across the scene tools. ALL_SORTING_LAYERS builds a new Odin
 * ValueDropdownList on every access from SceneIDList. That list holds only the bootstrap, loader,
 * main and UI names, so the two additive driving range ids never appear in the dropdown.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

namespace Zenlanix.Tools
{
    public class SceneId
    {
        public static readonly string BOOTSTRAP_SCENE = "Bootstrap";
        public static readonly string LOADER_SCENE = "LoaderScene";
        public static readonly string MAIN_SCENE = "MainMenuAlternate";
        public static readonly string UI_SCENE = "UIScene";
        public static readonly string ADDITIVEDRIVINGRANGE_SCENE = "AdditiveDrivingRange";
        public static readonly string ADDITIVEDRIVINGRANGEMOBILE_SCENE = "AdditiveDrivingRangeMobile";

        private static string[] SceneIDList = new[] {
            BOOTSTRAP_SCENE,
            LOADER_SCENE,
            MAIN_SCENE,
            UI_SCENE
        };

        public static IEnumerable ALL_SORTING_LAYERS
        {
            get
            {
                var list = new ValueDropdownList<string>();
                SceneIDList.ForEach(x => list.Add(x));
                return list;
            }
        }
    }
}
