/*
 * Keeps a shared, append-only list of game log lines and shows it in a scrolling panel. Static
 * helpers turn moves and view actions into rich-text lines. Logging calls add to the list at any
 * time. Show later builds list items only for entries added since that instance last showed, then
 * scrolls to the end. Card names are colored by faction through ToColor and GetHexCode, and a
 * two-faction name is blended letter by letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.belvaro;
using UnityEngine;
using UnityEngine.UI;

public class GameLogScript : MonoBehaviour {

    public GameObject ui = null;

    public ScrollRect scroller = null;
    public GameObject listHolder = null;
    public GameObject listItem = null;

    /// <summary>
    /// The list is static so logging works without a panel in the scene. Entries stay until Clear
    /// is called.
    /// </summary>
    private static List<string> mEntries = new List<string>();
    
    public static void LogEntryError( string msg ) {
        LogEntry( string.Format( "<color=red>{0}</color>", msg ) );
    }

    public static void LogEntry( string msg ) {
        // Null and empty messages are dropped and never reach the list or the dev log.
        if ( String.IsNullOrEmpty( msg ) )
            return;

        if ( PlatformSpecificObject.IsDevBuild ) {
            QualeniaLogger.Log( "[GameLogScript] " + msg );
        }
        mEntries.Add( msg );
    }

    public static void Clear() {
        mEntries.Clear();
    }

    /// <summary>
    /// Counts the entries this instance has already turned into list items, so Show appends only
    /// the newer ones.
    /// </summary>
    private int scrollerCount = 0;

    public void Show() {
        if (scrollerCount < mEntries.Count) {
            for (int i = scrollerCount; i < mEntries.Count; ++i) {
                var note = Instantiate(listItem);
                note.transform.SetParent(listHolder.transform, false);
                note.GetComponent<TMPro.TextMeshProUGUI>().text = mEntries[i];
                note.SetActive(true);

                ++scrollerCount;
            }
        }

        ui.SetActive( true );
        // The scroll is deferred by 0.1 s so it runs after the items added above are laid out. A
        // normalized position of (0, 0) is the bottom of the scroll view.
        Invoke( "UpdateScrollerPosition", 0.1f );
    }

    void UpdateScrollerPosition() {
        scroller.normalizedPosition = new Vector2( 0, 0 );
    }

    // The older log button's view of the panel (GameLogScriptButton): shown is white, hidden is clear.
    public void ScrollToEnd() {
        UpdateScrollerPosition();
    }

    public Color GuiColor {
        get { return ui.activeSelf ? Color.white : Color.clear; }
        // A fully transparent color closes the panel. Any other alpha opens it and builds any new
        // entries.
        set { if ( value.a == 0 ) Close(); else Show(); }
    }

    public static Color GetFactionColor( StarRealmsFaction f ) {

        switch ( f.mFaction ) {
            case "Federation":
                return ToColor( 0x158A7F );
            case "Star Empire":
                return ToColor( 0xFFFF00 );
            case "Machine Cult":
                return ToColor( 0xFF0000 );
            case "Blob":
                return ToColor( 0x4CC417 );
            case "Unaligned":
                return ToColor( 0x800080 );
            default:
                return ToColor( 0xFFFFFF );                
        }
    }

    public static Color ToColor( int HexValue ) {
        // Unpacks 0xRRGGBB into an opaque color. For example, 0x33CC99 gives 51/255 = 0.2, 204/255
        // = 0.8 and 153/255 = 0.6.
        byte R = (byte)((HexValue >> 16) & 0xFF);
        byte G = (byte)((HexValue >> 8) & 0xFF);
        byte B = (byte)((HexValue) & 0xFF);
        return new Color( (R / 255f), (G / 255f), (B / 255f), 1.0f );
    }

    public static string GetHexCode( Color color ) {
        // This reverses ToColor and drops alpha. Each channel is scaled to 0–255, rounded and
        // written as two hex digits, so (0.2, 0.8, 0.6) gives "#33CC99".
        return String.Format( "#{0}{1}{2}", Mathf.RoundToInt( color.r * 255f ).ToString( "X2" ),
                    Mathf.RoundToInt( color.g * 255f ).ToString( "X2" ),
                    Mathf.RoundToInt( color.b * 255f ).ToString( "X2" ) );
    }

    public static IEnumerable<string> SplitEvenly( string str, int size ) {

        if ( size <= 0 ) {
            Debug.LogWarning( "[SplitEvenly] Invalid size parameter!" );
            return new[] { str };
        }

        // The chunk count rounds up, so a length of 10 with size 3 gives 4 chunks of 3, 3, 3 and 1
        // characters. Math.Min clamps the last Substring.
        var chunkCount = str.Length % size == 0 ? str.Length / size : 1 + str.Length / size;

        return Enumerable
            .Range( 0, chunkCount )
            .Select( i => str.Substring( i * size, Math.Min( size, str.Length - i * size ) ) );
    }

    public static string ColorCardString( GameCardDef def ) {

        // A name with no faction, or with three or more, stays plain. A name with one faction is
        // colored whole.
        if ( !def.factions.Any() ) {
            return def.DisplayName;
        }

        if ( def.factions.Length == 1 ) {
            var f = def.factions.First();
            return String.Format( "<color={0}>{1}</color>", GetHexCode( GetFactionColor( f ) ), def.DisplayName );
        }

        if ( def.factions.Length == 2 ) {
            Color c1 = GetFactionColor( def.factions[ 0 ] );
            Color c2 = GetFactionColor( def.factions[ 1 ] );

            // The lambda captures this counter and raises it once per character as Aggregate walks
            // the sequence in order. For a five-letter name, the blend goes 0, 0.25, 0.5, 0.75 and
            // 1, from the first faction's color to the second's.
            int mult = 0;

            return SplitEvenly( def.DisplayName, 1 )
                .Select( str => {
                            string s = String.Format( "<color={0}>{1}</color>",
                                GetHexCode( Color.Lerp( c1, c2, ( float )mult / ( def.DisplayName.Length - 1 ) ) ),
                                str );
                            ++mult;
                            return s;
                        } )
                .Aggregate( ( s1, s2 ) => s1 + s2 );
        }

        return def.DisplayName;
    }

    public void Close() {
        ui.SetActive( false );
    }

    public static void LogMove( GameMove move, IGameState state ) {
        LogEntry( move.GetDescription( state ) );
    }
    
    public static IEnumerable<string> GetViewActionDescription( ViewAction action ) {
        // A card move expands into zero or more lines. Every other action gives its single
        // Description.
        if ( action is CardsMovedAction ) {
            CardsMovedAction cmAction = action as CardsMovedAction;
            foreach ( string s in GetCardsMovedActionDescription( cmAction ) ) {
                yield return s;
            }
        }
        else {
            yield return action.Description;
        }
    }

    public static void LogViewAction( ViewAction action ) {
        foreach ( string s in GetViewActionDescription( action ) ) {
            LogViewAction( s );            
        }
    }

    public static void LogViewAction( string msg ) {
        if ( msg != null ) {
            // The eight-space prefix sets view-action lines apart from the unindented move
            // entries.
            LogEntry( "        " + msg );
        }
    }
    
    public static IEnumerable<string> GetCardsMovedActionDescription( CardsMovedAction move ) {

        // This is an iterator, so nothing runs until the caller enumerates it. Cleanup, and any
        // reason without a case here, yield no lines.
        switch ( move.Reason ) {
            case CardMovedReason.Draw:
                yield return move.MoveRecords.Count > 1 ? (String.Format( "Drew {0} cards.", move.MoveRecords.Count )): "Drew 1 card.";
                break;
            case CardMovedReason.CrisisEvent:
                yield return String.Format( "Revealed event {0}", ColorCardString( move.MoveRecords[ 0 ].Card.def ) );
                break;
            case CardMovedReason.Shuffle:
                yield return "Shuffled discard pile to form new deck";
                break;
            case CardMovedReason.Discard:
                foreach ( CardMovedRecord record in move.MoveRecords ) {
                    // When origDef is set, the logged name comes from it instead of def.
                    yield return String.Format( "Discarded {0}", ColorCardString( record.Card.origDef ?? record.Card.def ) );
                }
                break;
            case CardMovedReason.PlayShip:
            case CardMovedReason.PlayBase:
                foreach( CardMovedRecord record in move.MoveRecords ) {
                    // Cards with any automatic ability are skipped. Only cards with none are
                    // announced as having an ability available.
                    if ( record.Card.def.Abilities.Any( a => CardAbilityLogic.IsAuto(a.effect))) {
                        continue;
                    }

                    yield return record.Card.owner.name + "  >  " + ColorCardString( record.Card.origDef ?? record.Card.def ) + " ability available";
                }
                break;
            case CardMovedReason.Scrap:
                foreach ( CardMovedRecord record in move.MoveRecords ) {
                    yield return String.Format( "Scrapped {0}", ColorCardString( record.Card.origDef ?? record.Card.def ) );
                }
                break;
            case CardMovedReason.AcquireTopDeck:
                // Only the first record is named, even if the move carries several.
                yield return String.Format( "Acquired {0} to the top of the deck.", ColorCardString( move.MoveRecords[ 0 ].Card.origDef ?? move.MoveRecords[ 0 ].Card.def ) );
                break;
            case CardMovedReason.AcquireToHand:
                yield return String.Format( "Acquired {0} to hand.", ColorCardString( move.MoveRecords[ 0 ].Card.origDef ?? move.MoveRecords[ 0 ].Card.def ) );
                break;
            case CardMovedReason.Cleanup:
                break;
        }
    }
}
