/*
 * One theme item: the colour used for a single content type.
 */
using UnityEngine;

namespace Zenlanix.ColorChangeSystem
{
    public class ItemTypeData
    {
        public ContentTypes contentTypes;
        public Color color;
    }
}
