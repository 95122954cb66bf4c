// Gap filled from its callers: scene components that FSXProInitializer finds and starts once the services are registered.
namespace Zenlanix.Tools
{
    public interface IInitializable
    {
        void InitializeAsync();
    }
}
