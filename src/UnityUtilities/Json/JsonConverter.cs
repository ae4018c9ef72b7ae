using Newtonsoft.Json;

namespace UnityUtilities.Json
{
    /// <summary>
    /// JSON text to and from objects, handed on to Newtonsoft.Json. Read as object, numbers become
    /// long or double, strings stay strings (dates are not converted) and a nested object or array
    /// stays a JSON token whose ToString() is its JSON text.
    /// </summary>
    public static class JsonConverter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None
        };

        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
