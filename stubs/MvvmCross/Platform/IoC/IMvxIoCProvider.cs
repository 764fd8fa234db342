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

        T Resolve<T>();

        bool CanResolve<T>();

        bool TryResolve<T>(out T resolved);

        T IoCConstruct<T>();

        object IoCConstruct(Type type);
    }
}
