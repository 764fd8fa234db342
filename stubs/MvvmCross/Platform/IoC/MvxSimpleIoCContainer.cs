// Stand-in for MvvmCross's MvxSimpleIoCContainer: registrations, lazy singletons and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace MvvmCross.Platform.IoC
{
    public class MvxSimpleIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public static IMvxIoCProvider Instance { get; private set; }

        /// <summary>
        /// Creates a new, empty container and makes it the one Mvx hands on to.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            // Replaces any earlier container, where MvvmCross's Initialize returns the existing
            // instance when one is already set.
            Instance = new MvxSimpleIoCContainer();
            return Instance;
        }

        public void RegisterSingleton<TInterface>(TInterface instance)
        {
            object value = instance;
            Register(typeof(TInterface), () => value);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor)
        {
            var singleton = new LazySingleton(typeof(TInterface), () => constructor());
            Register(typeof(TInterface), singleton.Get);
        }

        public void RegisterType<TInterface, TType>() where TType : TInterface
        {
            Register(typeof(TInterface), () => IoCConstruct(typeof(TType)));
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!TryResolve(type, out var resolved))
            {
                throw new MvxIoCResolveException("No registration for " + type.FullName);
            }
            return resolved;
        }

        public bool CanResolve<T>() => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_resolvers)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        public bool TryResolve<T>(out T resolved)
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = found ? (T)value : default(T);
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_resolvers)
            {
                _resolvers.TryGetValue(type, out resolver);
            }
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        public T IoCConstruct<T>() => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Uses the public constructor with the most parameters, each resolved from the container.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                throw new MvxIoCResolveException("No public constructor on " + type.FullName);
            }
            var arguments = constructor.GetParameters().Select(p =>
            {
                if (!TryResolve(p.ParameterType, out var argument))
                {
                    throw new MvxIoCResolveException($"Cannot construct {type.FullName}: no registration for {p.ParameterType.FullName} (parameter {p.Name})");
                }
                return argument;
            }).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_resolvers)
            {
                _resolvers[type] = resolver;
            }
        }

        private sealed class LazySingleton
        {
            private readonly Type _type;
            private readonly Func<object> _constructor;
            private object _value;
            private bool _created;
            private bool _creating;

            public LazySingleton(Type type, Func<object> constructor)
            {
                _type = type;
                _constructor = constructor;
            }

            public object Get()
            {
                lock (this)
                {
                    if (_created)
                    {
                        return _value;
                    }
                    if (_creating)
                    {
                        throw new MvxIoCResolveException("Circular dependency while constructing " + _type.FullName);
                    }
                    _creating = true;
                    try
                    {
                        _value = _constructor();
                        _created = true;
                    }
                    finally
                    {
                        _creating = false;
                    }
                    return _value;
                }
            }
        }
    }
}
