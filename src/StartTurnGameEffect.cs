/*
 * Player game effect that adds no fields to GamePlayerEffect.
 */
using UnityEngine;

[System.Serializable]
public class StartTurnGameEffect : GamePlayerEffect
{
}
