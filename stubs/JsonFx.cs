// Stand-in for the JsonFx library: reads and writes JSON through the Newtonsoft.Json package.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
