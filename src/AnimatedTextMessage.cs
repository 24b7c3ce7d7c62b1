using UnityEngine;

/// <summary>
/// A message the text pusher shows; clicking it sends targetMessage (with targetParam) to target.
/// </summary>
public class AnimatedTextMessage
{
    public string message;
    public GameObject target;
    public string targetMessage;
    public object targetParam;
}
