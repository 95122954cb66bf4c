/*
 * Keeps a registry of objects keyed by type and hands them to callbacks that ask for one to eight
 * types, whether or not those objects are registered yet. Install stores an object under its
 * concrete type or one of its interfaces and pushes it into a per-type UniRx Subject. Inject
 * builds, for each requested type, an observable over that same Subject, prefixed with the
 * already-registered object if any, and zips them so the callback runs once every type has a
 * value. Both paths create missing Subjects in the same dictionary, so a Subject made by a waiting
 * Inject is the one a later Install notifies.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Zenlanix.Tools
{
    public class InjectionCoordinator
    {
        #region Variables
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed coordinator.
        /// </summary>
        public static InjectionCoordinator Instance;

        /// <summary>
        /// Registered object per key type; the key is either the concrete type or an interface it
        /// implements, and only the first object installed under a key is kept.
        /// </summary>
        private Dictionary<Type, object>                _classes                = new Dictionary<Type, object>();
        /// <summary>
        /// One Subject per key type, created by whichever of Install or Inject touches the type
        /// first; registrations are pushed through it to pending Inject calls.
        /// </summary>
        private Dictionary<Type, Subject<object>>       _injectedSubjectsList   = new Dictionary<Type, Subject<object>>();
        #endregion

        #region Constructor
        public InjectionCoordinator()
        {
            Instance    = this;
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// With registerImplementor true the object is also reachable by its concrete type, not
        /// only by each interface it implements.
        /// </summary>
        public void InstallInterfaces(object obj, bool registerImplementor = false) { Internal_InstallInterfaces(obj, registerImplementor); }
        /// <summary>
        /// If interfaceReference is null or not implemented by obj, the object is keyed by its
        /// concrete type.
        /// </summary>
        public void Install(object obj, Type interfaceReference = null) { Internal_Install(obj, interfaceReference); }
        /// <summary>
        /// Removes the entries for obj's concrete type and all its interfaces.
        /// </summary>
        public void Uninstall(object obj) { Internal_Uninstall(obj); }

        /// <summary>
        /// Each overload waits until every listed type has been installed, then invokes the
        /// callback with the objects cast to those types.
        /// </summary>
        public void Inject<T1>(Action<T1> callback) where T1 : class                                                                                                                                                        { this.Internal_Inject(callback);  }
        public void Inject<T1, T2>(Action<T1, T2> callback) where T1 : class where T2 : class                                                                                                                               { this.Internal_Inject(callback);  }
        public void Inject<T1, T2, T3>(Action<T1, T2, T3> callback) where T1 : class where T2 : class where T3 : class                                                                                                       { this.Internal_Inject(callback);  }
        public void Inject<T1, T2, T3, T4>(Action<T1, T2, T3, T4> callback) where T1 : class where T2 : class where T3 : class where T4 : class                                                                             { this.Internal_Inject(callback); }
        public void Inject<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class                                                   { this.Internal_Inject(callback); }
        public void Inject<T1, T2, T3, T4, T5, T6>(Action<T1, T2, T3, T4, T5, T6> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class                         { this.Internal_Inject(callback); }
        public void Inject<T1, T2, T3, T4, T5, T6, T7>(Action<T1, T2, T3, T4, T5, T6, T7> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class { this.Internal_Inject(callback); }
        public void Inject<T1, T2, T3, T4, T5, T6, T7, T8>(Action<T1, T2, T3, T4, T5, T6, T7, T8> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class where T8 : class { this.Internal_Inject(callback); }
        #endregion

        #region Private Functions
        private void Internal_InstallInterfaces(object obj, bool registerImplementor = false)
        {
            // The concrete type is registered before the interfaces, so its Subject is notified
            // first.
            if(registerImplementor)
            {
                this.Internal_Install(obj);
            }

            // Each interface gets its own key; an interface already held by another object keeps
            // that object, because Internal_Install ignores existing keys.
            foreach (Type inter in obj.GetType().GetInterfaces())
            {
                this.Internal_Install(obj, inter);
            }
        }

        /// <summary>
        /// Entries are removed by key regardless of which object is stored under that key, so
        /// uninstalling one object also drops another object registered under a shared interface.
        /// </summary>
        private void Internal_Uninstall(object obj)
        {
            Type concreteType = obj.GetType();

            // The Subject is removed together with the registration, so a later Install or Inject
            // for this type creates a fresh Subject; observers still holding the removed one
            // receive nothing more.
            if (_classes.ContainsKey(concreteType))
            {
                _classes.Remove(concreteType);
                _injectedSubjectsList.Remove(concreteType);
            }

            // Subjects created by a pending Inject for a type that was never installed are not in
            // _classes and so stay in the dictionary.
            foreach (Type inter in obj.GetType().GetInterfaces())
            {
                if (_classes.ContainsKey(inter))
                {
                    _classes.Remove(inter);
                    _injectedSubjectsList.Remove(inter);
                }
            }
        }

        /// <summary>
        /// Resolves the key type, stores the object if the key is free, then notifies any Inject
        /// waiting on that key.
        /// </summary>
        private void Internal_Install(object obj, Type interfaceReference = null)
        {
            Type keyType  = obj.GetType();
            Subject<object> subject;
            // The loop only switches the key when interfaceReference is among obj's interfaces;
            // e.g. passing IDisposable for a class that does not implement it leaves keyType as
            // the concrete class.
            if (interfaceReference != null && keyType.GetInterfaces().Length > 0)
            {
                foreach (Type inter in keyType.GetInterfaces())
                {
                    if (inter == interfaceReference)
                    {
                        keyType = inter;
                        break;
                    }
                }
            }

            // First registration wins: a second object for the same key is silently ignored and no
            // notification is sent.
            if (_classes.ContainsKey(keyType))
            {
                return;
            }

            // The object is stored before OnNext, so a callback reacting to this notification that
            // calls Inject again already sees it in _classes.
            _classes.Add(keyType, obj);
            
            // A Subject may already exist because an earlier Inject asked for this type before
            // anything was installed.
            if (!_injectedSubjectsList.TryGetValue(keyType, out subject))
            {
                subject = new Subject<object>();
                _injectedSubjectsList.Add(keyType, subject);
            }
            
            // Pushes the object to every current subscriber; with no subscribers the value is
            // simply dropped, and later Inject calls get it from _classes instead.
            subject.OnNext(obj);
        }

        /// <summary>
        /// Single-type case needs no Zip: the callback runs on the first value the type's
        /// observable emits.
        /// </summary>
        private void Internal_Inject<T1>(Action<T1> callback) where T1 : class
        {
            // Emits immediately if the type is already registered, otherwise on the next Install
            // under that key.
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            
            // The Create block runs at once because Subscribe is called on it directly; its body
            // wires the inner subscription and returns an empty disposable.
            Observable.Create<Unit>(observer =>
            {
                t1.Subscribe(x =>
                {
                    // Completes the outer Unit stream before the callback; the inner subscription
                    // is not disposed by this.
                    observer.OnCompleted();
                    callback?.Invoke(x as T1);
                });
                
                // The inner subscription's disposable is discarded, so it lives as long as the
                // Subjects it is attached to.
                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Two-type case: Zip pairs the nth value of each stream and emits only when both streams
        /// have produced one.
        /// </summary>
        private void Internal_Inject<T1, T2>(Action<T1, T2> callback) where T1 : class where T2 : class
        {
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            IObservable<object> t2  = this.InjectObjectObservable<T2>().AsObservable();
            
            Observable.Create<Unit>(observer =>
            {
                // Example: IA is installed and IB is not; t1 emits A at once, t2 waits, then
                // Install of IB pushes B and Zip emits [A, B].
                Observable.Zip(t1, t2).Subscribe(x =>
                {
                    observer.OnCompleted();
                    // Zip yields a list in argument order, so index 0 is T1 and index 1 is T2;
                    // each cast succeeds because the object was keyed by that type or one of its
                    // interfaces.
                    callback?.Invoke(x[0] as T1, x[1] as T2);
                });

                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Same as the two-type case with three streams; Zip emits once each has produced a value.
        /// </summary>
        private void Internal_Inject<T1, T2, T3>(Action<T1, T2, T3> callback) where T1 : class where T2 : class where T3 : class
        {
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            IObservable<object> t2  = this.InjectObjectObservable<T2>().AsObservable();
            IObservable<object> t3  = this.InjectObjectObservable<T3>().AsObservable();
            
            Observable.Create<Unit>(observer =>
            {
                Observable.Zip(t1, t2, t3).Subscribe(x =>
                {
                    observer.OnCompleted();
                    callback?.Invoke(x[0] as T1, x[1] as T2, x[2] as T3);
                });

                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Same Zip pattern with four streams, indices 0 to 3 mapping to T1 to T4.
        /// </summary>
        private void Internal_Inject<T1, T2, T3, T4>(Action<T1, T2, T3, T4> callback) where T1 : class where T2 : class where T3 : class where T4 : class
        {
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            IObservable<object> t2  = this.InjectObjectObservable<T2>().AsObservable();
            IObservable<object> t3  = this.InjectObjectObservable<T3>().AsObservable();
            IObservable<object> t4  = this.InjectObjectObservable<T4>().AsObservable();
            
            Observable.Create<Unit>(observer =>
            {
                Observable.Zip(t1, t2, t3, t4).Subscribe(x =>
                {
                    observer.OnCompleted();
                    callback?.Invoke(x[0] as T1, x[1] as T2, x[2] as T3, x[3] as T4);
                });
                
                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Same Zip pattern with five streams.
        /// </summary>
        private void Internal_Inject<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class
        {
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            IObservable<object> t2  = this.InjectObjectObservable<T2>().AsObservable();
            IObservable<object> t3  = this.InjectObjectObservable<T3>().AsObservable();
            IObservable<object> t4  = this.InjectObjectObservable<T4>().AsObservable();
            IObservable<object> t5  = this.InjectObjectObservable<T5>().AsObservable();
            
            Observable.Create<Unit>(observer =>
            {
                Observable.Zip(t1, t2, t3, t4, t5).Subscribe(x =>
                {
                    observer.OnCompleted();
                    callback?.Invoke(x[0] as T1, x[1] as T2, x[2] as T3, x[3] as T4, x[4] as T5);
                });
                
                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Same Zip pattern with six streams.
        /// </summary>
        private void Internal_Inject<T1, T2, T3, T4, T5, T6>(Action<T1, T2, T3, T4, T5, T6> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class
        {
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            IObservable<object> t2  = this.InjectObjectObservable<T2>().AsObservable();
            IObservable<object> t3  = this.InjectObjectObservable<T3>().AsObservable();
            IObservable<object> t4  = this.InjectObjectObservable<T4>().AsObservable();
            IObservable<object> t5  = this.InjectObjectObservable<T5>().AsObservable();
            IObservable<object> t6  = this.InjectObjectObservable<T6>().AsObservable();
            
            Observable.Create<Unit>(observer =>
            {
                Observable.Zip(t1, t2, t3, t4, t5, t6).Subscribe(x =>
                {
                    observer.OnCompleted();
                    callback?.Invoke(x[0] as T1, x[1] as T2, x[2] as T3, x[3] as T4, x[4] as T5, x[5] as T6);
                });
                
                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Same Zip pattern with seven streams.
        /// </summary>
        private void Internal_Inject<T1, T2, T3, T4, T5, T6, T7>(Action<T1, T2, T3, T4, T5, T6, T7> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class
        {
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            IObservable<object> t2  = this.InjectObjectObservable<T2>().AsObservable();
            IObservable<object> t3  = this.InjectObjectObservable<T3>().AsObservable();
            IObservable<object> t4  = this.InjectObjectObservable<T4>().AsObservable();
            IObservable<object> t5  = this.InjectObjectObservable<T5>().AsObservable();
            IObservable<object> t6  = this.InjectObjectObservable<T6>().AsObservable();
            IObservable<object> t7  = this.InjectObjectObservable<T7>().AsObservable();
            
            Observable.Create<Unit>(observer =>
            {
                Observable.Zip(t1, t2, t3, t4, t5, t6, t7).Subscribe(x =>
                {
                    observer.OnCompleted();
                    callback?.Invoke(x[0] as T1, x[1] as T2, x[2] as T3, x[3] as T4, x[4] as T5, x[5] as T6, x[6] as T7);
                });
                
                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Same Zip pattern with eight streams, the largest arity offered.
        /// </summary>
        private void Internal_Inject<T1, T2, T3, T4, T5, T6, T7, T8>(Action<T1, T2, T3, T4, T5, T6, T7, T8> callback) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class where T8 : class
        {
            IObservable<object> t1  = this.InjectObjectObservable<T1>().AsObservable();
            IObservable<object> t2  = this.InjectObjectObservable<T2>().AsObservable();
            IObservable<object> t3  = this.InjectObjectObservable<T3>().AsObservable();
            IObservable<object> t4  = this.InjectObjectObservable<T4>().AsObservable();
            IObservable<object> t5  = this.InjectObjectObservable<T5>().AsObservable();
            IObservable<object> t6  = this.InjectObjectObservable<T6>().AsObservable();
            IObservable<object> t7  = this.InjectObjectObservable<T7>().AsObservable();
            IObservable<object> t8  = this.InjectObjectObservable<T8>().AsObservable();

            Observable.Create<Unit>(observer =>
            {
                Observable.Zip(t1, t2, t3, t4, t5, t6, t7, t8).Subscribe(x =>
                {
                    observer.OnCompleted();
                    callback?.Invoke(x[0] as T1, x[1] as T2, x[2] as T3, x[3] as T4, x[4] as T5, x[5] as T6, x[6] as T7, x[7] as T8);
                });
                
                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// Builds the per-type stream used by every Inject overload: the shared Subject, prefixed
        /// by the current registration when there is one.
        /// </summary>
        private IObservable<object> InjectObjectObservable<T>() where T : class
        {
            Subject<object> subject;
            // Creating the Subject here lets a later Install under this type push into the very
            // Subject this caller subscribes to.
            if (!_injectedSubjectsList.TryGetValue(typeof(T), out subject))
            {
                subject = new Subject<object>();
                _injectedSubjectsList.Add(typeof(T), subject);
            }

            object value;
            // Not yet registered: the caller gets the bare Subject and waits for the next OnNext
            // from Install.
            if (!_classes.TryGetValue(typeof(T), out value))
            {
                return subject;
            }

            // Already registered: StartWith emits the stored object on subscription, then any
            // later pushes on the Subject follow.
            return subject.StartWith(value);
        }
        #endregion
    }
}
