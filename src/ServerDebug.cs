/*
 * Formats a message with string.Format and its arguments and writes it to the Unity log.
 */
using UnityEngine;

public class ServerDebug
{
    public static void Log(string msg, params object[] args)
    {
       Debug.Log(string.Format(msg, args));
	}
}
