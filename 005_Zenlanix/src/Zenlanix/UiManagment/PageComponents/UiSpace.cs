/*
 * Whether UI sits in screen space or world space.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public enum UiSpace
    {
        ScreenSpace, WorldSpace
    }
}
