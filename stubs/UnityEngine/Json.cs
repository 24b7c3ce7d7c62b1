// Engine stand-in: the MiniJSON plug-ins (MiniJSON, TPMiniJSON), handed on to Newtonsoft.Json.
// Objects come back as Dictionary<string, object>, arrays as List<object>, numbers as long/double.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { return Plain(JToken.Parse(json)); }
            catch (JsonException) { return null; }
        }

        /// <summary>
        /// Unlike MiniJSON, which writes unknown objects as their ToString text, this stub writes
        /// their public members as JSON objects.
        /// </summary>
        public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }

        internal static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Plain(p.Value);
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken t in (JArray)token) list.Add(Plain(t));
                    return list;
                default:
                    // In this stub, date-like strings come back as DateTime, because JToken.Parse
                    // reads dates by default; MiniJSON keeps them as strings.
                    return ((JValue)token).Value;
            }
        }
    }
}

namespace TPMiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return MiniJSON.Json.Deserialize(json); }
        public static string Serialize(object obj) { return MiniJSON.Json.Serialize(obj); }
    }
}
