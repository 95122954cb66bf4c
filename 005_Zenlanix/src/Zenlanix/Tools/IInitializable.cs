// Scene components that FSXProInitializer finds and starts once the services are registered.
namespace Zenlanix.Tools
{
    public interface IInitializable
    {
        void InitializeAsync();
    }
}
