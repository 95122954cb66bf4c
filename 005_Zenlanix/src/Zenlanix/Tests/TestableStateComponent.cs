/*
 * Abstract, empty subclass of TestableComponent that groups the state-checking test components.
 */
namespace Zenlanix.Tests
{
    public abstract class TestableStateComponent : TestableComponent
    {
    }
}
