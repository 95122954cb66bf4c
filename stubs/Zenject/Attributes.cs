// Stand-in for Zenject: the [Inject] attribute (Optional leaves the member at its default) that marks what the container fills.
using System;

namespace Zenject
{
    /// <summary>Marks a constructor, method, field, property or parameter for the container to fill; Id picks a binding made WithId.</summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    /// <summary>Thrown when a binding can't be resolved or an object can't be built.</summary>
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
        public ZenjectException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>What is being resolved, and for whom; handed to FromMethod callbacks.</summary>
    public class InjectContext
    {
        public DiContainer Container { get; internal set; }
        public Type MemberType { get; internal set; }
        public object Identifier { get; internal set; }
        public bool Optional { get; internal set; }
        /// <summary>The type being injected into, or null for a direct Resolve.</summary>
        public Type ObjectType { get; internal set; }
    }
}
