/*
 * In-game menu that shows the turn and main labels from the current event handler, the selected
 * expansions, and, in online games, the opponent's details fetched from the server. ShowMenu fills
 * the panel and then calls GetUserInfo, which starts at most one profile request at a time.
 * DoGetProfile runs that request as a coroutine, caches the opponent text in mOppInfo, and clears
 * getProfile so a later opening can fetch again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.belvaro;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameMenuUI : MonoBehaviour {

    public AppUi Ui = null;

    public Text TurnLabel = null;

    public Text MainLabel = null;

    public Text OnlineLabel = null;

    public SelectedExpansionsScriptUI expansions = null;

    public GameObject LeaveButton = null;
    public GameObject LogButton = null;
    public GameObject ConcedeButton = null;

    public GameObject ui = null;

    public WwwCall getProfileCall = null;
    private WwwRun getProfile = null;

    private bool mHasFetched = false;
    private string mOppInfo = null;

    public GameLogScript LogScript = null;

    public static GameMenuUI Find() {
        // Returns the first active GameMenuUI that Unity finds, or null if none is loaded.
        return ( GameMenuUI )FindObjectOfType( typeof( GameMenuUI ) );
    }

    public void SetMenuButtons( bool leaveButton, bool logButton, bool concedeButton ) {
        LeaveButton.SetActive( leaveButton );
        LogButton.SetActive( logButton );
        ConcedeButton.SetActive( concedeButton );
    }

    public void LeaveGame() {
        SoundEffectsController.Instance.PlayEffect( SoundEffectName.Click );
        Ui.BackToMainMenu();
    }

    public void ShowGameLog() {
        SoundEffectsController.Instance.PlayEffect( SoundEffectName.Click );
        LogScript.Show();
        CloseMenu();
    }

    public void CloseMenu() {
        SoundEffectsController.Instance.PlayEffect( SoundEffectName.Click );
        ui.SetActive( false );
    }

    public void ShowMenu() {
        // Without an event handler there is nothing to fill the labels from, so the menu stays
        // closed.
        if ( Ui.mEventHandler == null )
            return;
        SoundEffectsController.Instance.PlayEffect( SoundEffectName.Click );
        ui.SetActive( true );

        BattleInfo info = Ui.mEventHandler.GetBattleInfo( Ui );

        TurnLabel.text = info.TurnLabel;		
		MainLabel.text = info.MainLabel;

        // The expansions row is hidden for missions and for battles with no expansion list.
        if ( info.Expansions != null && !info.isMission ) {
            expansions.ShowSelected( info.Expansions );
            expansions.gameObject.SetActive( true );
        }
        else {
            expansions.gameObject.SetActive( false );
        }

        // The label is hidden first, and GetUserInfo shows it again only for online games.
        OnlineLabel.gameObject.SetActive( false );
        GetUserInfo();
    }

    void GetUserInfo() {
        if ( Ui.IsOnline ) {
            OnlineLabel.gameObject.SetActive( true );
            // A cached result shows at once, and a new request, if none is running, refreshes it.
            if ( mOppInfo != null ) {
                OnlineLabel.text = mOppInfo;
            } else {
                OnlineLabel.text = "Fetching Details...";
            }

            // A non-null getProfile means a request is still in flight, so no second one is
            // started.
            if ( getProfile != null )
                return;

            mHasFetched = true;
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add( "gameid", NetworkBattleBoard.Instance.GetGameId().ToString() );
            getProfile = new WwwRun( getProfileCall.Generate( args, null ) );
            StartCoroutine( DoGetProfile() );
        }
    }

    IEnumerator DoGetProfile() {
        yield return getProfileCall.RunWww( getProfile );

		var errorMessage = "Error: ";

		if ( getProfile.IsGood ) {
			var result = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>( getProfile.Text );
			Debug.Log(result);

			// The result value is matched without regard to case. "ok" carries opponentdetails,
			// and "err" carries message. Any other value, or a missing result, is ignored.
			if ( result[ "result" ] != null ) {
				if ( (result[ "result" ]).ToString().ToLower() == "ok" ) {
					try {
						// If opponentdetails is missing, ToString throws. The exception is caught
						// and logged together with the whole response.
						mOppInfo = (result[ "opponentdetails" ]).ToString();
						OnlineLabel.text = mOppInfo;
					} catch ( Exception e ) {
						QualeniaLogger.LogError( String.Format( "Exception: {0}, {1}", e.Message, e.StackTrace ) );
						QualeniaLogger.LogError(
							String.Format( "Error parsing server response: {0}", result ) );
					}

					mHasFetched = true;
					getProfile = null;
					yield break;
				}

				if ( (result[ "result" ]).ToString().ToLower() == "err" ) {
					errorMessage += ( (result[ "message" ]).ToString() );
					QualeniaLogger.Log( String.Format( "[Fetch profile] {0}", errorMessage ) );
				}
			}
		} else {
			QualeniaLogger.Log( String.Format( "[Fetch profile] {0}", errorMessage + getProfile.TextOrError ) );
		}

		// The request is cleared on every path, so the next ShowMenu can start a new one.
		getProfile = null;
    }
}
