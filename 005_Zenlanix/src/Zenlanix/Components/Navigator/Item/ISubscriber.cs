/*
 * Lets a subscription be cancelled through a single Unsubscribe call.
 */
namespace Zenlanix.ShotTree
{
    public interface ISubscriber
    {
        void Unsubscribe();
    }
}
