using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace com.belvaro
{
    /// <summary>
    /// A cosmetic a player owns, e.g. a foil card: its kind, its name (the material's name in the
    /// SpecialEffectsMap, such as "Blob Fighter:foil") and how many. Sent by the server as
    /// {"type":"FoilCard","name":"...","count":1}.
    /// </summary>
    public class SpecialEffect
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public SpecialEffectType type;
        public string name;
        public int count;

        public SpecialEffect()
        {
        }

        public SpecialEffect(SpecialEffectType type, string name, int count)
        {
            this.type = type;
            this.name = name;
            this.count = count;
        }

        public override string ToString()
        {
            return type + ":" + name + "x" + count;
        }
    }
}
