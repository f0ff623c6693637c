// Stands in for MvvmCross (not served here): IoC container with new-per-resolve types,
// singletons, lazy singletons and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace MvvmCross.Platform.IoC
{
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();

        public bool CanResolve(Type type)
        {
            lock (resolvers)
            {
                return resolvers.ContainsKey(type);
            }
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (resolvers)
            {
                if (!resolvers.TryGetValue(type, out resolver))
                {
                    // An unregistered type throws InvalidOperationException here, whereas
                    // MvvmCross throws its own MvxIoCResolveException in this case.
                    throw new InvalidOperationException("Failed to resolve type " + type.FullName);
                }
            }
            return resolver();
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = CanResolve(typeof(T)) ? Resolve<T>() : null;
            return resolved != null;
        }

        public object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => p.IsOptional || CanResolve(p.ParameterType)))
                {
                    continue;
                }
                var arguments = parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            throw new InvalidOperationException("Failed to construct " + type.FullName + ": no constructor whose parameters can all be resolved");
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            RegisterType(typeof(TFrom), typeof(TTo));
        }

        public void RegisterType(Type tFrom, Type tTo)
        {
            Register(tFrom, () => IoCConstruct(tTo));
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            Register(typeof(TInterface), () => theObject);
        }

        public void RegisterSingleton(Type tInterface, Func<object> theConstructor)
        {
            var lazy = new Lazy<object>(theConstructor);
            Register(tInterface, () => lazy.Value);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (resolvers)
            {
                resolvers[type] = resolver;
            }
        }
    }
}
