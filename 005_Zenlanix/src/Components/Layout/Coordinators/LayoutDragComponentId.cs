/*
 * Supplies the layout ids for an Odin Inspector dropdown; each read of ALL_LAYOUT_IDS builds a new
 * ValueDropdownList from _layouts.
 */
using System.Collections;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

namespace Components.Layout.Coordinators
{
    public static class LayoutDragComponentId
    {
        /// <summary>
        /// DefaultLayout is a compile-time constant, so using it here works even though it is
        /// declared below.
        /// </summary>
        private static string[] _layouts = { DefaultLayout };

        public static IEnumerable ALL_LAYOUT_IDS
        {
            get
            {
                var result = new ValueDropdownList<string>();
                _layouts.ForEach(x => result.Add(x));
                return result;
            }
        }

        public const string DefaultLayout = "DefaultLayout";
    }
}
