// Stands in for MvvmCross's JSON plugin (IMvxJsonConverter over Newtonsoft.Json).
using Newtonsoft.Json;

namespace MvvmCross.Base
{
    public interface IMvxJsonConverter
    {
        string SerializeObject(object toSerialise);
        T DeserializeObject<T>(string inputText);
    }

    public class MvxJsonConverter : IMvxJsonConverter
    {
        public string SerializeObject(object toSerialise) => JsonConvert.SerializeObject(toSerialise);

        // No text (a key missing from a bundle) gives the type's default.
        public T DeserializeObject<T>(string inputText) => inputText == null ? default : JsonConvert.DeserializeObject<T>(inputText);
    }
}
