using Newtonsoft.Json;

namespace Qualenia
{
    public static class JsonExtensions
    {
        /// <summary>
        /// The object as one line of JSON (e.g. a challenge's mmdata).
        /// </summary>
        public static string SerializeJson(this object o)
        {
            return JsonConvert.SerializeObject(o, Formatting.None);
        }
    }
}
