/*
 * Resolves services by type and optional string key, and caches one instance per type/key pair.
 * Registration fills _implementationTable (a type mapped to its implementation, or null for
 * itself), _constructors and _factories. GetInstance picks the key's factory or the type's
 * default-key factory, invokes it, may inject dependencies, caches the result in _container and
 * fires any callbacks queued by OnInstanceCreated. Reflection factories call CreateInstance, which
 * resolves each constructor parameter through GetInstance, so dependencies become shared
 * default-slot instances. RemoveInstance, Unregister and Reset dispose cached instances and
 * destroy the game objects of Unity components.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Beltelio.Diagnostics;
using UnityEngine;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  Service locator class.
    /// </summary>
    public class ServiceLocator
    {
        /// <summary>
        /// Backing field for Current; it is created lazily on first read.
        /// </summary>
        private static ServiceLocator _sCurrent;

		/// <summary>
		/// Every ComponentConstructor built by GetConstructor receives this object.
		/// SetParentGameObject retargets the same object rather than replacing it, so constructors
		/// already handed out follow the new parent.
		/// </summary>
		private WeakReference _parentRef;

        #region Manipulation
        /// <summary>
        /// Constructor cache keyed by the concrete class type passed to GetConstructor, not by the
        /// interface it was registered under.
        /// </summary>
        private readonly Dictionary<Type, ConstructorInfo> _constructors
            = new Dictionary<Type, ConstructorInfo>();
        /// <summary>
        /// Created instances, keyed by type, then by key. The default-key slot holds what the
        /// keyless GetInstance overloads return.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, object>> _container
            = new Dictionary<Type, Dictionary<string, object>>();
        /// <summary>
        /// Parameterless factory delegates, keyed by type, then by key. A type's default-key entry
        /// is the fallback for any key that has no factory of its own.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Delegate>> _factories
            = new Dictionary<Type, Dictionary<string, Delegate>>();
        /// <summary>
        /// Maps each registered type to its implementation type; null means the type implements
        /// itself. GetInstance and IsRegistered treat a type as registered only if it is present
        /// here.
        /// </summary>
        private readonly Dictionary<Type, Type> _implementationTable
            = new Dictionary<Type, Type>();
        /// <summary>
        /// Callbacks from OnInstanceCreated, per type. They stay in the list and run after every
        /// new instance of that type, under any key.
        /// </summary>
        private readonly Dictionary<Type, List<Action>> _instanceNotifications
            = new Dictionary<Type, List<Action>>();
        #endregion

        private readonly object _syncRoot
            = new object();

        /// <summary>
        /// Random per-locator key for the unnamed slot. It is private, so callers reach it only
        /// through the keyless overloads or by passing a null or empty key to GetInstance.
        /// </summary>
        private readonly string _defaultKey
            = Guid.NewGuid().ToString();

        #region Constructor
        public ServiceLocator()
        {
        }
        #endregion

        #region Singleton
        /// <summary>
        /// Reused argument array for parameterless constructor calls in CreateInstance.
        /// </summary>
        private static readonly object[] _sEmptyParams
            = new object[0];

        /// <summary>
        ///  Gets or sets the serivce locator container.
        /// </summary>
        public static ServiceLocator Current
        {
            get {
                // Creates a locator on first access. Assigning Current replaces it for later
                // callers and does not dispose the previous locator's instances.
                return _sCurrent ?? (_sCurrent = new ServiceLocator());
            }
            set {
                _sCurrent = value;
            }
        }
        #endregion

        /// <summary>
        ///  Set the parent object.
        /// </summary>
        public void SetParentGameObject(GameObject parent)
        {
            // Keeps the first WeakReference and changes only its Target, so ComponentConstructors
            // that already hold _parentRef see the change. A constructor built while _parentRef
            // was still null received null and is not updated.
            if (_parentRef == null)
                _parentRef = new WeakReference(parent);
            else
                _parentRef.Target = parent;
        }

        /// <summary>
        ///  Return true if specified instance is in the container.
        /// </summary>
        public bool ContainsInstance<T>()
        {
            return ContainsInstance(typeof(T), null);
        }

        /// <summary>
        ///  Return true if specified instance is in the container.
        /// </summary>
        public bool ContainsInstance<T>(string key)
        {
            return ContainsInstance(typeof(T), key);
        }

        /// <summary>
        ///  Return true if specified instance is in the container.
        /// </summary>
        public bool ContainsInstance(Type type)
        {
            return ContainsInstance(type, null);
        }

        /// <summary>
        ///  Return true if specified instance is in the container.
        /// </summary>
        public bool ContainsInstance(Type type, string key)
        {
            // The lookup is by exact type, so an instance cached under an interface does not count
            // for its implementation class.
            if (!_container.ContainsKey(type))
            {
                return false;
            }

            // With no key, an instance under any key counts. For example, an instance stored only
            // under "a" makes ContainsInstance(type) true even though the default slot is empty.
            if (string.IsNullOrEmpty(key))
            {
                return (_container[type].Count > 0);
            }

            return (_container[type].ContainsKey(key));
        }

        /// <summary>
        ///  Return true if the specified type is registered to the service locator.
        /// </summary>
        public bool IsRegistered<T>()
        {
            return IsRegistered(typeof(T));
        }

        /// <summary>
        ///  Return true if the specified type and key is registered to the service locator.
        /// </summary>
        public bool IsRegistered<T>(string key)
        {
            return IsRegistered(typeof(T), key);
        }

        /// <summary>
        ///  Return true if the specified type is registered to the service locator.
        /// </summary>
        public bool IsRegistered(Type type)
        {
            // True for every kind of registration, including factory-only, keyed and
            // interface-to-class ones, because each of them adds the type here.
            return _implementationTable.ContainsKey(type);
        }

        /// <summary>
        ///  Return true if the specified type and key is registered to the service locator.
        /// </summary>
        public bool IsRegistered(Type type, string key)
        {
            if (!_implementationTable.ContainsKey(type))
            {
                return false;
            }

            // The key must be non-null, because Dictionary.ContainsKey rejects null. A type
            // registered without a key answers true only for the private default key.
            return _factories.ContainsKey(type) && _factories[type].ContainsKey(key);
        }

        /// <summary>
        ///  Register the specified implementation for the specified interface.
        /// </summary>
        public void Register<TInterface, TClass>()
            where TInterface : class
            where TClass : class
        {
            Register<TInterface, TClass>(false);
        }

        /// <summary>
        ///  Register the specified implementation for the specified interface.
        /// </summary>
        public void Register<TInterface, TClass>(bool createImmediately)
            where TInterface : class
            where TClass : class
        {
            Register(typeof(TInterface), typeof(TClass), createImmediately);
        }

        /// <summary>
        ///  Register the specified implementation for the specified interface.
        /// </summary>
        public void Register(Type interfaceType, Type classType)
        {
            Register(interfaceType, classType, false);
        }

        /// <summary>
        ///  Register the specified implementation for the specified interface.
        /// </summary>
        public void Register(Type interfaceType, Type classType, bool createImmediately)
        {
            lock (_syncRoot)
            {
                // Registering the same interface/class pair again changes nothing, because
                // RegisterFactory keeps an existing default factory. Only a different class for
                // the same interface throws.
                if (!_implementationTable.ContainsKey(interfaceType))
                {
                    _implementationTable.Add(interfaceType, classType);

                    // classType normally has no table entry of its own, so GetConstructor resolves
                    // the class's own constructor.
                    _constructors[classType] = GetConstructor(classType);
                }
                else if (_implementationTable[interfaceType] != classType)
                {
                    throw new InvalidOperationException(
                        string.Format("There's already a registered class type for '{0}'.", interfaceType)
                    );
                }

                // The default factory is keyed to the interface type. When it runs,
                // CreateInstance(interfaceType) misses the constructor cache, and GetConstructor
                // maps the interface to classType through _implementationTable.
                RegisterFactory(interfaceType);

                if (createImmediately)
                {
                    // Eager creation resolves constructor parameters now, so a missing dependency
                    // throws from Register.
                    GetInstance(interfaceType);
                }
            }
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        public void Register<TClass>()
            where TClass : class
        {
            Register<TClass>(false);
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        public void Register<TClass>(bool createImmediately)
            where TClass : class
        {
            Register(typeof(TClass), createImmediately);
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        public void Register(Type classType)
        {
            Register(classType, false);
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        public void Register(Type classType, bool createImmediately)
        {
            // An interface has no constructor to use on its own; the two-type overload gives it an
            // implementation.
            if (classType.IsInterface)
            {
                throw new ArgumentException("Interface type cannot be registered alone.");
            }

            lock (_syncRoot)
            {
                // This separates three states: already registered by this overload (repeat calls
                // are allowed), holding only a default factory (an error), or not registered yet.
                var factoryRegistered = _factories.ContainsKey(classType) &&
                                        _factories[classType].ContainsKey(_defaultKey);
                var ctorRegistered = _constructors.ContainsKey(classType);
                var registered = factoryRegistered && ctorRegistered;
                // A default factory without a cached constructor comes from a delegate
                // registration, or from a two-type registration that used this type as the service
                // type.
                var factoryRegisteredOnly = factoryRegistered && !ctorRegistered;

                if (registered)
                {
                    if (createImmediately)
                    {
                        GetInstance(classType);
                    }

                    return;
                }

                if (factoryRegisteredOnly)
                {
                    throw new InvalidOperationException(string.Format("Type '{0}' has already been registered.", classType));
                }

                // An existing entry, for example one left by a keyed delegate registration, is
                // kept as is.
                if (!_implementationTable.ContainsKey(classType))
                {
                    _implementationTable.Add(classType, null);
                }

                // This may overwrite a constructor cached when the class was registered as another
                // type's implementation; GetConstructor yields the same constructor in both cases.
                _constructors[classType] = GetConstructor(classType);

                RegisterFactory(classType);

                if (createImmediately)
                {
                    GetInstance(classType);
                }
            }
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        public void Register<TClass>(Func<TClass> factory, string key)
            where TClass : class
        {
            Register(factory, key, false);
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        public void Register<TClass>(Func<TClass> factory, string key, bool createImmediately)
            where TClass : class
        {
            Register(typeof(TClass), (Delegate)factory, key, createImmediately);
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        public void Register(Type classType, Func<object> factory, string key, bool createImmediately)
        {
            Register(classType, (Delegate)factory, key, createImmediately);
        }

        /// <summary>
        ///  Register the specified type factory.
        /// </summary>
        public void Register<TClass>(Func<TClass> factory)
            where TClass : class
        {
            Register(factory, false);
        }

        /// <summary>
        ///  Register the specified type factory.
        /// </summary>
        public void Register<TClass>(Func<TClass> factory, bool createImmediately)
            where TClass : class
        {
            Register(typeof(TClass), (Delegate)factory, createImmediately);
        }

        /// <summary>
        ///  Register the specified type factory.
        /// </summary>
        public void Register(Type classType, Func<object> factory)
        {
            Register(classType, factory, false);
        }

        /// <summary>
        ///  Register the specified type factory.
        /// </summary>
        public void Register(Type classType, Func<object> factory, bool createImmediately)
        {
            Register(classType, (Delegate)factory, createImmediately);
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        private void Register(Type classType, Delegate factory, bool createImmediately)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            lock (_syncRoot)
            {
                // A type has only one default-key factory. Reflection registration also occupies
                // that slot, so mixing it with a delegate default factory throws in either order.
                if (_factories.ContainsKey(classType) && _factories[classType].ContainsKey(_defaultKey))
                {
                    throw new InvalidOperationException(string.Format("Type '{0}' has already been registered.", classType));
                }

                // null marks the type as its own implementation.
                if (!_implementationTable.ContainsKey(classType))
                {
                    _implementationTable.Add(classType, null);
                }

                RegisterFactory(classType, _defaultKey, factory);

                if (createImmediately)
                {
                    GetInstance(classType);
                }
            }
        }

        /// <summary>
        ///  Register the specified type.
        /// </summary>
        private void Register(Type classType, Delegate factory, string key, bool createImmediately)
        {
            // The key must be non-null, because Dictionary rejects null keys. A keyed factory can
            // coexist with the type's default factory.
            lock (_syncRoot)
            {
                if (_factories.ContainsKey(classType) && _factories[classType].ContainsKey(key))
                {
                    throw new InvalidOperationException(
                        string.Format("Type '{0}' has already been registered for key '{1}'.", classType, key)
                    );
                }

                if (!_implementationTable.ContainsKey(classType))
                {
                    _implementationTable.Add(classType, null);
                }

                RegisterFactory(classType, key, factory);

                if (createImmediately)
                {
                    // Eager creation uses the same key, so the instance lands in that key's slot.
                    GetInstance(classType, key);
                }
            }
        }

        /// <summary>
        ///  Unregister all instances and registered factories.
        /// </summary>
        public void Reset()
        {
            // Instances are disposed before the maps are cleared, while every cached instance is
            // still reachable. Callbacks queued in _instanceNotifications are not cleared here.
            lock (this)
            {
                // Dispose all generated instances.
                DisposeInstances();

                // Unregister all.
                _container.Clear();

                _constructors.Clear();

                _implementationTable.Clear();

                _factories.Clear();
            }
        }

        /// <summary>
        ///  Dispose all runnning instnaces.
        /// </summary>
        private void DisposeInstances()
        {
            // Entries are not removed here; Reset clears _container afterwards.
            foreach (var pair in _container)
            {
                foreach (var obj in pair.Value.Values)
                {
                    DisposeInstance(obj);
                }
            }
        }

        /// <summary>
        ///  Destroy the specified object.
        /// </summary>
        private static void DisposeInstance(object inst)
        {
            // An object can be both. It is disposed first, and then its whole game object is
            // destroyed, not only the component. Unity applies Object.Destroy after the current
            // update.
            var disposable = inst as IDisposable;
            var component = inst as Component;

            if (disposable != null)
            {
                disposable.Dispose();
            }
            if (component != null)
            {
                UnityEngine.Object.Destroy(component.gameObject);
            }
        }

        /// <summary>
        ///  Unregister entry for specified type.
        /// </summary>
        public void Unregister<TClass>() where TClass : class
        {
            Unregister(typeof(TClass));
        }

        public void Unregister(Type type)
        {
            // Starts as the type itself, so a type that implements itself clears its own
            // constructor cache entry.
            var implType = type;

            if (_implementationTable.ContainsKey(type))
            {
                // For an interface registration this yields the implementation class, which is the
                // key Register used in the constructor cache.
                implType = _implementationTable[type] ?? type;
            }

            if (_container.ContainsKey(type))
            {
                foreach (var obj in _container[type].Values)
                {
                    DisposeInstance(obj);
                }

                _container.Remove(type);
            }

            // Removes the type's registration, the factories for all its keys and its pending
            // callbacks. Other service types mapped to the same class keep their registrations;
            // CreateInstance recomputes their constructor.
            _implementationTable.Remove(type);
            _factories.Remove(type);
            _constructors.Remove(implType);
            _instanceNotifications.Remove(type);
        }

        /// <summary>
        ///  Remove instance.
        /// </summary>
        public bool RemoveInstance<TClass>(TClass instance) where TClass : class
        {
            lock (_syncRoot)
            {
                // Uses the static type argument, so an instance cached under an interface must be
                // removed with that interface as TClass.
                var type = typeof(TClass);
                var removed = false;

                if (_container.ContainsKey(type))
                {
                    var dic = _container[type];
                    var removeKeys = new List<KeyValuePair<string, object>>();

                    // dictionary can't be removed while iterating.
                    foreach (var pair in dic)
                    {
                        // note: can't be compared by '=='
                        if (ReferenceEquals(pair.Value, instance))
                        {
                            removeKeys.Add(pair);
                        }
                    }

                    // The same object can sit under several keys when a factory returns a shared
                    // instance. It is disposed once and removed from every key.
                    if (removeKeys.Count > 0)
                    {
                        DisposeInstance(instance);
                        removed = true;
                    }

                    for (int i = 0, len = removeKeys.Count; i < len; i++)
                    {
                        var pair = removeKeys[i];
                        var key = pair.Key;

                        dic.Remove(key);

                        // Drops the key's factory too. Later requests for that key fall back to
                        // the default factory. If the default key's factory was the one removed,
                        // requests that have no factory of their own throw ActivationException.
                        if (_factories.ContainsKey(type) && _factories[type].ContainsKey(key))
                        {
                            _factories[type].Remove(key);
                        }
                    }
                }

                return removed;
            }
        }

        /// <summary>
        ///  Remove instance.
        /// </summary>
        public bool RemoveInstance<TClass>(string key) where TClass : class
        {
            return RemoveInstance(typeof(TClass), key);
        }

        /// <summary>
        ///  Remove instance.
        /// </summary>
        public bool RemoveInstance(Type type, string key)
        {
            lock (_syncRoot)
            {
                var removed = false;

                // The key is used as given; unlike GetInstance, an empty key does not mean the
                // default slot.
                if (_container.ContainsKey(type) && _container[type].ContainsKey(key))
                {
                    var instance = _container[type][key];

                    DisposeInstance(instance);

                    removed = true;

                    _container[type].Remove(key);
                }

                // The key's factory is removed even when no instance existed, so the key loses its
                // registration either way.
                if (_factories.ContainsKey(type))
                {
                    _factories[type].Remove(key);
                }

                return removed;
            }
        }

        /// <summary>
        ///  Gets service object instance.
        /// </summary>
        public T GetInstance<T>() where T : class
        {
            // Keyless requests share the default slot, so repeated calls return the same instance.
            return GetInstance<T>(_defaultKey);
        }

        /// <summary>
        ///  Gets service object instance.
        /// </summary>
        public T GetInstance<T>(string key) where T : class
        {
            return (T)GetInstance(typeof(T), key);
        }

        /// <summary>
        ///  Gets service object instance.
        /// </summary>
        public object GetInstance(Type type)
        {
            return GetInstance(type, _defaultKey);
        }

        /// <summary>
        ///  Gets service object instance.
        /// </summary>
        public object GetInstance(Type type, string key)
        {
            // The lock is held for the whole resolution. C# lock is reentrant, so factories and
            // CreateInstance can resolve dependencies through GetInstance on the same thread.
            lock (_syncRoot)
            {
                // Null or empty keys map to the default slot, the one the keyless overloads use.
                if (string.IsNullOrEmpty(key))
                {
                    key = _defaultKey;
                }

                Dictionary<string, object> dic;
                var registered = _implementationTable.ContainsKey(type);
                var contained = _container.ContainsKey(type);

                // A type's instance map is created on its first request, and only for types in
                // _implementationTable; any other type throws ActivationException.
                if (contained)
                {
                    dic = _container[type];
                }
                else if (registered)
                {
                    dic = new Dictionary<string, object>();
                    _container[type] = dic;
                }
                else
                {
                    throw new ActivationException(
                        string.Format("Type '{0}' is not registered.", type)
                    );
                }

                // Each type/key pair is created once, and later calls return the cached object
                // until it is removed.
                if (dic.ContainsKey(key))
                {
                    return dic[key];
                }

                Delegate factory = null;

                if (_factories.ContainsKey(type))
                {
                    // A key without its own factory falls back to the default factory. After
                    // Register<Foo>(), GetInstance<Foo>("a") builds a second Foo and caches it
                    // under "a", separate from the keyless instance.
                    if (_factories[type].ContainsKey(key))
                    {
                        factory = _factories[type][key];
                    }
                    else if (_factories[type].ContainsKey(_defaultKey))
                    {
                        factory = _factories[type][_defaultKey];
                    }
                }

                if (factory == null)
                {
                    throw new ActivationException(
                    string.Format("There is no factory or available constructor for type '{0}'", type)
                    );
                }

                // Every stored factory is parameterless, so DynamicInvoke gets no arguments.
                var inst = factory.DynamicInvoke(null);

                if (object.ReferenceEquals(null, inst))
                {
                    throw new ActivationException("Factory returns null reference.");
                }

                var generatedType = inst.GetType();

                // Injection runs only when the requested type carries InjectableAttribute,
                // including an inherited one, and the created object does not implement
                // IInjectable.
                if (!typeof(IInjectable).IsAssignableFrom(generatedType) &&
                    Attribute.IsDefined(type, typeof(InjectableAttribute), true))
                {
                    Injector.InjectDependencies(inst);
                }

                // The instance is stored only after a non-null result and after injection. If the
                // factory or injection throws, nothing is cached for this key.
                dic.Add(key, inst);

                // Callbacks run after caching, so a callback that requests the same key gets this
                // instance rather than a new one.
                if (_instanceNotifications.ContainsKey(type))
                {
                    var list = _instanceNotifications[type];

                    foreach (var action in list)
                    {
                        action();
                    }
                }

                return inst;
            }
        }

        /// <summary>
        ///  Gets all instance sof the specified type.
        /// </summary>
        public T[] GetAllInstances<T>() where T : class
        {
            return GetAllInstances<T>(typeof(T));
        }

        /// <summary>
        ///  Gets all instance sof the specified type.
        /// </summary>
        public object[] GetAllInstances(Type type)
        {
            return GetAllInstances<object>(type);
        }

        /// <summary>
        ///  Gets all instance sof the specified type.
        /// </summary>
        private TOut[] GetAllInstances<TOut>(Type type)
        {
            // Forces one instance for each factory key before collecting. Instances under keys
            // that fell back to the default factory are included only if they were already cached.
            lock (_factories)
            {
                if (_factories.ContainsKey(type))
                {
                    foreach (var pair in _factories[type])
                    {
                        GetInstance(type, pair.Key);
                    }
                }
            }

            TOut[] results;

            // The result follows Dictionary enumeration order, which is not guaranteed to match
            // creation order.
            if (_container.ContainsKey(type))
            {
                results = new TOut[_container[type].Count];
                var i = 0;
                foreach (var inst in _container[type].Values)
                {
                    results[i] = (TOut)inst;
                    i++;
                }
            }
            else
            {
                results = new TOut[0];
            }

            return results;
        }

        /// <summary>
        ///  Gets all created instances of the specified type.
        /// </summary>
        public T[] GetAllCreatedInstances<T>() where T : class
        {
            return GetAllCreatedInstances<T>(typeof(T));
        }

        /// <summary>
        /// Gets all created instances of the specified type.
        /// </summary>
        public object[] GetAllCreatedInstances(Type type)
        {
            return GetAllCreatedInstances<object>(type);
        }

        /// <summary>
        /// Gets all created instances of the specified type.
        /// </summary>
        private TOut[] GetAllCreatedInstances<TOut>(Type type)
        {
            // Collects the same set as GetAllInstances without invoking any factory; the array is
            // empty when nothing of this type has been created.
            TOut[] results;

            if (_container.ContainsKey(type))
            {
                results = new TOut[_container[type].Count];
                var i = 0;
                foreach (var inst in _container[type].Values)
                {
                    results[i] = (TOut)inst;
                    i++;
                }
            }
            else
            {
                results = new TOut[0];
            }

            return results;
        }

        /// <summary>
        ///  Registers the default factory method for the specified type.
        /// </summary>
        private void RegisterFactory(Type type)
        {
            // Registers a reflection-based factory under the default key.
            RegisterFactory(type, _defaultKey);
        }

        /// <summary>
        ///  Registers the default factory method for the specified type.
        /// </summary>
        private void RegisterFactory(Type type, string key)
        {
            RegisterFactory(type, key, null);
        }

        /// <summary>
        ///  Registers the factory method for the specified type.
        /// </summary>
        private void RegisterFactory(Type type, string key, Delegate factory)
        {
            // A null factory means construction by reflection. The lambda captures the type, and
            // the constructor is looked up when GetInstance runs it, not at registration.
            if (factory == null)
            {
                factory = new Func<object>(() => CreateInstance(type));
            }

            if (_factories.ContainsKey(type))
            {
                var dic = _factories[type];

                // The first registration wins and an existing factory for this key is kept
                // silently; this is what lets repeated reflection registrations succeed.
                if (dic.ContainsKey(key))
                {
                    // already registered.
                    return;
                }

                dic.Add(key, factory);
            }
            else
            {
                _factories.Add(type, new Dictionary<string, Delegate> { { key, factory } });
            }
        }

        /// <summary>
        ///  Register action to call when the instance of given class is created.
        /// </summary>
        public void OnInstanceCreated(Type type, Action action)
        {
            Dbg.Assert(action != null, "Action should not be null.");

            // If an instance exists under any key, the action runs once at once and is not queued.
            // Otherwise it is queued and runs after each later creation of this type.
            if (ContainsInstance(type))
            {
                action();
            }
            else
            {
                if (!_instanceNotifications.ContainsKey(type))
                {
                    _instanceNotifications.Add(type, new List<Action>());
                }

                _instanceNotifications[type].Add(action);
            }
        }

        /// <summary>
        ///  Creates instance of given class.
        /// </summary>
        private object CreateInstance(Type type)
        {
            ConstructorInfo ctor;

            // Interface registrations miss the cache, because constructors are cached under the
            // class type. GetConstructor then resolves the class through _implementationTable on
            // each call.
            if (!_constructors.TryGetValue(type, out ctor))
            {
                ctor = GetConstructor(type);
            }

            var parameters = ctor.GetParameters();

            // optimization.
            if (parameters.Length == 0)
            {
                return ctor.Invoke(_sEmptyParams);
            }

            // Arguments are placed by parameter position. Each one comes from the default slot of
            // its parameter type, so every consumer shares one instance per dependency type. An
            // unregistered parameter type throws ActivationException.
            var args = new object[parameters.Length];

            foreach (var p in parameters)
            {
                args[p.Position] = GetInstance(p.ParameterType);
            }

            return ctor.Invoke(args);
        }

        /// <summary>
        ///  Gets preferable constructor.
        /// </summary>
        /// <param name="classType"> Type of class. </param>
        private ConstructorInfo GetConstructor(Type classType)
        {
            // Accepts a registered service type, mapped to its implementation, or a class type
            // used directly.
            Type implType = classType;
            if (_implementationTable.ContainsKey(classType))
            {
                implType = _implementationTable[classType] ?? classType;
            }

            // Unity components are not created through their constructors. Component subclasses
            // therefore get a ComponentConstructor built from the implementation type and the
            // locator's parent WeakReference as it is now.
            if (implType.IsSubclassOf(typeof(Component)))
            {
                return new ComponentConstructor(implType, _parentRef);
            }

            // GetConstructors with no binding flags returns only public instance constructors.
            var constructors = implType.GetConstructors();

            var candidateCtors = new List<ConstructorInfo>();
            var preferredCtorFound = false;
            foreach (var ctor in constructors)
            {
                if (ctor.Name == ".cctor") continue;
                if (!ctor.IsPublic) continue;
                // Once a constructor marked PreferredConstructor is seen, unmarked ones are
                // skipped; unmarked ones seen earlier are dropped by the Clear below.
                if (preferredCtorFound && !Attribute.IsDefined(ctor, typeof(PreferredConstructorAttribute))) continue;
                if (!preferredCtorFound && Attribute.IsDefined(ctor, typeof(PreferredConstructorAttribute)))
                {
                    preferredCtorFound = true;
                    candidateCtors.Clear();
                }

                candidateCtors.Add(ctor);
            }

            // Exactly one candidate is required. For example, public Foo() and Foo(IBar) with no
            // attribute give two and throw. Marking Foo(IBar) as preferred leaves only it, and
            // marking both throws.
            if (candidateCtors.Count != 1)
            {
                throw new ActivationException("zero or more than one valid constructors have been found.");
            }

            return candidateCtors[0];
        }
    }
}
