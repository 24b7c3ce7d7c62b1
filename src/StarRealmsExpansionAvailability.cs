using System.Collections.Generic;
using System.Linq;

/// <summary>The expansions this build offers for selection: every one the server knows by name.</summary>
public class StarRealmsExpansionAvailability
{
    public static Dictionary<StarRealmsExpansion, bool> IsAvailable =
        System.Enum.GetValues(typeof(StarRealmsExpansion)).Cast<StarRealmsExpansion>()
            .ToDictionary(e => e, e => StarRealmsExpansionNames.ServerNames.ContainsKey(e));
}
