using Zenlanix.Components.Navigator.Item;

namespace Zenlanix.Components.Navigator.IItemSystem
{
    public interface IItem
    {
        /// <summary>
        /// Returns object, so callers must cast to the concrete data type.
        /// </summary>
        object GetData();

        bool Enabled { get; set; }

        ISubscriber Subscriber { get; set; }
    }
}
