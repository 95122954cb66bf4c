/*
 * A single callback signalling that bootstrap initialization has completed.
 */
namespace Scripts.Bootstrap
{
    public interface IBootstrapActionHandler
    {
        void BootstrapInitialized();
    }
}
