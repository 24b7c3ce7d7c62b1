using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A move as one line of JSON: its fields and "move", the name of its class.
/// </summary>
public class GameMoveJsonSerializer
{
    public string Serialize(GameMove m)
    {
        JObject o = JObject.FromObject(m);
        o.AddFirst(new JProperty("move", m.GetType().Name));
        return o.ToString(Formatting.None);
    }

    public GameMove Deserialize(string s)
    {
        JObject o = JObject.Parse(s);
        string name = (string)o["move"];
        Type t = typeof(GameMove).Assembly.GetType(name ?? "");
        if (t == null || !typeof(GameMove).IsAssignableFrom(t) || t.IsAbstract)
        {
            throw new FormatException("Not a move: " + name);
        }
        o.Remove("move");
        return (GameMove)o.ToObject(t);
    }
}
