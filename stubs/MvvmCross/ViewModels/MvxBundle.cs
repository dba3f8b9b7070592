// Stands in for MvvmCross's MvxBundle: string key/value data passed between view models.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MvvmCross.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
        T Read<T>() where T : new();
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle() : this(null)
        {
        }

        public MvxBundle(IDictionary<string, string> data)
        {
            Data = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
        }

        public IDictionary<string, string> Data { get; }

        // Fills a new T's writable properties from the keys named like them.
        public T Read<T>() where T : new()
        {
            var result = new T();
            foreach (var property in typeof(T).GetProperties())
            {
                if (!property.CanWrite || !Data.TryGetValue(property.Name, out var text))
                    continue;
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (text == null || type == typeof(string))
                    property.SetValue(result, text);
                else if (type.IsEnum)
                    property.SetValue(result, Enum.Parse(type, text, true));
                else if (typeof(IConvertible).IsAssignableFrom(type))
                    property.SetValue(result, System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            }
            return result;
        }
    }
}
