// Stand-in for the Json plugin's MvxJsonConverter, handing on to Newtonsoft.Json.
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;

namespace MvvmCross.Plugins.Json
{
    public class MvxJsonConverter : IMvxJsonConverter
    {
        public T DeserializeObject<T>(string inputText)
        {
            return JsonConvert.DeserializeObject<T>(inputText);
        }

        public string SerializeObject(object toSerialise)
        {
            return JsonConvert.SerializeObject(toSerialise);
        }
    }
}
