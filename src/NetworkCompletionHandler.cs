/// <summary>
/// What to do with a finished older WWW request's text; returns where to go next
/// ("b:N", "m:text", "p:screen", a screen name, or "" to keep waiting on a new request).
/// </summary>
public delegate string NetworkCompletionHandler(PerformNetworkScript script, string text);
