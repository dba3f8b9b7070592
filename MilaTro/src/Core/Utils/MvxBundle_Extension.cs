/*
 * Extension methods that pass typed objects through an MvvmCross bundle's string dictionary as
 * JSON. They use an IMvxJsonConverter resolved from the IoC container. Without a registered
 * converter, Write stores nothing and Read returns default(T).
 */
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.ViewModels;

namespace MilaTro.Core.Utils
 {
    public static class MvxBundle_Extension
    {
        public static void Write(this IMvxBundle bundle, string paramName, object obj)
        {
            if (!Mvx.IoCProvider.TryResolve<IMvxJsonConverter>(out var jsonSerialiser))
                return;
            string jsonString = jsonSerialiser.SerializeObject(obj);
            // Add does not overwrite, so writing the same name twice into one bundle is rejected
            // by the dictionary.
            bundle.Data.Add(paramName, jsonString);
        }
        public static T Read<T>(this IMvxBundle bundle,string paramName)
        {
            if (!Mvx.IoCProvider.TryResolve<IMvxJsonConverter>(out var jsonSerialiser))
                return default(T);
            var jsonObject = "";
            // A missing name makes TryGetValue set jsonObject to null, replacing the empty initial
            // value, and that null is what goes to the deserializer.
            bundle.Data.TryGetValue(paramName, out jsonObject);
            return jsonSerialiser.DeserializeObject<T>(jsonObject);
        }
    }
}
