// Stand-in for MvvmCross's IMvxIoCProvider (the IoC container contract).
using System;

namespace MvvmCross.Platform.IoC
{
    public interface IMvxIoCProvider
    {
        void RegisterSingleton<TInterface>(TInterface instance);

        /// <summary>Lazy singleton: the constructor runs on the first resolve.</summary>
        void RegisterSingleton<TInterface>(Func<TInterface> constructor);

        /// <summary>Each resolve constructs a new TType by constructor injection.</summary>
        void RegisterType<TInterface, TType>() where TType : TInterface;

        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface;

        T Resolve<T>();

        object Resolve(Type type);

        bool CanResolve<T>();

        bool CanResolve(Type type);

        bool TryResolve<T>(out T resolved);

        bool TryResolve(Type type, out object resolved);

        T IoCConstruct<T>();

        object IoCConstruct(Type type);
    }
}
