using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using qualenia.Functional;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// Steps of reading a server answer, each giving a value or the reason it failed.
    /// </summary>
    public static class NetworkHelpers
    {
        /// <summary>
        /// {"result":"ok","message":M} gives M (an object or array as its JSON text);
        /// {"result":"err","message":M} fails with M; anything else fails.
        /// </summary>
        public static Exceptional<string> GetResultMessage(this string json)
        {
            return Exceptional.From(() => JObject.Parse(json)).SelectMany(o =>
            {
                string result = o["result"] != null ? o["result"].ToString().ToLower() : null;
                JToken message = o["message"];
                string text = message == null || message.Type == JTokenType.Null
                    ? null
                    : message.Type == JTokenType.String ? (string)message : message.ToString(Formatting.None);

                if (result == "ok")
                {
                    return text != null ? Exceptional.With(text) : Exceptional.Raise<string>("The server sent no data");
                }
                if (result == "err")
                {
                    return Exceptional.Raise<string>(text ?? "Unknown server error");
                }
                return Exceptional.Raise<string>("Unexpected server answer");
            });
        }

        public static Exceptional<string> DecryptAes(this string cipher, QualeniaEncrypter key)
        {
            return Exceptional.From(() => key.Decrypt(cipher));
        }

        public static Exceptional<T> ParseJson<T>(string json)
        {
            return Exceptional.From(() => JsonConvert.DeserializeObject<T>(json));
        }
    }
}
