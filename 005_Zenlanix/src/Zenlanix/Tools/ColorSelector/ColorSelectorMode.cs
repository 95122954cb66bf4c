/*
 * Two ways to pick a color: free dragging or typed text input.
 */
namespace Zenlanix.Tools.ColorSelector
{
    public enum ColorSelectorMode
    {
        FreeDrag, TextInput
    }
}
