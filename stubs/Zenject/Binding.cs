// Stand-in for Zenject: a binding statement and the fluent binder (To/From*/As*/WithId/When*/NonLazy) that fills it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    internal enum BindSource { New, Instance, Method, Resolve, ComponentInHierarchy }

    internal enum BindScope { Transient, Single, Cached }

    /// <summary>One Bind... statement: the contracts it answers, how it makes the object and how long it keeps it.</summary>
    internal class Binding
    {
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public bool ToContract = true;
        public object Id;
        public BindSource Source = BindSource.New;
        public object Instance;
        public Func<InjectContext, object> Method;
        public BindScope Scope = BindScope.Transient;
        public bool NonLazy;
        public Type[] InjectedInto;
        public bool HasCached;
        public object Cached;
        public bool Resolving;

        public bool Matches(Type contract, object id, Type injectedInto)
        {
            if (!Contracts.Contains(contract)) return false;
            if (!Equals(Id, id)) return false;
            if (InjectedInto != null && (injectedInto == null || !InjectedInto.Any(t => t.IsAssignableFrom(injectedInto)))) return false;
            return true;
        }

        /// <summary>The type that is built for a contract: the To type, else the contract itself.</summary>
        public Type ConcreteFor(Type contract) => ToContract || Concrete == null ? contract : Concrete;
    }

    /// <summary>The fluent binder returned by Bind, BindInstance and BindInterfaces*; every step returns the binder.</summary>
    public class ConcreteIdBinderGeneric<TContract>
    {
        internal readonly Binding Binding;

        internal ConcreteIdBinderGeneric(Binding binding) { Binding = binding; }

        public ConcreteIdBinderGeneric<TContract> WithId(object id) { Binding.Id = id; return this; }

        public ConcreteIdBinderGeneric<TContract> To<TConcrete>() where TConcrete : TContract => To(typeof(TConcrete));

        public ConcreteIdBinderGeneric<TContract> To(Type concrete)
        {
            Binding.ToContract = false;
            Binding.Concrete = concrete;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromInstance(TContract instance)
        {
            Binding.Source = BindSource.Instance;
            Binding.Instance = instance;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Source = BindSource.Method;
            Binding.Method = ctx => method(ctx);
            return this;
        }

        /// <summary>Hands on to the binding of the concrete type (by the same id), so both share one object.</summary>
        public ConcreteIdBinderGeneric<TContract> FromResolve() { Binding.Source = BindSource.Resolve; return this; }

        /// <summary>The first such component among the loaded scenes' GameObjects.</summary>
        public ConcreteIdBinderGeneric<TContract> FromComponentInHierarchy() { Binding.Source = BindSource.ComponentInHierarchy; return this; }

        public ConcreteIdBinderGeneric<TContract> AsSingle() { Binding.Scope = BindScope.Single; return this; }

        public ConcreteIdBinderGeneric<TContract> AsCached() { Binding.Scope = BindScope.Cached; return this; }

        public ConcreteIdBinderGeneric<TContract> AsTransient() { Binding.Scope = BindScope.Transient; return this; }

        public ConcreteIdBinderGeneric<TContract> WhenInjectedInto<T>() => WhenInjectedInto(typeof(T));

        public ConcreteIdBinderGeneric<TContract> WhenInjectedInto(params Type[] targets) { Binding.InjectedInto = targets; return this; }

        /// <summary>Builds the object when the container's bindings are done, not on first use.</summary>
        public ConcreteIdBinderGeneric<TContract> NonLazy() { Binding.NonLazy = true; return this; }
    }
}
