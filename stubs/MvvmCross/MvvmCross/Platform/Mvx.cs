// Stands in for MvvmCross (not served here): the static IoC entry point.
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; } = new MvxIoCProvider();

        public static T Resolve<T>() where T : class
        {
            return IoCProvider.Resolve<T>();
        }

        public static void RegisterType<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
        {
            IoCProvider.RegisterType<TInterface, TType>();
        }
    }
}
