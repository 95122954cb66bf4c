/*
 * Declares one callback that hands an implementing scroll view item its index.
 */
namespace Mosframe
{
    public interface IDynamicScrollViewItem
    {
        void onUpdateItem(int index);
    }
}
