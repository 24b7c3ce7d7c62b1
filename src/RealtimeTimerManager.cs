/*
 * Holds two battle clocks and shows only the player's clock when localPlayer is true, or only the
 * opponent's otherwise, while still updating the values of both.
 */
using System;
using com.belvaro;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class RealtimeTimerManager : MonoBehaviour {

    public BattleboardClock PlayerTimer;
    public BattleboardClock OpponentTimer;

    public void SetTimer( int playerTimer, int opponentTimer, bool localPlayer ) {

        PlayerTimer.gameObject.SetActive( localPlayer );
        OpponentTimer.gameObject.SetActive( !localPlayer );

        PlayerTimer.SetTimer( playerTimer );
        OpponentTimer.SetTimer( opponentTimer );
    }

    public void AddTimer( int value, bool localPlayer ) {
        PlayerTimer.gameObject.SetActive( localPlayer );
        OpponentTimer.gameObject.SetActive( !localPlayer );

        // The same amount is added to both clocks, each starting from its own displayed seconds.
        PlayerTimer.SetTimer( PlayerTimer.mDisplaySecs + value );
        OpponentTimer.SetTimer( OpponentTimer.mDisplaySecs + value );
    }

    public void SetTimeOverAction( Action a, bool localPlayer ) {
        if ( localPlayer ) {
            // This replaces any action already set on that clock.
            PlayerTimer.onTimeOverAction = a;
        } else {
            OpponentTimer.onTimeOverAction = a;
        }
    }
}
