/*
 * Input handler that keeps every inherited default, so all input is declined.
 */
using UnityEngine;


public class NullInputHandler : InputHandler
{
}
