// Stand-in of Java.Interop's EventHelper (listener-backed events) and TypeManager (Java-to-managed type registrations).
using System;
using System.Collections.Generic;

namespace Java.Interop
{
    public static class EventHelper
    {
        // The first handler creates the implementor and sets it as the Java listener; later handlers join it.
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator,
            Action<TInterface> setListener, Action<TImplementor> add) where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl))
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        // When the last handler goes, the Java listener is unset and the implementor released.
        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty,
            Action<TInterface> unsetListener, Action<TImplementor> remove) where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl))
                return;
            remove(impl);
            if (!empty(impl))
                return;
            unsetListener(impl);
            implementor = null;
            impl.Dispose();
        }
    }

    public static class TypeManager
    {
        static readonly List<KeyValuePair<string, Converter<string, Type>>> packages = new List<KeyValuePair<string, Converter<string, Type>>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
                for (int i = 0; i < packages.Length; i++)
                    TypeManager.packages.Add(new KeyValuePair<string, Converter<string, Type>>(packages[i] + "/", lookups[i]));
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
                if (mapping.StartsWith(javaType + ":", StringComparison.Ordinal))
                    return mapping.Substring(javaType.Length + 1);
            return null;
        }

        internal static Type Lookup(string javaType)
        {
            lock (packages)
                foreach (var p in packages)
                    if (javaType.StartsWith(p.Key, StringComparison.Ordinal) && javaType.IndexOf('/', p.Key.Length) < 0 && p.Value(javaType) is Type t)
                        return t;
            return null;
        }
    }
}
