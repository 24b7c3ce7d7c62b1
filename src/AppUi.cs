/*
 * Drives the battle board's on-screen side of a card game: it shows the GameState, turns game
 * callbacks into queued animations and takes player commands. Static Start* and Load* methods
 * store a BattleBoardEventHandler in Start_EventHandler before the scene starts. The Start
 * coroutine later takes that handler, or builds one from defaultLevel when none was set, and calls
 * its StartGame. SetupGame binds the game, the two players and the starfield. Most model callbacks
 * (CardsMoved, PlayerVarChanged, PlayerTurnChanged, the card flips) queue their visible changes on
 * animController, so counters and texts change only after the earlier queued animations. Input is
 * a stack of QualeniaInputMode objects kept by cardSystem; prompts, the missions view and the
 * end-of-game screens push onto it.
 */
using com.belvaro;
using Holoville.HOTween.Plugins;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AppUi : MonoBehaviour, IAppUi
{
    public static string ReturnLevel = null;

	/// <summary>
	/// Cached result of the scene lookup done by Instance.
	/// </summary>
	private static AppUi _instance;
    private QualeniaLog mLog = QualeniaLogger.GetLog("appui");

    /// <summary>
    /// Found with FindObjectOfType on first use and cached. While no AppUi exists in the scene this
    /// stays null, and every access searches again.
    /// </summary>
    public static AppUi Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AppUi)) as AppUi;
            }

            return _instance;
        }
    }

    public static AppUi Find()
    {   
        return Instance;
    }

	public GamePlayer GetLocalPlayer(){
		return LocalPlayer;
	}

    /// <summary>
    /// Table searched by GetScroller. Each (Loc, Player) pair the code asks for needs an entry, or
    /// GetScroller throws.
    /// </summary>
    public SrScrollerInfo[] ScrollerInfo;
    /// <summary>
    /// Looked up by GameObject name in GetInputMode. The names used here are "NullInput",
    /// "StandardInput" and "MessageBoxInputMode".
    /// </summary>
    public QualeniaInputMode[] inputModes;
    public QualeniaCardSystem cardSystem;
   
    public QualeniaAnimHelper animController;
    public SpecialEffectsMap cosmeticsMap;
    public SrAnimator animator;
    public string defaultLevel = "level1";


    /// <summary>
    /// Filtered in CardsMoved by move reason and player, so order matters. The first match is used.
    /// For shuffles, the second match is used from the eleventh card on.
    /// </summary>
    public AppUiCardAnimation[] cardAnimations;
    /// <summary>
    /// Assigned from Start_EventHandler in Start. Its type decides IsOnline and UiMode. It also
    /// receives StartGame, PreEndTurn, PostEndTurn, SaveGame and EndGame.
    /// </summary>
    public BattleBoardEventHandler mEventHandler;
    /// <summary>
    /// Builds and runs the server request used by OnlineConcede.
    /// </summary>
    public WwwCall concedeCall;

    public GameObject      onlineConcedePopup;
    public Text            onlineConcedeText;
    public Button          onlineConcedeButton;

    public GamePlayer LocalPlayer;
    public GamePlayer RemotePlayer;

    public GameObject wonScreen;
    public GameObject lostScreen;

    /// <summary>
    /// Invoked through animController when the turn changes, and directly at the end of ResetUi.
    /// </summary>
    public UnityEngine.Events.UnityEvent localTurnEvents;
    public UnityEngine.Events.UnityEvent oppTurnEvents;

    /// <summary>
    /// Hand-over slot for the next board. Start copies it into mEventHandler and sets it back to
    /// null, so each stored handler starts exactly one game.
    /// </summary>
    public static BattleBoardEventHandler Start_EventHandler = null;

    /// <summary>
    /// Called first by SetStartup, so an older pending handler never survives a new choice.
    /// </summary>
    public static void Reset()
    {
        QualeniaLogger.Log("Resetting AppUI Start Params");
        Start_EventHandler = null;
    }

    /// <summary>
    /// A value above zero speeds up card moves: CardsMoved uses 1/value as the time multiplier, so
    /// 2 gives 0.5. Zero or below keeps 1.0. Both default to 0.
    /// </summary>
    public static PrefFloat MyAnimationSpeedPref = new PrefFloat("appui.fasteranimation.my", false, 0);
    public static PrefFloat OppAnimationSpeedPref = new PrefFloat("appui.fasteranimation.opp", false, 0);

    public static void StartNewSinglePlayerLevel(string level, string chapter)
    {
        StartNewSinglePlayerLevel(level, chapter, new SinglePlayerNewGameInfo());
    }

    public static void StartNewSinglePlayerLevel(string level, string chapter, SinglePlayerNewGameInfo info)
    {
        SetStartup(new BattleboardCampaignHandler(level, chapter, info, SaveGameManager.Campaign));
    }

    public static void LoadCampaign()
    {
        SetStartup(new BattleboardCampaignHandler(SaveGameManager.Campaign, false));
    }

    /// <summary>
    /// Only records the handler. Nothing starts until an AppUi's Start coroutine picks it up.
    /// </summary>
    public static void SetStartup(BattleBoardEventHandler handler)
    {
        Reset();
        Start_EventHandler = handler;
    }

    /// <summary>
    /// Both AI seats get the same difficulty string and the same expansion set.
    /// </summary>
    public static void StartAiVsAi(string ai, SelectedExpansions exp)
    {
        InitGamePlayerInfo p1 = new InitGamePlayerInfo("AI1", "Scout", ai);
        InitGamePlayerInfo p2 = new InitGamePlayerInfo("AI2", "Viper", ai);
        SetStartup(new AiVsAiHandler(p1, p2, exp));
    }

    public static void StartTutorial(string level)
    {
        SetStartup(new BattleboardTutorialHandler(level));
    }

    public static void StartNewVsAi(InitGamePlayerInfo aiInfo, SelectedExpansions exp)
    {
        SetStartup(new BattleboardVsAiHandler(aiInfo, exp, SaveGameManager.VsAi));
    }

    public static void LoadVsAi()
    {
        SetStartup(new BattleboardVsAiHandler(SaveGameManager.VsAi, false));
    }

    public static void LoadPassPlay()
    {
        SetStartup(new BattleboardPassAndPlayHandler(SaveGameManager.PassPlay, false));
    }

    /// <summary>
    /// Depends only on the handler's type, so it is false until Start has assigned mEventHandler.
    /// </summary>
    public bool IsOnline {
        get
        {
            return mEventHandler is BattleboardOnlineHandler;
        }
    }

    // The older in-game menu's (GameMenu) kind of game, from the board's event handler.
    public AppUiMode UiMode {
        get { return IsOnline ? AppUiMode.Online : mEventHandler is BattleboardCampaignHandler ? AppUiMode.SinglePlayer : AppUiMode.Other; }
    }

    /// <summary>
    /// Makes this object the game's Board and derives RemotePlayer as the opponent of localPlayer.
    /// Mission stars are bound here, so game must already hold each player's missions.
    /// </summary>
    public void SetupGame(GameState game, GamePlayer localPlayer, int seed)
    {
        this.game = game;
        game.Board = this;
        LocalPlayer = localPlayer;
        RemotePlayer = game.GetOppPlayer(localPlayer);
        SetMissionStars(game.usingMissions);

        InitStarfield(seed);

        
    }

    public RandomInitializerManager starfieldInitializer;

    public void InitStarfield(int seed)
    {
        starfieldInitializer.Initialize(seed);
    }

    public GameState game { get; set; }
    public IGameController gameController { get; set; }
    public IGameState gameState { get; set; }

    public bool EnableGrayScale
    {
        set {
        }
    }

    public void SetInputHandler(QualeniaInputMode inp)
    {
        cardSystem.SetInputMode(inp);
    }

    /// <summary>
    /// Pairs with PopInputHandler, which removes the most recently pushed mode.
    /// </summary>
    public void PushInputHandler(QualeniaInputMode inp)
    {
        cardSystem.PushInputMode(inp);
    }

    public void PopInputHandler()
    {
        cardSystem.PopInputMode();
    }

    // The older InputHandler family on the input mode stack.
    public void PushInputHandler(InputHandler inp)
    {
        // Wraps a plain InputHandler in a new GameObject named after the handler's type and
        // parents it under this object. The mode is marked transient before it is pushed.
        QualeniaInputMode mode = new GameObject(inp.GetType().Name).AddComponent<QualeniaInputMode>();
        mode.transform.SetParent(transform);
        mode.handler = inp;
        mode.transient = true;
        cardSystem.PushInputMode(mode);
    }

    public InputHandler TopInputHandler {
        // Returns null when the stack has no top mode.
        get { return cardSystem.InputManager.Top != null ? cardSystem.InputManager.Top.handler : null; }
    }

    /// <summary>
    /// Compares the top mode's name with the name StandardInput() looks up.
    /// </summary>
    public bool IsStandardInputMode {
        get { return cardSystem.InputManager.PeekName() == "StandardInput"; }
    }

    public CardMenuSystem cardMenuSystem;

    public void PlayCard(GameCard gc, PlayCardMode mode) {
        AppUiCardActions.Instance.PlayCard(gc);
    }

    public void SelectCards(List<GameCard> cards) {
        AppUiCardActions.Instance.CardsSelected(cards);
    }

    public void CancelPlayCard() {
        AppUiCardActions.Instance.Cancel();
    }

    // The "play all" control: the cards PlayAllLogic picks, in one move.
    public void PlayAll() {
        // The play-all cards are computed first. A move is sent only when a top handler exists,
        // that handler offers play-all and the logic reported no error; otherwise nothing happens.
        PlayAllResult res = PlayAllLogic.GetPlayAllCards(game);
        if (TopInputHandler != null && TopInputHandler.HasPlayAll() && res.error == null) {
            gameController.ExecuteMove(new PlayAll2Move(res.cards));
        }
    }

    // Zoom: a card shows on the ZoomCard object (ZoomCardScript) until it is put back; a deck or
    // discard pile is listed in ZoomedCards until Unzoom (a click on ZoomCard).
    public List<GameCard> ZoomedCards;
    /// <summary>
    /// True while a deck or discard list is shown, or while a single card is zoomed.
    /// </summary>
    public bool IsZoomed { get { return ZoomedCards != null || ZoomCardScript.Instance.IsZoomed; } }
    public void ZoomCard(GameCard gc) { ZoomCardScript.Instance.ZoomCard(gc); }
    /// <summary>
    /// The deck is listed sorted by card name, not in draw order. The discard pile keeps its own
    /// order.
    /// </summary>
    public void ZoomDeck(GamePlayer pl) { Zoom(pl.deck.OrderBy(c => c.def.name).ToList()); }
    public void ZoomDiscard(GamePlayer pl) { Zoom(pl.discard.ToList()); }
    public void Unzoom() { ZoomedCards = null; ZoomCardScript.Instance.UnzoomCard(); }
    /// <summary>
    /// Enables UnzoomCollider so that a click can close the list, and logs the listed names.
    /// </summary>
    void Zoom(List<GameCard> cards) {
        ZoomedCards = cards;
        ZoomCardScript.Instance.UnzoomCollider.enabled = true;
        mLog.Log("Zoom: " + string.Join(", ", cards.Select(c => c.def.name).ToArray()));
    }

    public GameObject TradeIcon {
        // Both icons are the parent objects of their counter texts.
        get {return tradeCounter.transform.parent.gameObject; }
    }

    public GameObject CombatIcon {
        get {return combatCounter.transform.parent.gameObject; }
    }


    /// <summary>
    /// Saves when the application is paused. SaveGame's own checks still decide whether anything is
    /// written.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            SaveGame();
        } else {
            if (IsOnline) {
            }
            
        }
    }

    void OnApplicationQuit() {
        SaveGame();
    }

    public void PlayerEffectChanged(GamePlayer pl)
    {
    }

    /// <summary>
    /// Queues in this order: for the local player, the "your turn" animation labelled "Turn N" and
    /// then localTurnEvents; for the other player, oppTurnEvents. PostEndTurn is called
    /// immediately, not queued. The counter refresh is queued last, so it shows pl's values only
    /// after the animations before it.
    /// </summary>
    public void PlayerTurnChanged(GamePlayer pl) {
        if (pl == LocalPlayer) {
            int turnCount = pl.game.Tracker.Turn;
            animator.yourTurnAnim.SetStringValueParameter("Turn " + turnCount);
            animController.Add( animator.yourTurnAnim.CreateAnim());
            animController.Add(() =>
            {
                localTurnEvents.Invoke();
            }
            );

        } else{
            animController.Add(()=>{oppTurnEvents.Invoke(); } );
        }

        mEventHandler.PostEndTurn(this);
     
        //exactly finish animations...
        animController.Add(() =>
        {
            SetTradeCounter(pl.trade);
            SetCombatCounter(pl.combat);
            RefreshMissionStars();
        });
     
    }

    /// <summary>
    /// A count of zero shows empty text. The remote count shows "?" in a single-player game whose
    /// AI player is stealthed. For example, local 12 and remote 0 show "12" and an empty label.
    /// </summary>
    void ResetDeckCount(int localCount, int remoteCount)
    {
        localDeckCounter.SetText(localCount == 0 ? string.Empty : localCount.ToString());
        remoteDeckCounter.SetText(remoteCount == 0 ? string.Empty : (
            this.game.IsSinglePlayerGame && this.game.AiPlayer.stealth ? "?" :
            remoteCount.ToString()
            ));        
    }

    /// <summary>
    /// Copies authority (with stealth), name, avatar and pending discard into a player panel.
    /// </summary>
    void ResetPlayer(PlayerClick cl, GamePlayer pl) {
        cl.SetAuthority(pl.authority, pl.stealth);
        cl.SetName(pl.name);
        cl.SetAvatar(pl.avatar);
        cl.SetDiscard(pl.discardAtStart);
    }

    // Create from Card prefab
    GameObject CreateCardObject(GameCard gc)
    {
        // Links the card both ways (script.card and gc.gameObject). ResetUi and CardsMoved use
        // gc.gameObject to find or skip existing objects. The object is named "def name + card
        // id".
        GameObject newCard = Instantiate<GameObject>(cardFab);
        CardScript script = newCard.GetComponent<CardScript>();
        script.card = gc;
        script.ui = this;
        script.LoadCardTexture();
        gc.gameObject = newCard;
        newCard.name = gc.def.name + " " + gc.CardId;
        return newCard;
    }

    /// <summary>
    /// A Null location is always matched with player None, whatever p was passed. The search is
    /// linear, and a missing pair throws UnityException.
    /// </summary>
    QualeniaBaseScroller GetScroller(CardLoc loc, SrScrollerPlayer p) {
        if (loc == CardLoc.Null) { p = SrScrollerPlayer.None; }

        foreach (SrScrollerInfo s in ScrollerInfo) {
            if (s.Loc == loc && s.Player == p) {
                return s.Scroller;
            }
        }

        throw new UnityException("Unable to find scroller " + loc.ToString() + " " + p.ToString());
    }
    public QualeniaInputMode GetInputMode(string mode) {
        // First throws when no mode in inputModes has this name.
        return inputModes.First(i => { return i.name == mode; });
    }
    public void NullInput() {
        cardSystem.SetInputMode(GetInputMode("NullInput"));
    }
    public void PushNullInput() {
        cardSystem.PushInputMode(GetInputMode("NullInput"));
    }

    public bool IsAnimating { get { return animController.controller.IsAnimating; } }
    public void StandardInput() {
        cardSystem.SetInputMode(GetInputMode("StandardInput"));
    }

    /// <summary>
    /// Always resolves the current player's first pending ability effect, so that list must not be
    /// empty.
    /// </summary>
    public void ResolveEffects() {     
        AbilityEffect eff = game.CurrentPlayer.abilityEffects[0];
        AppUiCardActions.Instance.ResolveEffect(eff);
        RefreshMissionStars();
    }

    // Reset a card scroller to a new set of cards.
    public void ResetScroller(IEnumerable<GameCard> cards, QualeniaBaseScroller scroller) {
        // Select is lazy; ToArray forces every card object to be created before the scroller is
        // given the full set.
        IEnumerable<GameObject> objects = cards.Select(gc => {
            return CreateCardObject(gc);
        });

        scroller.ResetElements(objects.ToArray());
    }


    // Reset a player's card scrollers.
    void ResetPlayer(GamePlayer pl, SrScrollerPlayer srpl) {

        ResetScroller (pl.hand, GetScroller(CardLoc.Hand, srpl));
        ResetScroller (pl.deck, GetScroller(CardLoc.Deck, srpl));
        ResetScroller (pl.mPermanents, GetScroller(CardLoc.Base, srpl));
        ResetScroller (pl.discard, GetScroller(CardLoc.Discard, srpl));
        ResetScroller (pl.mMissions, GetScroller(CardLoc.Missions, srpl));
    }

    /// <summary>
    /// Rebuilds the whole board from the model immediately, without queueing. Every card object is
    /// destroyed and recreated, counters are taken from the current player, and the turn events for
    /// whoever is current are invoked.
    /// </summary>
    public void ResetUi(bool startturn)
    {
        mLog.Log("ResetUi()");

        // Destory all existing cards.
        foreach (GameCard card in game.AllCards) {
            // The reference is cleared as well as the object destroyed. CardsMoved treats a null
            // gameObject as "needs creating", and CreateCardObject assigns a fresh one.
            if (card.gameObject != null) {
                Destroy(card.gameObject);
                card.gameObject = null;
            }
        }

        // Local player
        ResetPlayer(LocalPlayer, SrScrollerPlayer.Me);
        ResetPlayer(RemotePlayer, SrScrollerPlayer.Opp);                 

        // Played cards
        if (game.CurrentPlayer == LocalPlayer) {
            ResetScroller(LocalPlayer.played, GetScroller(CardLoc.Played, SrScrollerPlayer.Me));
        } else if (game.CurrentPlayer == RemotePlayer) {
            ResetScroller(RemotePlayer.played, GetScroller(CardLoc.Played, SrScrollerPlayer.Opp));
        }

        // Center row.
        ResetScroller(game.GetCenterRowCardList, GetScroller(CardLoc.CenterRow, SrScrollerPlayer.None));

        // Explorer row.
        ResetScroller(game.ExplorerRow, GetScroller(CardLoc.ExplorerRow, SrScrollerPlayer.None));

        // Trade counters
        SetTradeCounter(game.CurrentPlayer.trade);
        SetCombatCounter(game.CurrentPlayer.combat);

        // Count.
        ResetDeckCount(LocalPlayer.deck.Count, RemotePlayer.deck.Count);
        ResetPlayer(LocalPlayerScript, LocalPlayer);
        ResetPlayer(OppPlayerScript, RemotePlayer);

        RefreshMissionStars();


        UnityEngine.Events.UnityEvent events = (game.currentPlayer == LocalPlayer) ? localTurnEvents : oppTurnEvents;
        events.Invoke();
    }

    /// <summary>
    /// Sets all eight expansion flags. It is used only for the AI-versus-AI starts below.
    /// </summary>
    static SelectedExpansions AllExpansions() {
        return new SelectedExpansions() {
            ColonyWars = true,
            CoreSet = true,
            CrisisBasesAndShips = true,
            CrisisEvents = true,
            CrisisFleets = true,
            CrisisHeroes = true,
            GambitsCardsOnly = true,
            GambitsShipsOnly = true
        };
    }

    /// <summary>
    /// Fallback used when nothing set Start_EventHandler. It compares defaultLevel in lower case:
    /// "aivsaimed" starts two medium AIs with all expansions, and "Tutorial2" starts tutorial
    /// "tutorial2". Any other value, such as the default "level1", starts campaign level
    /// "levels/level1" with an empty chapter.
    /// </summary>
    void HandleEditorStart() {
        if (defaultLevel.ToLower() == "aivsai") {
            StartAiVsAi("easy", AllExpansions());
        } else if (defaultLevel.ToLower() == "aivsaihard") {
            StartAiVsAi("hard", AllExpansions());
        } else if (defaultLevel.ToLower() == "aivsaimed") {
            StartAiVsAi("medium", AllExpansions());
        } else if (defaultLevel.ToLower() == "vsai") {
            StartNewVsAi(new InitGamePlayerInfo("AI", "Scout", "easy"), new SelectedExpansions { ColonyWars = true });
        } else if (defaultLevel.ToLower() == "vsai_gambits") {
            StartNewVsAi(new InitGamePlayerInfo("AI", "Scout", "easy"), new SelectedExpansions { GambitsCardsOnly = true});
        } else if (defaultLevel.ToLower() == "vsmediumai") {
            StartNewVsAi(new InitGamePlayerInfo("AI", "Scout", "medium"), new SelectedExpansions { ColonyWars = true });
        } else if (defaultLevel.ToLower() == "vshardai") {
            StartNewVsAi(new InitGamePlayerInfo("AI", "Scout", "hard"), new SelectedExpansions { ColonyWars = true });
        } else if (defaultLevel.ToLower() == "loadvsai") {
            LoadVsAi();
        } else if (defaultLevel.ToLower() == "load") {
            LoadCampaign();
        } else if (defaultLevel.ToLower().StartsWith("tutorial")) {
            StartTutorial(defaultLevel.ToLower());
        } else {
            StartNewSinglePlayerLevel("levels/" + defaultLevel, string.Empty);
        }
    }

    /// <summary>
    /// Waits one frame, then prepares the scene. NullInput keeps the board from taking input until
    /// the handler sets another mode. The fallback handler is chosen before the static slot is
    /// read.
    /// </summary>
    IEnumerator Start() {
        yield return 0;
        mLog.Log("Starting AppUI");

        // Prevent screen from sleeping.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Holoville.HOTween.HOTween.Init();
        NullInput();

        if (Start_EventHandler == null)
        {
            HandleEditorStart();
        }

        achievementButton.gameObject.SetActive(false);

        HideMissions();

        // The slot is cleared after reading so that a later board does not start the same handler
        // again.
        mEventHandler = Start_EventHandler;
        Start_EventHandler = null;

        mEventHandler.StartGame(this);
    }


    /// <summary>
    /// These counter setters act immediately. Callbacks that must wait for animations wrap them or
    /// set the text in a queued action.
    /// </summary>
    void SetTradeCounter(int trade) {
        tradeCounter.text = trade.ToString();
    }

    void SetCombatCounter(int combat) {
        combatCounter.text = combat.ToString();
    }

    /// <summary>
    /// Shakes every active camera that carries a CameraScript; cameras without one are skipped.
    /// </summary>
    public void ShakeCamera() {
        foreach (Camera c in Camera.allCameras) {
            CameraScript s = c.GetComponent<CameraScript>();
            if (s != null) {
                s.StartCameraShake();
            }
        }
    }

    /// <summary>
    /// Receives the new and old value of one player variable. When the change came from a card
    /// (ctx.card set), a floating delta is queued over that card first. The panel or counter update
    /// is queued after it, so it lands when the animation has played.
    /// </summary>
    public void PlayerVarChanged(GamePlayer player, PlayerVar pv, int newVal, int old, GameContext ctx)
    {
        mLog.Log("PlayerVarChanged '{0}'", pv.ToString()); 

        // Panel of the affected player. The trade and combat counters are single shared labels,
        // whoever changed.
        PlayerClick script = (player == LocalPlayer) ? LocalPlayerScript : OppPlayerScript;

        switch (pv) {

            case PlayerVar.Trade:
                if (ctx != null && ctx.card != null) {
                    // The delta gets a "+" when the value did not fall: old 3, new 5 shows "+2";
                    // old 5, new 2 shows "-3"; an unchanged value shows "+0".
                    animController.Add(new ExecAnim(() =>
                    animator.AnimateNewValue(ctx.card.gameObject, (newVal >= old ? "+" : string.Empty) + (newVal - old), PlayerVar.Trade)
                    ));
                }
        
                animController.Add(() =>
                                {
                                    tradeCounter.text = newVal.ToString();
                                }
                                );

                break;

            case PlayerVar.Combat:
                 if (ctx != null && ctx.card != null) {
                    animController.Add(new ExecAnim(() =>
                    {
                        int val = (newVal - old);
                        string dVal = ((val >= 0) ? "+"+val : ""+val);
                        return animator.AnimateNewValue(ctx.card.gameObject, dVal, PlayerVar.Combat);
                    }
                    ));
                }
      
                animController.Add(() =>
                {
                    combatCounter.text = newVal.ToString();
                }
                );

                break;

            case PlayerVar.Authority:
                if (ctx != null && ctx.card != null) {
                    animController.Add(new ExecAnim(() =>
                    animator.AnimateNewValue(ctx.card.gameObject, (newVal >= old ? "+" : string.Empty) + (newVal - old), PlayerVar.Authority)));
                }

                if (old < newVal)
                {
                } else if (old > newVal)
                {
                    // A loss of 10 or more picks the large hit animation. For example, 20 to 8
                    // plays the large animation labelled "12", and 20 to 15 plays the small one
                    // labelled "5". Self or opponent variants follow the affected player.
                    bool isLarge = (old - newVal) >= 10;
                    bool isLocal = (player == LocalPlayer);
        
                    QualeniaSeqAnim hitAnim = isLarge ? (isLocal ? animator.largeHitSelfAvatarAnim : animator.largeHitOppAvatarAnim) :
                        (isLocal ? animator.smallHitSelfAvatarAnim : animator.smallHitOppAvatarAnim);

                    hitAnim.SetStringValueParameter((old - newVal).ToString());
                    animController.Add(hitAnim.CreateAnim());
                }

                // Stealth is passed along so the panel can apply it when showing authority.
                animController.Add(()=> { script.SetAuthority(newVal, player.stealth); });
                break;

            case PlayerVar.DiscardAtStart:

                if (ctx != null && ctx.card != null) {
                    // Unlike the other cases, this delta has no "+" sign: 0 to 2 shows "2".
                    animController.Add(new ExecAnim(() =>
                    animator.AnimateNewValue(ctx.card.gameObject, (newVal - old).ToString(), PlayerVar.DiscardAtStart)
                    ));
                }

                // The message is queued only while a discard is pending: for example, newVal 2
                // shows "<name> is discarding 2".
                if (newVal > 0)
                {
                    string msg = String.Format("{0} is discarding {1}", player.name, newVal.ToString());
                    animController.Add(() => {ShowMessage(msg); });
                }
                    

                animController.Add(() => {script.SetDiscard(newVal); });
                break;

            default:
                // Any PlayerVar not handled above throws.
                throw new UnityException("[PlayerVarChanged] not supported PlayerVar");
        }

        // Stars are refreshed at call time, not after the queued animations.
        RefreshMissionStars();
    }


    public void ChangeCardFaction(GameCard target, StarRealmsFaction faction) {
        // Each of these queues a coroutine on animController, hosted by this MonoBehaviour, so
        // flips run in turn with the other animations.
        animController.Add(this, FlipChangeCardFaction(target, faction));
    }

    public void ChangeCardOnTable(GameCard target, bool showFlip){
        animController.Add(this, FlipChangeCardOnTable(target, showFlip));
    }

    public void CopyCardImage(GameCard target, GameCard copyTarget) {
        animController.Add(this, FlipChangeCardImage(target, copyTarget));
    }

    public void ReplaceCard(GameCard target, GameCard newTarget) {
        animController.Add(this, FlipReplaceCard(target, newTarget));
    }

    public void RevealMission(GameCard target) {
        animController.Add(this, FlipRevealMission(target));
        // The flip is queued, but the stars refresh immediately.
        RefreshMissionStars();
    }

    /// <summary>
    /// Falls back to the default material when the card has no owner, the owner has no map or the
    /// map has no entry for this card id. ChangeCardMaterial ignores a null material, so a name
    /// that GetMaterial cannot resolve leaves the card's current material.
    /// </summary>
    public void SetCardFoilOrDefault(GameCard target) {
        if (target.owner == null || target.owner.cardIdMaterialMap == null) {
            ChangeCardMaterial(target, cosmeticsMap.DefaultMaterial);
            return;
        }

        string matName = null;
        target.owner.cardIdMaterialMap.TryGetValue(target.CardId, out matName);
        ChangeCardMaterial(target, matName != null ? cosmeticsMap.GetMaterial(matName) : cosmeticsMap.DefaultMaterial);
    }

    public void AnimateFoilCard(GameCard target){
        animController.Add(this, FlipFoilCard(target));
    }

    /// <summary>
    /// A null material leaves the card as it is.
    /// </summary>
    void ChangeCardMaterial(GameCard target, Material mat) {
        CardScript script = CardScript.Get(target);
        if (mat != null) {
            script.SetMat(mat);
        }
    }

    /// <summary>
    /// Reads target.owner.cardIdMaterialMap directly, so the card needs an owner with a map. When a
    /// material is found, the card turns to -180 about z in 0.25 s, swaps material and turns on to
    /// -360 in 0.25 s. The angles are then reset to zero so they do not stay at -360. With no
    /// material it only logs an error.
    /// </summary>
    IEnumerator FlipFoilCard(GameCard target) {
        string matName = null;
        target.owner.cardIdMaterialMap.TryGetValue(target.CardId, out matName);
        Material mat = cosmeticsMap.GetMaterial(matName); 
        CardScript script = CardScript.Get(target);
        if (mat != null) {
            yield return StartCoroutine(RotateCard(target.gameObject, new Vector3(0.0f, 0.0f, -180.0f), 0.25f));
            ChangeCardMaterial(target, mat);
            yield return StartCoroutine(RotateCard(script.gameObject, new Vector3(0.0f, 0.0f, -360.0f), 0.25f));
            script.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        } else {
            QualeniaLogger.LogError(String.Format("Foil mat not set for card {0}", script.card.def.name));
            yield break;
        }
    }

    /// <summary>
    /// Texture name is the def name plus "-" and the faction, or just the def name for Unaligned;
    /// faction X gives "Name-X". A card with no origDef first gets its foil or default material
    /// back. The flip runs only when that texture exists and differs from the current front.
    /// </summary>
    IEnumerator FlipChangeCardFaction(GameCard target, StarRealmsFaction faction) {
        Texture2D factionTex = CardScript.LoadCardTexture(target.def.name + (faction == StarRealmsFaction.Unaligned ? string.Empty : "-" + faction.ToString()));
        CardScript script = CardScript.Get(target);

        if (target.origDef == null) {
            SetCardFoilOrDefault(target);
        }

        if (factionTex != null && factionTex != script.FrontTexture) {
            // Landscape cards turn about x with y held at 90; portrait cards turn about z. Each
            // half turn takes 0.25 s, and the final angles are reset to (0, 90, 0) or zero.
            yield return StartCoroutine(RotateCard(target.gameObject, 
                target.def.IsLandscape ? new Vector3(180.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -180.0f), 0.25f));
            script.SetFront(factionTex);
            yield return StartCoroutine(RotateCard(script.gameObject, 
                target.def.IsLandscape ? new Vector3(360.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -360.0f), 0.25f));
            script.gameObject.transform.localEulerAngles = new Vector3(0.0f, (target.def.IsLandscape ? 90.0f : 0.0f), 0.0f);
        }
    }


    /// <summary>
    /// Uses the "&lt;def name&gt;-onTable" texture when it exists and differs from the current
    /// front. With showFlip false, the texture swaps at once without rotation.
    /// </summary>
    IEnumerator FlipChangeCardOnTable(GameCard target, bool showFlip) {
        Texture2D onTableTex = CardScript.LoadCardTexture(target.def.name + "-onTable");
        CardScript script = CardScript.Get(target);
        if(onTableTex != null && onTableTex != script.FrontTexture) {
            if(showFlip) {
                yield return StartCoroutine(RotateCard(target.gameObject, 
                    target.def.IsLandscape ? new Vector3(180.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -180.0f), 0.25f));
            } 
            script.SetFront (onTableTex);
            if(showFlip) {
                yield return StartCoroutine(RotateCard(script.gameObject, 
                    target.def.IsLandscape ? new Vector3(360.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -360.0f), 0.25f));
                script.gameObject.transform.localEulerAngles = new Vector3(0.0f, (target.def.IsLandscape ? 90.0f : 0.0f), 0.0f);
            } 
        }
    }

    /// <summary>
    /// A card whose def differs from its origDef gets the stealth base or stealth ship material,
    /// chosen by landscape layout. Its front then shows the copied card's texture.
    /// </summary>
    IEnumerator FlipChangeCardImage(GameCard target, GameCard copyTarget) {
        Texture2D copyTex = CardScript.LoadCardTexture(copyTarget.def.name);
        CardScript script = CardScript.Get(target);

        if (script.card.origDef != script.card.def)
        {
            ChangeCardMaterial(target, script.card.def.IsLandscape ? cosmeticsMap.StealthBaseMaterial : cosmeticsMap.StealthShipMaterial);
        }

        if (copyTex != null && copyTex != script.FrontTexture) {
            yield return StartCoroutine(RotateCard(target.gameObject, 
                target.def.IsLandscape ? new Vector3(180.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -180.0f), 0.25f));
            script.SetFront (copyTex);
            yield return StartCoroutine(RotateCard(script.gameObject, 
                target.def.IsLandscape ? new Vector3(360.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -360.0f), 0.25f));
            script.gameObject.transform.localEulerAngles = new Vector3(0.0f, (target.def.IsLandscape ? 90.0f : 0.0f), 0.0f);
        }        
    }

    /// <summary>
    /// Reuses the same GameObject for newTarget. After the first half turn the script and object
    /// are relinked to the new card, the texture is reloaded and the object is renamed. The old
    /// card's gameObject is cleared so that only newTarget refers to the object. This flip always
    /// runs and takes its orientation from the old card's def.
    /// </summary>
    IEnumerator FlipReplaceCard(GameCard target, GameCard newTarget) {
        yield return StartCoroutine(RotateCard(target.gameObject, 
            target.def.IsLandscape ? new Vector3(180.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -180.0f), 0.25f));

        CardScript script = CardScript.Get(target);
        script.card = newTarget;
        newTarget.gameObject = script.gameObject;

        script.LoadCardTexture();
        script.gameObject.name = newTarget.def.name + " " + newTarget.CardId;
        target.gameObject = null;

        yield return StartCoroutine(RotateCard(script.gameObject, 
            target.def.IsLandscape ? new Vector3(360.0f, 90.0f, 0.0f) : new Vector3(0.0f, 0.0f, -360.0f), 0.25f));
        script.gameObject.transform.localEulerAngles = new Vector3(0.0f, (target.def.IsLandscape ? 90.0f : 0.0f), 0.0f);
    }

    /// <summary>
    /// Waits 0.5 s, finds the mission's object in its owner's missions scroller and rotates it to
    /// zero over 0.5 s. First throws if the object is not in that scroller. The resulting transform
    /// is then stored as that slot's location, so the scroller keeps the revealed pose.
    /// </summary>
    IEnumerator FlipRevealMission(GameCard target) {
        yield return new WaitForSeconds(0.5f);
        var targetScroller = GetScroller(CardLoc.Missions, (target.owner == LocalPlayer) ? SrScrollerPlayer.Me : SrScrollerPlayer.Opp);
        var targetScrollerItem = targetScroller.elements.Where(e => e == target.gameObject).First();            
        yield return RotateCard(targetScrollerItem, Vector3.zero, 0.5f);
        targetScroller.SetLoc(targetScroller.elements.IndexOf(targetScrollerItem), new TransformStruct(targetScrollerItem.transform));
    }

    /// <summary>
    /// Slerps the local rotation over time seconds, with progress = elapsed / time: for time 0.25,
    /// 0.1 s in gives 0.4. The final line snaps to the exact end rotation. Slerp follows the
    /// shorter arc between orientations, which is why callers split a full turn into two 180-degree
    /// halves.
    /// </summary>
    IEnumerator RotateCard(GameObject target, Vector3 targetRotate, float time) {
        float startTime = Time.time;
        Quaternion startQuat = target.transform.localRotation;
        Quaternion endQuat = Quaternion.Euler(targetRotate);
        for(;;) {
            float relTime = (Time.time - startTime) / time;
            if(relTime >= 1.0f) {
                break;
            }
            target.transform.localRotation = Quaternion.Slerp(startQuat, endQuat, relTime);
            yield return null;
        }
        target.transform.localRotation = endQuat;
    }


    /// <summary>
    /// Creates the card objects now, so later steps see a non-null gameObject. They join a scroller
    /// only when the returned action runs in the queue. The explorer row is used when every card is
    /// headed there; an empty list also satisfies All. Otherwise cardSystem's "SpaceScroller" is
    /// used.
    /// </summary>
    IQualeniaAnim AnimateCreateCards(List<GameCard> tocreate)
    {
        GameObject[] newcards = tocreate.Select(CreateCardObject).ToArray();

        QualeniaBaseScroller scroller = tocreate.All(c => c.loc == CardLoc.ExplorerRow) ? 
            GetScroller(CardLoc.ExplorerRow, SrScrollerPlayer.None) : cardSystem.GetScroller("SpaceScroller");

        return qualenia.cardsystem.Animations.Action(() =>
            {
                scroller.ResetElements(scroller.elements.Concat(newcards).ToArray());
            });
    }

    // Replace cards with new cards. Remove old cards that were discarded.
    public void CardsMoved(List<CardMovedRecord> moveRecords, CardMovedReason reason)
    {
        mLog.Log("[CardsMoved] cards.Count = " + moveRecords.Count + " || reason = " + reason);
        if (moveRecords.Count == 0) { return; }

        // Mission card events are not tracked correctly due to the opponent's actions being predicted. So it needs to be specifically tracked
        if (reason == CardMovedReason.RevealMission)
        {
            // Only the first record's card is checked. For an opponent's mission, the remote
            // missions are shown without backdrop and revealed through the game's ActionTaker.
            GameCard missionCard = moveRecords.First().Card;
            if (missionCard.owner != Instance.LocalPlayer)
            {
                Instance.ShowRemoteMissions(false);
                missionCard.game.ActionTaker.RevealMission(missionCard);
            }
        }

        animController.Add(AnimateCreateCards(moveRecords.Where(r =>
        {
            // Cards with no object and no "replaces" name get new objects. Cards with a "replaces"
            // name borrow the object of the card found by game.FindNamedCard.
            return r.Card.gameObject == null && string.IsNullOrEmpty(r.Card.def.replaces);
        }).Select(r => r.Card).ToList()
        ));



        mLog.Log("Moving {0} cards: {1}", moveRecords.Count, reason);
        MoveCardAnim anim = new MoveCardAnim();

        anim.timeMultiplier = (MyAnimationSpeedPref.Value > 0) ? 1.0f / MyAnimationSpeedPref.Value : 1.0f ;
        if (moveRecords.First().PlayerIdx == RemotePlayer.PlayerId)
        {
            anim.timeMultiplier = (OppAnimationSpeedPref.Value > 0) ? 1.0f / OppAnimationSpeedPref.Value : 1.0f;
        }

        anim.Description = "reason:" + reason.ToString();

        int shuffleCounter = 0;
        foreach (CardMovedRecord r in moveRecords) {

            SrScrollerPlayer pl = SrScrollerPlayer.None;
            if (r.PlayerIdx == LocalPlayer.PlayerId) {
                pl = SrScrollerPlayer.Me;
            } else if (r.PlayerIdx == RemotePlayer.PlayerId) {
                pl = SrScrollerPlayer.Opp;
            }

            QualeniaBaseScroller scroller = GetScroller(r.DestLoc, pl);

            mLog.Log("Moving {0}:{2} to {1}, {3}", r.Card.def.name, scroller.name, r.DestLoc.ToString(), anim.timeMultiplier);

            int index = -1;
            // Only these reasons place the card at its recorded destination index; every other
            // reason passes -1.
            if (reason == CardMovedReason.FillCenterRow || reason == CardMovedReason.RotateCenterRow || reason == CardMovedReason.RevealMission || reason == CardMovedReason.CreateMission) {
                index = r.DestIdx;
            }

            var animAppUiDefs = cardAnimations.Where(a => a.reason == reason && (a.player == SrScrollerPlayer.None || a.player == pl)).ToList();

            // prepend reveal hero anim for cards played that are revealed to the board
            if (reason == CardMovedReason.AcquireToPlay && r.Card.def.onTableOverride)
            {
                // First throws when cardAnimations holds no RevealHero entry.
                animAppUiDefs.Insert(0, cardAnimations.Where(a => a.reason == CardMovedReason.RevealHero).First());
            }

            AppUiCardAnimation ad = null;
            // For shuffles, the first 10 cards that have an animation use the first definition.
            // Later cards use the second definition when one exists, or else the first again. A
            // 15-card shuffle with two definitions gives 10 of the first and 5 of the second.
            if (animAppUiDefs.Count > 0 && reason == CardMovedReason.Shuffle && shuffleCounter < 10)
            {
                ad = animAppUiDefs[0];
                ++shuffleCounter;
            }
            else if (animAppUiDefs.Count > 1 && reason == CardMovedReason.Shuffle && shuffleCounter >= 10)
            {
                ad = animAppUiDefs[1];
            }
            else if (animAppUiDefs.Count > 0)
            {
                ad = animAppUiDefs[0];
            }

            if (ad == null)
            {
                anim.AddMove(r.Card.gameObject ?? game.FindNamedCard(r.Card.def.replaces).gameObject, scroller, index, cardSystem);
            }
            else
            {


                mLog.Log("Playing {0}", ad.anim.name);
                ad.anim.SetTargetParameter(r.Card.gameObject ?? game.FindNamedCard(r.Card.def.replaces).gameObject);
                anim.AddMove(r.Card.gameObject ?? game.FindNamedCard(r.Card.def.replaces).gameObject, scroller, index, ad.anim.CreateAnim());
            }

            

           
        }

        animController.Add(anim);

        if (reason == CardMovedReason.RevealMission)
        {
            // Starts the 0.5 s hide coroutine when this step is reached and holds the queue for
            // only 0.05 s.
            animController.Add(new ExecAnim(() =>
                {
                    StartCoroutine(HideMissionsAfterDelay(0.5f));
                    return QualeniaWaitAnim.Delay(0.05f);
                }
            ));
        }

        // Counts are captured now, so the queued label update shows the decks as they were after
        // this batch.
        int localCount = LocalPlayer.deck.Count;
        int remoteCount = RemotePlayer.deck.Count;
        animController.Add(()=>{ResetDeckCount(localCount, remoteCount);});

        RefreshMissionStars();
    }

    public void SaveGame() {
        // Saving is skipped once the game has ended and whenever it is not the local player's
        // turn.
        if (game.IsEnded) { return; }
        if (game.CurrentPlayer != LocalPlayer) { return; }

        mEventHandler.SaveGame(this);
    }

    public void SaveGamePeriodic()
    {
        SaveGame();
    }

    // Executes postgame content in which we need to show the game ended
    public void EndGame(GamePlayer winner, EndGameReason reason)
    {
        mLog.Log("EndGame() winner={0} msg={1}", winner.name, reason.ToString());

        if (winner == LocalPlayer)
        {
            cardSystem.PushInputMode(() =>
            {
                animController.Add(reason == EndGameReason.MissionsCompleted ?
                    animator.missionWinAnim.CreateAnim() :
                    animator.winAnim.CreateAnim());

                return new EmptyDisposable();

            }, "WinInput"
            );
            
        }
        else if (winner == RemotePlayer)
        {
            cardSystem.PushInputMode(() =>
            {
                animController.Add(reason == EndGameReason.MissionsCompleted ?
                    animator.missionLossAnim.CreateAnim() :
                    animator.lossAnim.CreateAnim());

                return new EmptyDisposable();
            }, "LossInput"
            );
           
        }

        mEventHandler.EndGame(this, winner, reason);
    }

    /// <summary>
    /// Saves first, under SaveGame's usual checks. An ended raid game replaces this screen with
    /// "LeaguesScreen"; otherwise the screen is just popped.
    /// </summary>
    public void BackToMainMenu() {
        SaveGame();

        if(game.IsRaidGame && game.IsEnded) {
            FindObjectOfType<UiScreen>().navManager.PopAndPushScreen("LeaguesScreen", new Hashtable(), 1);
        } else {
            FindObjectOfType<UiScreen>().navManager.PopScreen();
        }
    }


    // Display a message.
    public void ShowMessage(string title) {     
        // Shown right away on centerInformer, not queued.
        animator.ShowText(centerInformer, title);
    }

    /// <summary>
    /// Popup messages are queued as a message-box animation. Other kinds show at once over the
    /// context card, or in the centre when there is no card.
    /// </summary>
    public void ShowMessage(string title, GameContext ctx, GameMessageType msgType)
    {
 
            
        if (msgType == GameMessageType.Popup)
        {
            var msgboxAnim = animator.msgboxAnim;
            msgboxAnim.SetStringValueParameter(title);
            animController.Add(msgboxAnim.CreateAnim());
        }
        else
        {
            if (ctx == null || ctx.card == null)
                ShowMessage(title);
            else
                animator.ShowText(ctx.card.gameObject, title);
            
        }
    }

    /// <summary>
    /// Online games go through the server request. Other games send a ConcedeMove for the local
    /// player through the controller.
    /// </summary>
    void ReallyConcede() {
        if (game.IsOnlineGame) {
            OnlineConcede();          
        } else {
            gameController.ExecuteMove(new ConcedeMove(LocalPlayer.PlayerId));
        }
      
    }

    public void CloseConcedePopup() {
        onlineConcedePopup.SetActive(false);
        onlineConcedeButton.interactable = false;
    }

    /// <summary>
    /// Posts the game id and shows the popup with its button disabled until DoOnlineConcede
    /// finishes.
    /// </summary>
    void OnlineConcede()
    {
        WWWForm postForm = new WWWForm();
        postForm.AddField("gameid", NetworkBattleBoard.Instance.GetGameId());        

        WwwRun run = new WwwRun(concedeCall.Generate(postForm.data));

        onlineConcedePopup.SetActive(true);
        onlineConcedeText.text = "Conceding...";
        onlineConcedeButton.interactable = false;

        StartCoroutine(DoOnlineConcede(run));
    }

    /// <summary>
    /// Success needs a response that parses as a JSON object whose "result" reads "ok" in any case.
    /// The concede is then applied locally for the player whose name matches the online player name
    /// (First throws when none does), and its view actions play on this board. Every other outcome,
    /// including a failed request or bad JSON, logs the error, shows it in the popup and re-enables
    /// the button.
    /// </summary>
    IEnumerator DoOnlineConcede(WwwRun run)
    {

        yield return concedeCall.RunWww(run);

        string errorMessage = "Error: ";

        if (run.IsGood) {
            JObject root = null;
            try {
                root = JsonConvert.DeserializeObject<JObject>(run.Text);
            } catch (JsonException) {
            }

            if (root != null && root["result"] != null && root["result"].ToString().ToLower() == "ok") {
                CloseConcedePopup();
                ConcedeMove move = new ConcedeMove(game.players.First(p => p.name == OnlineInfoManager.Instance.PlayerName).PlayerId);
                move.Execute(game);

                List<ViewAction> actions = game.RetrieveViewActions();
                foreach (var v in actions) {
                    v.TakeAction(this);
                }
                yield break;
            } 
        }
        GameLogScript.LogEntryError(string.Format("[Concede] {0}", (errorMessage + run.TextOrError)));
        onlineConcedeText.text = errorMessage + run.TextOrError;
        onlineConcedeButton.interactable = true;

    }

    // As the game menu's concede button (PerformEndTurn): the human of a game against the computer.
    public bool CanConcede {
        get { return game.IsSinglePlayerHuman; }
    }

    public void Concede() {
        // ReallyConcede runs only when the prompt is confirmed with OK.
        BattleboardUIController.Instance.panels.gameMenu.CloseMenu();
        Prompt("Concede the game?", "OK", "Cancel", ReallyConcede);
    }

    //Replaces prompt states with input modes
    public void Prompt(string message, string yes, string no, Action yesAction, Action noAction) {
        MessageBoxInputMode input = GetInputMode("MessageBoxInputMode") as MessageBoxInputMode;
        input.Setup(message, yes, no, yesAction, noAction, MessageBoxInputPopupAnchor.CenterAnchor);
        cardSystem.PushInputMode(input);
    }

    public void Prompt(string message, string yes, string no, Action yesAction) {
        MessageBoxInputMode input = GetInputMode("MessageBoxInputMode") as MessageBoxInputMode;
        input.Setup(message, yes, no, yesAction, MessageBoxInputPopupAnchor.CenterAnchor);
        cardSystem.PushInputMode(input);
    }

    public void Prompt(string message, string yes, Action yesAction) {
        MessageBoxInputMode input = GetInputMode("MessageBoxInputMode") as MessageBoxInputMode;
        input.Setup(message, yes, yesAction, MessageBoxInputPopupAnchor.CenterAnchor);
        cardSystem.PushInputMode(input);
    }

    public void GoNextGame(int gameId = -1) {        
        // The default -1 means the next game; any other value loads that game id. The screen is
        // popped in both cases.
        if (gameId == -1) {
            OnlineMainScriptUI.InitNextGame();
        } else {
            OnlineMainScriptUI.InitLoadGame(gameId);
        }

        FindObjectOfType<UiScreen>().navManager.PopScreen();
    }

    public void PerformEndTurn() {
        // The save comes first, because SaveGame skips anything that is not the local player's
        // turn. NullInput blocks input before the EndTurnMove runs.
        SaveGame();

        //handles game stat updates for appropriate game types...
        mEventHandler.PreEndTurn(this);

        HideMissions();
        RefreshMissionStars();
  
        NullInput();
        gameController.ExecuteMove(new EndTurnMove());

        if (BattleboardUIController.Instance != null && game.IsSinglePlayerGame)	// multiplayer and presentation games will not have the concede button set because those game modes do not set up the game menu prefab.
        {
            BattleboardUIController.Instance.panels.gameMenu.ConcedeButton.SetActive(this.game.IsSinglePlayerHuman);	// hide the concede option for the opponent's ai / allow the human
        }
    }

    // Check to see if end turn is okay.
    public void HandleEndTurn() {
        // A message from CanEndTurn becomes a "<message>. Continue?" prompt whose OK ends the
        // turn. With no message, the turn ends directly.
        EndTurnLogic.CanEndTurn(game).MatchAction((string endmsg) => {
            Prompt(endmsg + ". Continue?", "OK", "Cancel", PerformEndTurn);
        }, () => {
            PerformEndTurn();
        });
    }

    // Check to see if we have a discard prompt for ending the turn.
    public void PromptForceEndTurn() {
        // if there is a board event that prevents a player from forcing an ending turn event and has hand cards the player should acknowledge a prompt. Otherwise, still end the turn normally albeit noting it.

        int handCount = game.currentPlayer.hand.Count;
        // With an empty hand, or when the campaign does not discard at end of turn, the usual
        // end-turn check runs. Otherwise the discard prompt's OK ends the turn without the
        // CanEndTurn check.
        if (handCount == 0 || !game.Campaign.DiscardAtEndOfTurn(game))
        {
            HandleEndTurn();
        }
        else
        {
            Prompt("Your cards in hand will be discarded. Continue?", "OK", "Cancel", PerformEndTurn);
        }
    }

    // WaitForAnimations.
    public IEnumerator WaitAnim() {
        // Polls every 0.1 s while animations run, then always waits another 1.5 s.
        while (animController.controller.IsAnimating) {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1.5f);
    }

    public void SetLoyaltyImages() {
        // Sprites load from "factions/Icon-<faction>". An image is disabled when its player has no
        // loyalty or the sprite is not found, since Resources.Load then gives null.
        localPlayerLoyalty.sprite = LocalPlayer.loyalty != null ? Resources.Load<Sprite>(string.Format("factions/Icon-{0}", LocalPlayer.loyalty.mFaction)) : null;
        remotePlayerLoyalty.sprite = RemotePlayer.loyalty != null ? Resources.Load<Sprite>(string.Format("factions/Icon-{0}", RemotePlayer.loyalty.mFaction)) : null;

        localPlayerLoyalty.enabled = (localPlayerLoyalty.sprite != null);
        remotePlayerLoyalty.enabled = (remotePlayerLoyalty.sprite != null);
    }

    /// <summary>
    /// Binds mission i to star i for each player, so each star list must be at least as long as
    /// that player's mission list. Without missions the stars are only refreshed.
    /// </summary>
    public void SetMissionStars(bool missionsUsed) {
        if (missionsUsed) {
            for (int i = 0; i < LocalPlayer.mMissions.Count; i++) {
                LocalPlayerStars[i].mMission = LocalPlayer.mMissions[i];
                LocalPlayerStars[i].Refresh();
            }

            for (int i = 0; i < RemotePlayer.mMissions.Count; i++) {
                RemotePlayerStars[i].mMission = RemotePlayer.mMissions[i];
                RemotePlayerStars[i].Refresh();
            }
        } else {
            RefreshMissionStars();
        }
    }

    public void RefreshMissionStars() {
        // Refreshes local stars first, then remote stars.
        LocalPlayerStars.Concat(RemotePlayerStars).ToList().ForEach(s => {
            s.Refresh();
        });
    }

    /// <summary>
    /// Does nothing in games without missions. Only mission cards whose first ability is marked
    /// used keep their click events enabled. missionsInput is pushed here, and HideMissions pops
    /// it.
    /// </summary>
    public void ShowRemoteMissions(bool showBackdrop) {
        if (!game.usingMissions) { return; }
        remoteMissionScroller.gameObject.SetActive(true);

        foreach (var mission in remoteMissionScroller.elements)
        {
            mission.GetComponent<FlexEventTrigger>().eventsEnabled = mission.GetComponent<CardScript>().card.Abilities[0].IsUsed;
        }

        missionsScrollerBackdrop.SetActive(showBackdrop);
        PushInputHandler(missionsInput);
    }

    /// <summary>
    /// Same as the remote view but without the per-card event gating.
    /// </summary>
    public void ShowLocalMissions(bool showBackdrop) {
        if (!game.usingMissions) { return; }
        localMissionScroller.gameObject.SetActive(true);
        missionsScrollerBackdrop.SetActive(showBackdrop);
        PushInputHandler(missionsInput);
    }

    public void HideMissions() {
        missionsScrollerBackdrop.SetActive(false);
        localMissionScroller.gameObject.SetActive(false);
        remoteMissionScroller.gameObject.SetActive(false);
        // Pops only when missionsInput is on top, so a call while missions are hidden leaves the
        // input stack alone.
        if(cardSystem.InputManager.PeekName() == missionsInput.name)
            PopInputHandler();
    }

    IEnumerator HideMissionsAfterDelay(float delay) {
        yield return new WaitForSeconds(delay);
        HideMissions();
    }

    /// <summary>
    /// Target of ShowMessage when no card is given.
    /// </summary>
    public GameObject centerInformer;

    /// <summary>
    /// Indexed in step with each player's mission list by SetMissionStars.
    /// </summary>
    public List<MissionStarIcon> LocalPlayerStars;
    public List<MissionStarIcon> RemotePlayerStars;
    public Image localPlayerLoyalty;
    public Image remotePlayerLoyalty;

    public QualeniaBaseScroller localMissionScroller;
    public QualeniaBaseScroller remoteMissionScroller;
    public GameObject missionsScrollerBackdrop;
    public QualeniaInputMode missionsInput;

    /// <summary>
    /// Prefab cloned by CreateCardObject; it must carry a CardScript.
    /// </summary>
    public GameObject cardFab;

    public AchievementButton achievementButton;

    public PlayerClick OppPlayerScript;
    public PlayerClick LocalPlayerScript;

    /// <summary>
    /// Single trade and combat labels shared by both players.
    /// </summary>
    public TextSetter tradeCounter;
    public TextSetter combatCounter;

    public TextSetter localDeckCounter;
    public TextSetter remoteDeckCounter;
}
