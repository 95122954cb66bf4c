/*
 * A navigator item with untyped data, an enabled flag and a subscriber that can be unsubscribed.
 */
namespace Zenlanix.ShotTree
{
    public interface IItem
    {
        object GetData();

        bool Enabled { get; set; }

        ISubscriber Subscriber { get; set; }
    }
}
