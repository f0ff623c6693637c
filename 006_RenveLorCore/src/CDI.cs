/*
 * Keeps one lazily created Unity container behind static helpers, so callers can register and
 * resolve services without holding the container. Every helper first calls GetInstance, which
 * creates the CDI and its container on first use and reuses them afterwards. Registrations made
 * through any helper are therefore visible to every later Resolve, so an interface must be
 * registered before it is resolved.
 */
using System;
using Unity;
using Unity.Lifetime;

namespace RenveLor.Core
{
    public partial class CDI
    {
        private static CDI instance;
        public UnityContainer Container
        {
            get;
            private set;
        }

        private CDI()
        {
            Container = new UnityContainer();
        }

        public static CDI GetInstance() {
            // On the first call there is no instance yet, so a new CDI is built and stored; every
            // later call returns that same object and its container.
            var cdi = instance ?? new CDI();
            instance = cdi;
            return cdi;
        }

        public static void RegisterType<TInterface, TType>() 
            where TInterface : class
            where TType : class, TInterface
        {
            GetInstance().Container.RegisterType<TInterface, TType>();
        }

        /// <summary>
        /// With a ContainerControlledLifetimeManager, Unity builds TType once for this registration
        /// and hands out that same object on each Resolve.
        /// </summary>
        public static void RegisterType<TInterface, TType>(ContainerControlledLifetimeManager cclm)
            where TInterface : class
            where TType : class, TInterface
        {
            GetInstance().Container.RegisterType<TInterface, TType>(cclm);
        }

        public static void RegisterInstance<TInterface>(TInterface instance)
            where TInterface : class
        {
            // The parameter shadows the static field named instance, so the caller's object is
            // registered here and the CDI itself is left untouched.
            GetInstance().Container.RegisterInstance(instance);
        }

        public static Boolean IsRegistered(Type type)
        {
            return GetInstance().Container.IsRegistered(type);
        }

        public static TInterface Resolve<TInterface>()
            where TInterface : class
        {
            return GetInstance().Container.Resolve<TInterface>();
        }
    }
}
