/*
 * One command that sets the gradient's color.
 */
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
    public interface IGradientSelectorImageActionHandler
    {
        void SetGradientColor(Color color);
    }
}
