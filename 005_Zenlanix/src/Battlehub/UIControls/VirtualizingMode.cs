/*
 * Lists the two layout directions for virtualizing UI controls: horizontal and vertical.
 */
using UnityEngine;

namespace Battlehub.UIControls
{
    public enum VirtualizingMode
    {
        Horizontal,
        Vertical
    }
}
