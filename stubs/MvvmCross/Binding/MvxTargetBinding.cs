// Stands in for MvvmCross's target bindings and the registry of them by (view type, target name), which the platform fills.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MvvmCross.Binding
{
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetValueType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        // Raised by two-way targets when the user changes the value.
        event Action<object> ValueChanged;
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : IMvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target)
        {
            Target = target;
        }

        /// <summary>
        /// The target is held strongly here; MvvmCross's target bindings keep it through a
        /// WeakReference, so their Target can turn null once the view is collected.
        /// </summary>
        protected TTarget Target { get; }

        public virtual Type TargetValueType => typeof(TValue);

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        /// <summary>
        /// The event passes the bare value as an Action&lt;object&gt; here; MvvmCross raises an
        /// EventHandler with MvxTargetChangedEventArgs instead.
        /// </summary>
        public event Action<object> ValueChanged;

        public void SetValue(object value) => SetValueImpl((TValue)MvxBindingPath.CoerceTo(value, TargetValueType));

        protected abstract void SetValueImpl(TValue value);

        protected void FireValueChanged(TValue value) => ValueChanged?.Invoke(value);

        public virtual void Dispose() { }
    }

    // The fallback: a writable public property of the target named like the binding target.
    public class MvxPropertyTargetBinding : MvxTargetBinding<object, object>
    {
        private readonly PropertyInfo property;

        public MvxPropertyTargetBinding(object target, PropertyInfo property) : base(target)
        {
            this.property = property;
        }

        public override Type TargetValueType => property.PropertyType;

        protected override void SetValueImpl(object value) => property.SetValue(Target, value);
    }

    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> factory) where TTarget : class;
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), Func<object, IMvxTargetBinding>> factories = new Dictionary<(Type, string), Func<object, IMvxTargetBinding>>();

        public void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> factory) where TTarget : class
        {
            lock (factories)
                factories[(typeof(TTarget), targetName)] = target => factory((TTarget)target);
        }

        // The factory for the target's type or its nearest base type, then its interfaces, then the property fallback.
        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var types = new List<Type>();
            for (var type = target.GetType(); type != null; type = type.BaseType)
                types.Add(type);
            types.AddRange(target.GetType().GetInterfaces());
            lock (factories)
                foreach (var type in types)
                    if (factories.TryGetValue((type, targetName), out var factory))
                        return factory(target);
            var property = MvxBindingPath.FindProperty(target.GetType(), targetName);
            if (property != null && property.CanWrite)
                return new MvxPropertyTargetBinding(target, property);
            throw new InvalidOperationException($"No binding target '{targetName}' on {target.GetType().FullName}");
        }
    }

    internal static class MvxBindingPath
    {
        // The most derived public instance property of that name (a hiding 'new' property wins).
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }

        public static object CoerceTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value.ToString();
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsEnum ? Enum.ToObject(underlying, value) : System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
        }
    }
}
