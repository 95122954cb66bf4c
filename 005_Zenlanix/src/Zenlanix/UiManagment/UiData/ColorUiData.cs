/*
 * IUiData payload that passes a single Unity Color to a page.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.UiData
{
    public class ColorUiData : IUiData
    {
        public Color ColorData
        {
            get;
            set;
        }
    }
}
