// Stand-in for Zenject's DiContainer: bindings, resolving, building and injecting objects, and prefabs on the Unity stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Objects that were already injected automatically, so a scene object bound FromInstance is not injected twice.</summary>
        static readonly ConditionalWeakTable<object, object> s_Injected = new ConditionalWeakTable<object, object>();

        readonly DiContainer _parent;
        readonly List<Binding> _bindings = new List<Binding>();
        readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public DiContainer() : this(null) { }

        public DiContainer(DiContainer parent)
        {
            _parent = parent;
            Bind<DiContainer>().FromInstance(this);
        }

        internal DiContainer CreateSubContainer() => new DiContainer(this);

        // ---- binding ----

        Binding NewBinding(IEnumerable<Type> contracts)
        {
            var b = new Binding();
            b.Contracts.AddRange(contracts);
            _bindings.Add(b);
            return b;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() => new ConcreteIdBinderGeneric<TContract>(NewBinding(new[] { typeof(TContract) }));

        public ConcreteIdBinderGeneric<TContract> BindInstance<TContract>(TContract instance) => Bind<TContract>().FromInstance(instance);

        /// <summary>Binds every interface of T (not T itself) to T.</summary>
        public ConcreteIdBinderGeneric<T> BindInterfacesTo<T>() => BindInterfaces<T>(false);

        /// <summary>Binds T and every interface of T to T.</summary>
        public ConcreteIdBinderGeneric<T> BindInterfacesAndSelfTo<T>() => BindInterfaces<T>(true);

        ConcreteIdBinderGeneric<T> BindInterfaces<T>(bool self)
        {
            var contracts = typeof(T).GetInterfaces().ToList();
            if (self) contracts.Insert(0, typeof(T));
            var binder = new ConcreteIdBinderGeneric<T>(NewBinding(contracts));
            binder.To(typeof(T));
            return binder;
        }

        /// <summary>Binds a factory class (a PlaceholderFactory) as one shared object built by the container.</summary>
        public ConcreteIdBinderGeneric<TFactory> BindFactory<TParam1, TValue, TFactory>() => Bind<TFactory>().AsCached();
        public ConcreteIdBinderGeneric<TFactory> BindFactory<TParam1, TParam2, TValue, TFactory>() => Bind<TFactory>().AsCached();
        public ConcreteIdBinderGeneric<TFactory> BindFactory<TParam1, TParam2, TParam3, TValue, TFactory>() => Bind<TFactory>().AsCached();

        // ---- resolving ----

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        public object Resolve(Type contract) => Resolve(new InjectContext { Container = this, MemberType = contract });

        Binding FindBinding(Type contract, object id, Type injectedInto, out DiContainer owner)
        {
            for (var c = this; c != null; c = c._parent)
            {
                // Later statements with a condition win over the plain ones, as the condition is the narrower match.
                var found = c._bindings.Where(b => b.Matches(contract, id, injectedInto)).OrderByDescending(b => b.InjectedInto != null).FirstOrDefault();
                // The first matching binding wins in this stub; Zenject instead throws when more
                // than one binding matches a request for a single object.
                if (found != null) { owner = c; return found; }
            }
            owner = null;
            return null;
        }

        public object Resolve(InjectContext context)
        {
            var binding = FindBinding(context.MemberType, context.Identifier, context.ObjectType, out var owner);
            if (binding != null) return owner.Provide(binding, context.MemberType, context);

            var element = CollectionElement(context.MemberType);
            if (element != null)
            {
                var all = ResolveAll(element, true);
                if (context.MemberType.IsArray)
                {
                    var array = Array.CreateInstance(element, all.Count);
                    for (int i = 0; i < all.Count; i++) array.SetValue(all[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var o in all) list.Add(o);
                return list;
            }

            if (context.Optional) return null;
            throw new ZenjectException("Unable to resolve '" + context.MemberType.FullName + "'"
                + (context.Identifier != null ? " with ID '" + context.Identifier + "'" : "")
                + (context.ObjectType != null ? " while building '" + context.ObjectType.FullName + "'" : ""));
        }

        static Type CollectionElement(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (!type.IsGenericType) return null;
            var def = type.GetGenericTypeDefinition();
            if (def == typeof(List<>) || def == typeof(IEnumerable<>) || def == typeof(IList<>) || def == typeof(IReadOnlyList<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        List<object> ResolveAll(Type contract, bool withParents)
        {
            var result = new List<object>();
            for (var c = this; c != null; c = withParents ? c._parent : null)
                foreach (var b in c._bindings.ToArray())
                    if (b.Contracts.Contains(contract))
                        result.Add(c.Provide(b, contract, new InjectContext { Container = c, MemberType = contract, Identifier = b.Id }));
            return result;
        }

        object Provide(Binding binding, Type contract, InjectContext context)
        {
            if (binding.Scope != BindScope.Transient && binding.HasCached) return binding.Cached;
            if (binding.Resolving) throw new ZenjectException("Circular dependency while resolving '" + contract.FullName + "'");
            binding.Resolving = true;
            object result;
            try
            {
                var concrete = binding.ConcreteFor(contract);
                switch (binding.Source)
                {
                    case BindSource.Instance:
                        result = binding.Instance;
                        InjectOnce(result);
                        break;
                    case BindSource.Method:
                        result = binding.Method(context);
                        break;
                    case BindSource.Resolve:
                        result = Resolve(new InjectContext { Container = this, MemberType = concrete, Identifier = binding.Id, ObjectType = context.ObjectType, Optional = context.Optional });
                        break;
                    case BindSource.ComponentInHierarchy:
                        result = Object.FindObjectsOfType(concrete, true).FirstOrDefault();
                        if (result == null && !context.Optional) throw new ZenjectException("No component of type '" + concrete.FullName + "' in the loaded scenes");
                        break;
                    default:
                        if (binding.Scope == BindScope.Single)
                        {
                            if (!_singletons.TryGetValue(concrete, out result))
                            {
                                result = Instantiate(concrete);
                                _singletons[concrete] = result;
                            }
                        }
                        else result = Instantiate(concrete);
                        break;
                }
            }
            finally { binding.Resolving = false; }

            if (binding.Scope != BindScope.Transient)
            {
                binding.Cached = result;
                binding.HasCached = true;
            }
            return result;
        }

        /// <summary>Injects the objects bound FromInstance and builds every NonLazy binding; called when the installers are done.</summary>
        public void ResolveRoots()
        {
            foreach (var b in _bindings.ToArray())
                if (b.Source == BindSource.Instance) InjectOnce(b.Instance);
            foreach (var b in _bindings.ToArray())
                if (b.NonLazy) Provide(b, b.Contracts[0], new InjectContext { Container = this, MemberType = b.Contracts[0], Identifier = b.Id });
        }

        /// <summary>The objects this container (not its parents) holds under a contract, for the lifecycle kernel.</summary>
        internal List<object> ResolveLocal(Type contract) => ResolveAll(contract, false);

        // ---- building and injecting ----

        public T Instantiate<T>() => (T)Instantiate(typeof(T), null);

        public object Instantiate(Type concrete) => Instantiate(concrete, null);

        /// <summary>Builds concrete through its [Inject] constructor (else its public one with the fewest parameters), then injects its members; extra arguments fill parameters of their type first.</summary>
        public object Instantiate(Type concrete, IEnumerable<object> extraArgs)
        {
            var args = extraArgs?.ToList() ?? new List<object>();
            // A Component type gets a new GameObject of its own in this stub; Zenject refuses to
            // build components through Instantiate and points to InstantiateComponent or the
            // prefab methods.
            if (typeof(Component).IsAssignableFrom(concrete))
            {
                var go = new GameObject(concrete.Name);
                var component = go.AddComponent(concrete);
                Inject(component, args);
                return component;
            }
            if (concrete.IsAbstract || concrete.IsInterface)
                throw new ZenjectException("Cannot build abstract type '" + concrete.FullName + "': bind it To a concrete type");

            var ctors = concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                ?? ctors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                ?? ctors.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            object instance;
            if (ctor == null) instance = Activator.CreateInstance(concrete);
            else
            {
                var values = ResolveParameters(ctor.GetParameters(), concrete, args);
                try { instance = ctor.Invoke(values); }
                catch (TargetInvocationException e) { throw new ZenjectException("Error while building '" + concrete.FullName + "'", e.InnerException); }
            }
            InjectMembers(instance, args);
            return instance;
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            InjectMembers(injectable, extraArgs?.ToList() ?? new List<object>());
            MarkInjected(injectable);
        }

        /// <summary>Injects every MonoBehaviour on the GameObject and below, active or not.</summary>
        internal void InjectGameObject(GameObject gameObject)
        {
            foreach (var mb in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                InjectOnce(mb);
        }

        static bool IsInjected(object o) => s_Injected.TryGetValue(o, out _);

        static void MarkInjected(object o)
        {
            if (o != null && !IsInjected(o)) s_Injected.Add(o, null);
        }

        void InjectOnce(object o)
        {
            if (o == null || o is Object uo && !uo || IsInjected(o)) return;
            MarkInjected(o);
            InjectMembers(o, new List<object>());
        }

        object[] ResolveParameters(ParameterInfo[] parameters, Type target, List<object> extraArgs)
        {
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var p = parameters[i];
                if (TakeExtra(extraArgs, p.ParameterType, out var extra)) { values[i] = extra; continue; }
                var attr = p.GetCustomAttribute<InjectAttribute>(true);
                var value = Resolve(new InjectContext
                {
                    Container = this, MemberType = p.ParameterType, Identifier = attr?.Id, ObjectType = target,
                    Optional = (attr != null && attr.Optional) || p.HasDefaultValue,
                });
                values[i] = value == null && p.HasDefaultValue ? p.DefaultValue : value;
            }
            return values;
        }

        static bool TakeExtra(List<object> extraArgs, Type type, out object value)
        {
            for (int i = 0; i < extraArgs.Count; i++)
            {
                var a = extraArgs[i];
                if (a == null ? !type.IsValueType : type.IsInstanceOfType(a))
                {
                    extraArgs.RemoveAt(i);
                    value = a;
                    return true;
                }
            }
            value = null;
            return false;
        }

        /// <summary>Fills [Inject] fields and properties, then calls [Inject] methods, base classes first.</summary>
        void InjectMembers(object instance, List<object> extraArgs)
        {
            var chain = new List<Type>();
            for (var t = instance.GetType(); t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);

            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Members))
                {
                    var attr = f.GetCustomAttribute<InjectAttribute>(true);
                    if (attr == null) continue;
                    var value = TakeExtra(extraArgs, f.FieldType, out var extra) ? extra
                        : Resolve(new InjectContext { Container = this, MemberType = f.FieldType, Identifier = attr.Id, Optional = attr.Optional, ObjectType = instance.GetType() });
                    if (value != null || !attr.Optional) f.SetValue(instance, value);
                }
                foreach (var p in t.GetProperties(Members))
                {
                    var attr = p.GetCustomAttribute<InjectAttribute>(true);
                    if (attr == null || !p.CanWrite) continue;
                    var value = TakeExtra(extraArgs, p.PropertyType, out var extra) ? extra
                        : Resolve(new InjectContext { Container = this, MemberType = p.PropertyType, Identifier = attr.Id, Optional = attr.Optional, ObjectType = instance.GetType() });
                    if (value != null || !attr.Optional) p.SetValue(instance, value);
                }
            }
            foreach (var t in chain)
            {
                foreach (var m in t.GetMethods(Members))
                {
                    if (!m.IsDefined(typeof(InjectAttribute), true)) continue;
                    var values = ResolveParameters(m.GetParameters(), instance.GetType(), extraArgs);
                    try { m.Invoke(instance, values); }
                    catch (TargetInvocationException e) { throw new ZenjectException("Error in [Inject] method " + t.Name + "." + m.Name, e.InnerException); }
                }
            }
        }

        // ---- prefabs on the Unity stand-in ----

        /// <summary>
        /// Clones the prefab under parent and injects every MonoBehaviour in the clone before it wakes. MonoInstallers in the clone
        /// install into a sub-container of their own (the prefab's context): it injects the clone, builds its NonLazy bindings, and once
        /// the clone is awake initializes its IInitializables; a kernel on the clone ticks its ITickables and disposes its IDisposables.
        /// </summary>
        public GameObject InstantiatePrefab(Object prefab, Transform parent)
        {
            var source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException("InstantiatePrefab was given no prefab");

            bool wasActive = source.activeSelf;
            source.SetActive(false);
            GameObject clone;
            try { clone = parent != null ? Object.Instantiate(source, parent) : Object.Instantiate(source); }
            finally { source.SetActive(wasActive); }

            var installers = clone.GetComponentsInChildren<MonoInstaller>(true);
            // Every MonoInstaller found in the clone installs into a new sub-container in this
            // stub; in Zenject, installers run only when they are listed on a context, such as a
            // GameObjectContext on the prefab.
            var container = installers.Length > 0 ? CreateSubContainer() : this;
            foreach (var installer in installers) InjectOnce(installer);
            container.RunInstallers(installers);
            container.InjectGameObject(clone);
            if (installers.Length > 0) container.Start(clone);

            clone.SetActive(wasActive);
            if (installers.Length > 0) container.Initialize();
            return clone;
        }

        public GameObject InstantiatePrefabResource(string resourcePath) => InstantiatePrefabResource(resourcePath, null);

        public GameObject InstantiatePrefabResource(string resourcePath, Transform parent)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null) throw new ZenjectException("No prefab resource at '" + resourcePath + "'");
            return InstantiatePrefab(prefab, parent);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parent)
        {
            var clone = InstantiatePrefab(prefab, parent);
            var component = clone.GetComponentInChildren<T>(true);
            if (component == null) throw new ZenjectException("Prefab '" + clone.name + "' has no component of type '" + typeof(T).FullName + "'");
            return component;
        }

        // ---- installing and the lifecycle ----

        internal void RunInstallers(IEnumerable<MonoInstaller> installers)
        {
            foreach (var installer in installers)
            {
                installer.Container = this;
                installer.InstallBindings();
            }
        }

        /// <summary>Injects the bound instances, builds NonLazy bindings and attaches the kernel that ticks and disposes them.</summary>
        internal void Start(GameObject host)
        {
            ResolveRoots();
            var kernel = host.GetComponent<ZenjectKernel>() ?? host.AddComponent<ZenjectKernel>();
            kernel.Container = this;
        }

        /// <summary>Calls Initialize on the IInitializables this container holds, once its objects are awake.</summary>
        internal void Initialize()
        {
            foreach (var i in ResolveLocal(typeof(IInitializable)).Distinct()) ((IInitializable)i).Initialize();
        }
    }
}
