// Stand-in of the Java VM behind JNI: a table of handles to Java-side objects; calls go by Java class, method name and
// signature to the managed stand-in registered for the class ([JavaClass]), or to a managed peer's override found through
// its [Register(name, signature, connector)] (as Android callable wrappers do).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Android.Runtime;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    // A Java class object; StandIn is null for a class nothing here implements.
    internal sealed class JavaClass
    {
        public JavaClass(string name, Type standIn) { Name = name; StandIn = standIn; }
        public string Name { get; }
        public Type StandIn { get; }
    }

    internal static unsafe class Jvm
    {
        sealed class Entry { public object Value; public Java.Lang.Object Peer; public int Refs; }
        sealed class Member { public string Name, Signature; public MemberInfo Info; }
        // An instance of the Java class generated for a managed type, until the managed peer is bound to it.
        sealed class Acw { public string Name; }

        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, Entry> entries = new Dictionary<IntPtr, Entry>();
        static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<string, IntPtr> memberIds = new Dictionary<string, IntPtr>();
        static readonly Dictionary<IntPtr, Member> members = new Dictionary<IntPtr, Member>();
        static readonly Dictionary<(Type, string, string), MethodBase> methods = new Dictionary<(Type, string, string), MethodBase>();
        static readonly Dictionary<(Type, string, string), Delegate> handlers = new Dictionary<(Type, string, string), Delegate>();
        static readonly Dictionary<string, List<Type>> managed = new Dictionary<string, List<Type>>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        static Dictionary<string, Type> standIns;
        static long next = 0x1000;

        // References: one handle per Java-side object, counted; an object with a managed peer stays while the peer does.
        internal static IntPtr NewRef(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            if (value is Java.Lang.Object peer)
                return AddRef(peer.Handle);
            lock (gate)
            {
                // An object already in the table gets its existing handle with the count raised,
                // so equal handles mean the same object here; JNI makes no such promise, and
                // comparing references there needs IsSameObject.
                if (handles.TryGetValue(value, out var h))
                    entries[h].Refs++;
                else
                    Add(value, null);
                return handles[value];
            }
        }

        static IntPtr Add(object value, Java.Lang.Object peer)
        {
            var h = (IntPtr)(next += 8);
            entries[h] = new Entry { Value = value, Peer = peer, Refs = 1 };
            handles[value] = h;
            return h;
        }

        internal static IntPtr AddRef(IntPtr h)
        {
            if (h != IntPtr.Zero)
                lock (gate)
                    Get(h).Refs++;
            return h;
        }

        internal static void DeleteRef(IntPtr h)
        {
            lock (gate)
            {
                if (h == IntPtr.Zero || !entries.TryGetValue(h, out var e) || --e.Refs > 0 || e.Peer != null || e.Value is JavaClass)
                    return;
                entries.Remove(h);
                handles.Remove(e.Value);
            }
        }

        /// <summary>
        /// A deleted or unknown handle throws here, whereas JNI's behaviour on such a reference is
        /// undefined.
        /// </summary>
        static Entry Get(IntPtr h) => entries.TryGetValue(h, out var e) ? e : throw new InvalidOperationException($"JNI handle 0x{h:x} is not a live reference");

        internal static object Value(IntPtr h)
        {
            if (h == IntPtr.Zero)
                return null;
            lock (gate)
                return Get(h).Value;
        }

        static Java.Lang.Object PeerOf(object value)
        {
            if (value is Java.Lang.Object peer)
                return peer;
            lock (gate)
                return value != null && handles.TryGetValue(value, out var h) ? entries[h].Peer : null;
        }

        // Peers: a managed object made with new is its own Java-side object; a binding's peer is bound by SetHandle.
        internal static IntPtr NewPeerObject(Java.Lang.Object peer)
        {
            lock (gate)
                return handles.TryGetValue(peer, out var h) ? h : Add(peer, peer);
        }

        internal static void Bind(Java.Lang.Object peer, IntPtr h, JniHandleOwnership transfer)
        {
            lock (gate)
            {
                var e = Get(h);
                if (e.Value is Acw)
                {
                    handles.Remove(e.Value);
                    e.Value = peer;
                    handles[peer] = h;
                }
                e.Peer ??= peer;
                if (transfer == JniHandleOwnership.DoNotTransfer)
                    e.Refs++;
            }
        }

        internal static void Unbind(Java.Lang.Object peer, IntPtr h)
        {
            lock (gate)
            {
                if (h == IntPtr.Zero || !entries.TryGetValue(h, out var e))
                    return;
                if (e.Peer == peer)
                    e.Peer = null;
                DeleteRef(h);
            }
        }

        internal static object GetObject(IntPtr h, JniHandleOwnership transfer, Type wanted)
        {
            if (h == IntPtr.Zero)
                return null;
            Java.Lang.Object peer;
            lock (gate)
                peer = Get(h).Peer;
            if (wanted.IsInstanceOfType(peer))
            {
                if (transfer != JniHandleOwnership.DoNotTransfer)
                    DeleteRef(h);
                return peer;
            }
            var type = WrapperType(Value(h), wanted);
            var ctor = type.GetConstructor(All & ~BindingFlags.Static, new[] { typeof(IntPtr), typeof(JniHandleOwnership) })
                ?? throw new MissingMethodException($"{type} has no (IntPtr, JniHandleOwnership) constructor");
            return Invoke(ctor, null, new object[] { h, transfer });
        }

        // The managed type that wraps a Java object: the binding registered for its class (or a superclass), else the wanted type.
        static Type WrapperType(object value, Type wanted)
        {
            foreach (var name in JavaNames(value))
                foreach (var t in new[] { TypeManager.Lookup(name) }.Concat(ManagedTypes(name)))
                    if (t != null && wanted.IsAssignableFrom(t) && Instantiable(t) is Type i)
                        return i;
            return Instantiable(wanted) ?? throw new InvalidCastException($"No managed type wraps Java {ClassName(value)} as {wanted}");
        }

        // Interfaces and abstract classes are wrapped by their invokers.
        static Type Instantiable(Type t)
        {
            if (t.IsInterface)
                return t.GetCustomAttribute<RegisterAttribute>()?.Connector is string invoker && invoker != "" ? t.Assembly.GetType(invoker.Replace('/', '+')) : null;
            return t.IsAbstract ? t.Assembly.GetType(t.FullName + "Invoker") : t;
        }

        static List<Type> ManagedTypes(string javaName)
        {
            lock (gate)
            {
                if (!managed.ContainsKey(javaName))
                    Scan();
                return managed.TryGetValue(javaName, out var list) ? list : new List<Type>();
            }
        }

        // Finds the managed types registered under Java names in the assemblies built against this one, as the runtime does at start.
        static void Scan()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!scanned.Add(a) || a != typeof(Jvm).Assembly && a.GetReferencedAssemblies().All(n => n.Name != "Mono.Android"))
                    continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (t.GetCustomAttribute<RegisterAttribute>(false) is RegisterAttribute r)
                        (managed.TryGetValue(r.Name, out var list) ? list : managed[r.Name] = new List<Type>()).Add(t);
                a.GetType("Java.Interop.__TypeRegistrations")?.GetMethod("RegisterPackages", All, Type.EmptyTypes)?.Invoke(null, null);
            }
        }

        // A Java-side object as a managed value of the given type, and back.
        internal static object ToManaged(object value, Type type) =>
            value == null || !typeof(IJavaObject).IsAssignableFrom(type) ? value : GetObject(NewRef(value), JniHandleOwnership.TransferLocalRef, type);

        internal static object JavaValue(object managed) => managed is Java.Lang.Object o ? Value(o.Handle) : managed;

        // Classes and members.
        internal static IntPtr FindClass(string name)
        {
            lock (gate)
            {
                // An unknown class name still gets a class object, with a null StandIn, where
                // JNI's FindClass would fail with NoClassDefFoundError; the failure comes later
                // from Missing, when a member or an allocation is asked for.
                if (!classes.TryGetValue(name, out var c))
                {
                    standIns ??= typeof(Jvm).Assembly.GetTypes().Where(t => t.IsDefined(typeof(JavaClassAttribute)))
                        .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().Name);
                    classes[name] = c = new JavaClass(name, standIns.TryGetValue(name, out var s) ? s : null);
                }
                return NewRef(c);
            }
        }

        internal static JavaClass ClassOf(IntPtr h) => (JavaClass)Value(h);

        internal static IntPtr MemberId(IntPtr cls, string name, string signature, bool field)
        {
            var c = ClassOf(cls);
            string key = $"{c.Name} {name} {signature}";
            lock (gate)
            {
                if (memberIds.TryGetValue(key, out var id))
                    return id;
                MemberInfo info = c.StandIn == null ? null : field ? FindField(c.StandIn, name) : FindMethod(c.StandIn, name, signature);
                members[id = (IntPtr)(next += 8)] = new Member { Name = name, Signature = signature, Info = info ?? throw Missing(c.Name, name, signature) };
                return memberIds[key] = id;
            }
        }

        static Member MemberOf(IntPtr id)
        {
            lock (gate)
                return members.TryGetValue(id, out var m) ? m : throw new InvalidOperationException($"0x{id:x} is not a JNI method or field id");
        }

        internal static object Call(IntPtr obj, IntPtr method, JValue* args, bool virtualCall)
        {
            var m = MemberOf(method);
            return Dispatch(Value(obj), m.Name, m.Signature, Args(m.Signature, args), virtualCall);
        }

        internal static object CallStatic(IntPtr method, JValue* args)
        {
            var m = MemberOf(method);
            return Invoke((MethodBase)m.Info, null, Args(m.Signature, args));
        }

        internal static object StaticField(IntPtr field) => ((FieldInfo)MemberOf(field).Info).GetValue(null);

        internal static FieldInfo Field(string encodedMember, object target)
        {
            string name = encodedMember.Substring(0, encodedMember.IndexOf('.'));
            return FindField(target.GetType(), name) ?? throw Missing(ClassName(target), name, encodedMember.Substring(name.Length + 1));
        }

        // Creation: allocation first, so that the peer is bound before the Java constructor runs.
        internal static IntPtr Allocate(string className, string signature)
        {
            var c = ClassOf(FindClass(className));
            if (c.StandIn != null)
                return NewRef(RuntimeHelpers.GetUninitializedObject(c.StandIn));
            if (ManagedTypes(className).Any(t => !t.IsInterface))
                return NewRef(new Acw { Name = className });
            throw Missing(className, "<init>", signature);
        }

        internal static void Construct(IntPtr h, string signature, object[] args)
        {
            var value = Value(h);
            if (value is Acw || value is Java.Lang.Object)
                return;
            Invoke(FindMethod(value.GetType(), ".ctor", signature) ?? throw Missing(ClassName(value), "<init>", signature), value, args);
        }

        // A Java stand-in's call of a method other code may override.
        internal static object Call(object target, string name, string signature, params object[] args) => Dispatch(target, name, signature, args, true);

        internal static object Dispatch(object target, string name, string signature, object[] args, bool virtualCall)
        {
            // A null target throws a managed NullReferenceException rather than Java's
            // NullPointerException.
            if (target == null)
                throw new NullReferenceException($"Java call of {name}{signature} on null");
            if (virtualCall && PeerOf(target) is Java.Lang.Object peer && Handler(peer.GetType(), name, signature) is Delegate handler)
                return CallManaged(handler, peer, args);
            return Invoke(FindMethod(target.GetType(), name, signature) ?? throw Missing(ClassName(target), name, signature), target, args);
        }

        // The connector of the member registered under name and signature, when the peer's type overrides it or implements it for an interface.
        static Delegate Handler(Type type, string name, string signature)
        {
            lock (gate)
                if (handlers.TryGetValue((type, name, signature), out var known))
                    return known;
            // A binding's own type (an invoker, say) wraps a plain Java object: there is nothing managed to call.
            var managedType = type.GetCustomAttribute<RegisterAttribute>(false)?.DoNotGenerateAcw == true ? null : type;
            MethodInfo bound = null;
            for (var t = managedType; t != null && bound == null; t = t.BaseType)
                bound = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(m => Registered(m, name, signature) != null);
            if (bound != null)
            {
                var slot = bound.GetBaseDefinition();
                var most = type.GetMethods(All).First(m => m.GetBaseDefinition() is var b && b.MetadataToken == slot.MetadataToken && b.Module == slot.Module);
                if (!bound.IsAbstract && most.DeclaringType == bound.DeclaringType)
                    bound = null;
            }
            else if (managedType != null)
                bound = type.GetInterfaces().SelectMany(i => i.GetMethods()).FirstOrDefault(m => Registered(m, name, signature) != null);
            Delegate handler = null;
            if (bound != null)
            {
                // The connector is "GetXHandler" on the declaring type or "GetXHandler:Type, Assembly"; all bindings are in the app's assembly.
                var parts = Registered(bound, name, signature).Split(':');
                var owner = parts.Length == 1 ? bound.DeclaringType : bound.DeclaringType.Assembly.GetType(parts[1].Split(',')[0].Trim().Replace('/', '+'), true);
                handler = (Delegate)owner.GetMethod(parts[0], All).Invoke(null, null);
            }
            lock (gate)
                return handlers[(type, name, signature)] = handler;
        }

        static string Registered(MethodInfo m, string name, string signature) =>
            m.GetCustomAttribute<RegisterAttribute>(false) is RegisterAttribute r && r.Name == name && r.Signature == signature && !string.IsNullOrEmpty(r.Connector) ? r.Connector : null;

        static object CallManaged(Delegate handler, Java.Lang.Object peer, object[] args)
        {
            var ps = handler.GetType().GetMethod("Invoke").GetParameters();
            var refs = new List<IntPtr>();
            var call = new object[ps.Length];
            call[0] = (IntPtr)1;
            call[1] = peer.Handle;
            for (int i = 2; i < ps.Length; i++)
            {
                call[i] = ps[i].ParameterType == typeof(IntPtr) ? NewRef(args[i - 2]) : args[i - 2];
                if (ps[i].ParameterType == typeof(IntPtr))
                    refs.Add((IntPtr)call[i]);
            }
            try
            {
                var result = Invoke(handler.Method, handler.Target, call);
                if (!(result is IntPtr local))
                    return result;
                var value = Value(local);
                DeleteRef(local);
                return value;
            }
            finally
            {
                refs.ForEach(DeleteRef);
            }
        }

        static object Invoke(MethodBase m, object target, object[] args)
        {
            try
            {
                return m is ConstructorInfo c && target == null ? c.Invoke(args) : m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // Signatures.
        internal static object[] Args(string signature, JValue* args)
        {
            var ds = Params(signature);
            var values = new object[ds.Count];
            for (int i = 0; i < ds.Count; i++)
                values[i] = ds[i][0] switch
                {
                    'Z' => args[i].z,
                    'I' => args[i].i,
                    'J' => args[i].j,
                    'L' or '[' => Value(args[i].l),
                    _ => throw new NotSupportedException($"JNI argument type {ds[i]} in {signature}")
                };
            return values;
        }

        static List<string> Params(string signature)
        {
            var list = new List<string>();
            for (int i = 1; signature[i] != ')';)
            {
                int start = i;
                while (signature[i] == '[')
                    i++;
                i = signature[i] == 'L' ? signature.IndexOf(';', i) + 1 : i + 1;
                list.Add(signature.Substring(start, i - start));
            }
            return list;
        }

        static MethodBase FindMethod(Type type, string name, string signature)
        {
            lock (gate)
            {
                if (methods.TryGetValue((type, name, signature), out var known))
                    return known;
                var ds = Params(signature);
                var candidates = name == ".ctor" ? type.GetConstructors(All & ~BindingFlags.Static) : (IEnumerable<MethodBase>)type.GetMethods(All | BindingFlags.FlattenHierarchy);
                return methods[(type, name, signature)] = candidates.FirstOrDefault(m => (name == ".ctor" || m.Name == name) && Fits(m.GetParameters(), ds));
            }
        }

        static bool Fits(ParameterInfo[] ps, List<string> ds) => ps.Length == ds.Count && ps.Select((p, i) => Fits(p.ParameterType, ds[i])).All(f => f);

        /// <summary>
        /// Any reference type fits any object descriptor, so overloads that differ only in
        /// reference parameter types are not told apart, unlike the JVM's exact match.
        /// </summary>
        static bool Fits(Type p, string d) => d[0] switch
        {
            'Z' => p == typeof(bool),
            'I' => p == typeof(int),
            'J' => p == typeof(long),
            'B' => p == typeof(byte) || p == typeof(sbyte),
            '[' => p.IsArray && (d.Length == 2 ? Fits(p.GetElementType(), d.Substring(1)) : !p.GetElementType().IsValueType),
            _ => !p.IsValueType
        };

        static FieldInfo FindField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
                if (type.GetField(name, All | BindingFlags.DeclaredOnly) is FieldInfo f)
                    return f;
            return null;
        }

        // Java types of a Java-side object, most derived first.
        internal static IEnumerable<string> JavaNames(object value)
        {
            switch (value)
            {
                case string _: yield return "java/lang/String"; break;
                case JavaClass _: yield return "java/lang/Class"; break;
                case Acw a: yield return a.Name; break;
                // Arrays report no array class, only java/lang/Object, though in Java each array
                // type has a class of its own.
                case Array _: break;
                case IList _: yield return "java/util/ArrayList"; yield return "java/util/List"; break;
            }
            for (var t = value.GetType(); t != null; t = t.BaseType)
                foreach (var type in t.GetInterfaces().Prepend(t))
                    if ((type.GetCustomAttribute<JavaClassAttribute>(false)?.Name ?? type.GetCustomAttribute<RegisterAttribute>(false)?.Name) is string name)
                        yield return name;
            yield return "java/lang/Object";
        }

        internal static string ClassName(object value) => JavaNames(value).First();

        internal static bool IsInstanceOf(object value, JavaClass c) => value != null && JavaNames(value).Contains(c.Name);

        /// <summary>
        /// A failed lookup raises a plain Throwable with a message, where JNI raises
        /// NoSuchMethodError or NoSuchFieldError for a missing member.
        /// </summary>
        internal static Exception Missing(string cls, string name, string signature) => new Java.Lang.Throwable(
            $"No Java stand-in answers {cls}.{name} {signature}" + (ClassOf(FindClass(cls)).StandIn == null ? $": nothing stands in for the Java class {cls}" : ""));
    }
}
