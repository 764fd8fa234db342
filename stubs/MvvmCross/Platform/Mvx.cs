// Stand-in for MvvmCross's static Mvx: the IoC entry points, handed on to the current container.
using System;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        /// <summary>
        /// The container set by MvxSimpleIoCContainer.Initialize(); one is created on first use if none was.
        /// </summary>
        internal static IMvxIoCProvider Provider => MvxSimpleIoCContainer.Instance ?? MvxSimpleIoCContainer.Initialize();

        public static T Resolve<T>() => Provider.Resolve<T>();

        public static bool CanResolve<T>() => Provider.CanResolve<T>();

        public static bool TryResolve<T>(out T resolved) => Provider.TryResolve(out resolved);

        public static void RegisterSingleton<TInterface>(TInterface instance) => Provider.RegisterSingleton(instance);

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) => Provider.RegisterSingleton(constructor);

        public static void RegisterType<TInterface, TType>() where TType : TInterface => Provider.RegisterType<TInterface, TType>();

        public static object IocConstruct(Type type) => Provider.IoCConstruct(type);
    }
}
