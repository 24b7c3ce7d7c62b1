using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.belvaro
{
    /// <summary>
    /// A GameMove in JSON as the save files have it (GameMoveJsonSerializer: an object naming its
    /// "move" type). Reads that object, or a string holding it.
    /// </summary>
    public class GameMoveJsonConverter : JsonConverter
    {
        private static readonly GameMoveJsonSerializer mSerializer = new GameMoveJsonSerializer();

        public override bool CanConvert(Type objectType)
        {
            return typeof(GameMove).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            JToken.Parse(mSerializer.Serialize((GameMove)value)).WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken t = JToken.Load(reader);
            if (t.Type == JTokenType.Null)
            {
                return null;
            }
            string text = t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            return mSerializer.Deserialize(text);
        }
    }
}
