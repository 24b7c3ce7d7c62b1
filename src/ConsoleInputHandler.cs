/*
 * Holds a serializable UnityEvent with a string argument, so listeners can be bound in the
 * inspector.
 */
using System;
using UnityEngine;
using com.belvaro;
using Random = UnityEngine.Random;

public class ConsoleInputHandler : MonoBehaviour {

    [Serializable]
    public class ConsoleEvent : UnityEngine.Events.UnityEvent<string> { }

    public ConsoleEvent OnConsoleEvent;
}
