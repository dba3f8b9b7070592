// Stands in for MvvmCross's value converters and the registry that finds them by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Unlike MvvmCross's IMvxValueConverter, this stub's interface has no ConvertBack, so
    /// converters here convert one way only.
    /// </summary>
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value is TFrom from ? from : default, targetType, parameter, culture);

        protected abstract TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
        IMvxValueConverter Find(string name);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (converters)
                converters[name] = converter;
        }

        public IMvxValueConverter Find(string name)
        {
            lock (converters)
                return converters.TryGetValue(name, out var converter) ? converter : null;
        }

        // Registers each converter class under its name less "ValueConverter" or "Converter".
        public void Fill(IEnumerable<Assembly> assemblies)
        {
            var types = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in types)
            {
                var name = type.Name;
                foreach (var suffix in new[] { "ValueConverter", "Converter" })
                    if (name.EndsWith(suffix) && name.Length > suffix.Length)
                    {
                        name = name.Substring(0, name.Length - suffix.Length);
                        break;
                    }
                AddOrOverwrite(name, (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }
    }
}
