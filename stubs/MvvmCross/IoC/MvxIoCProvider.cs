// Stands in for MvvmCross's IoC container (Mvx.IoCProvider, constructor injection, lazy singletons).
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; internal set; }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>();
        bool CanResolve(Type type);
        T Resolve<T>();
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved);
        void RegisterSingleton<T>(T instance) where T : class;
        void RegisterSingleton<T>(Func<T> factory) where T : class;
        void RegisterSingleton(Type type, Func<object> factory);
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : class, TInterface;
        void RegisterType<TInterface, TType>() where TType : class, TInterface;
        T IoCConstruct<T>();
        object IoCConstruct(Type type);
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();

        // Makes a fresh container the one Mvx.IoCProvider answers with.
        public static IMvxIoCProvider Initialize()
        {
            var provider = new MvxIoCProvider();
            provider.RegisterSingleton<IMvxIoCProvider>(provider);
            Mvx.IoCProvider = provider;
            return provider;
        }

        public bool CanResolve<T>() => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (resolvers)
                return resolvers.ContainsKey(type);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            // A type with nothing registered throws InvalidOperationException in this stub, where
            // MvvmCross's container throws its MvxIoCResolveException.
            if (!TryResolve(type, out var resolved))
                throw new InvalidOperationException($"Nothing is registered for {type.FullName}");
            return resolved;
        }

        public bool TryResolve<T>(out T resolved)
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = found ? (T)value : default;
            return found;
        }

        private bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (resolvers)
                resolvers.TryGetValue(type, out resolver);
            // The factory runs outside the lock: it may resolve other types.
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (resolvers)
                resolvers[type] = resolver;
        }

        public void RegisterSingleton<T>(T instance) where T : class => Register(typeof(T), () => instance);

        public void RegisterSingleton<T>(Func<T> factory) where T : class => RegisterSingleton(typeof(T), () => factory());

        public void RegisterSingleton(Type type, Func<object> factory)
        {
            var lazy = new Lazy<object>(factory);
            Register(type, () => lazy.Value);
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : class, TInterface
            => RegisterSingleton(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public void RegisterType<TInterface, TType>() where TType : class, TInterface
            => Register(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public T IoCConstruct<T>() => (T)IoCConstruct(typeof(T));

        // Uses the public constructor with the most parameters that can all be resolved.
        public object IoCConstruct(Type type)
        {
            // MvvmCross takes the constructor with the most parameters and throws if one of them
            // cannot be resolved; this stub instead falls back to a shorter constructor whose
            // parameters all resolve or have defaults.
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
            var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType) || p.HasDefaultValue));
            if (constructor == null)
            {
                var missing = constructors.SelectMany(c => c.GetParameters()).FirstOrDefault(p => !p.HasDefaultValue && !CanResolve(p.ParameterType))?.ParameterType;
                throw new InvalidOperationException($"Cannot construct {type.FullName}: nothing is registered for {missing?.FullName ?? "a public constructor"}");
            }
            var arguments = constructor.GetParameters().Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
            return constructor.Invoke(arguments);
        }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<(Type Implementation, Type[] Services)> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => (t, t.GetInterfaces()));

        // One instance per type, made on first resolve under any of its interfaces.
        public static void RegisterAsLazySingleton(this IEnumerable<(Type Implementation, Type[] Services)> pairs)
        {
            var ioc = Mvx.IoCProvider;
            foreach (var (implementation, services) in pairs)
            {
                var instance = new Lazy<object>(() => ioc.IoCConstruct(implementation));
                foreach (var service in services)
                    ioc.RegisterSingleton(service, () => instance.Value);
            }
        }
    }
}
