using Newtonsoft.Json.Linq;

/// <summary>
/// What to do with a call's {"result":"ok",...} answer; returns where to go next, as
/// NetworkCompletionHandler does.
/// </summary>
public delegate string NetworkJsonCompletionHandler(PerformNetworkScript script, JObject response);
