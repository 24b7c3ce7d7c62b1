/*
 * Builds the "gameboard2" scene in code: a root "Board" object holds the AppUi hub and the game
 * controllers, and child objects supply the card system, input modes, zone scrollers, animations,
 * counters, menus, console, achievement panel and tutorial targets. Build makes everything in one
 * pass and stores each part in a field of AppUi or of the part's own component, so other code
 * reaches it by reference rather than by search. The helper builders run last because some of them
 * read AppUi fields that Build has already set: the card prefab, the player scripts and the deck
 * counter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The "gameboard2" scene: the board's object graph as the scene file would hold it.
/// </summary>
public static class BoardScene
{
    public static void Register()
    {
        // The lambda defers Build until EngineLoop runs the factory, so registering creates no
        // objects.
        EngineLoop.RegisterScene("gameboard2", () => Build());
    }

    /// <summary>
    /// Creates a fresh, active GameObject named name under parent, adds a T and returns that
    /// component; the object itself is reached through the component's gameObject.
    /// </summary>
    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Returns the bare object instead of a component; passing false lets panels such as the won
    /// and lost screens start hidden.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Shorthand for a QualeniaSeqAnim child; every animator slot below is filled this way, under
    /// the Animator object.
    /// </summary>
    private static QualeniaSeqAnim Seq(GameObject parent, string name)
    {
        return Child<QualeniaSeqAnim>(parent, name);
    }

    public static GameObject Build()
    {
        Scenes.Globals();
        GameObject board = new GameObject("Board");
        // AppUi is the hub that most of Build fills in; the four controllers beside it get no
        // wiring here.
        AppUi ui = board.AddComponent<AppUi>();
        board.AddComponent<AiGameController>();
        board.AddComponent<GameAiScript>();
        board.AddComponent<PassAndPlayGameController>();
        board.AddComponent<TutorialGameController>();

        ui.cardSystem = Child<QualeniaCardSystem>(board, "CardSystem");
        // The array order matters to the next two lines: index 0 is NullInput and index 1 is
        // StandardInput, while the MessageBoxInputMode at index 2 gets no handler here.
        ui.inputModes = new QualeniaInputMode[] {
            Child<QualeniaInputMode>(board, "NullInput"),
            Child<QualeniaInputMode>(board, "StandardInput"),
            Child<MessageBoxInputMode>(board, "MessageBoxInputMode")
        };
        ui.inputModes[0].handler = new NullInputHandler();
        ui.inputModes[1].handler = new StandardInputHandler(ui);
        ui.missionsInput = Child<QualeniaInputMode>(board, "MissionsInput");

        // One scroller a zone: mine, the opponent's, and the neutral rows.
        GameObject zones = Child(board, "Zones");
        // Two players times six locations gives twelve player zones, and the neutral loop adds
        // four more, so the table has sixteen entries; a zone's object name is the player followed
        // by the location, e.g. Me and Hand give "MeHand".
        var infos = new List<SrScrollerInfo>();
        CardLoc[] playerLocs = { CardLoc.Hand, CardLoc.Deck, CardLoc.Discard, CardLoc.Played, CardLoc.Base, CardLoc.Missions };
        foreach (SrScrollerPlayer p in new[] { SrScrollerPlayer.Me, SrScrollerPlayer.Opp })
        {
            foreach (CardLoc loc in playerLocs)
            {
                infos.Add(new SrScrollerInfo { Loc = loc, Player = p, Scroller = Child<QualeniaBaseScroller>(zones, p + loc.ToString()) });
            }
        }
        foreach (CardLoc loc in new[] { CardLoc.CenterRow, CardLoc.ExplorerRow, CardLoc.MainDeck, CardLoc.Null })
        {
            // CardLoc.Null is the scrapped pile and is named "Scrapped"; every other neutral zone
            // takes its enum name, e.g. "CenterRow".
            infos.Add(new SrScrollerInfo { Loc = loc, Player = SrScrollerPlayer.None, Scroller = Child<QualeniaBaseScroller>(zones, loc == CardLoc.Null ? "Scrapped" : loc.ToString()) });
        }
        ui.ScrollerInfo = infos.ToArray();
        // SpaceScroller stays out of ScrollerInfo and is the only scroller the card system holds.
        ui.cardSystem.scrollers = new[] { Child<QualeniaBaseScroller>(zones, "SpaceScroller") };
        // First would throw if no entry matched; the loops above always add exactly one Missions
        // zone for Me and one for Opp. Both mission fields reuse those table scrollers rather than
        // making new ones.
        ui.localMissionScroller = infos.First(i => i.Loc == CardLoc.Missions && i.Player == SrScrollerPlayer.Me).Scroller;
        ui.remoteMissionScroller = infos.First(i => i.Loc == CardLoc.Missions && i.Player == SrScrollerPlayer.Opp).Scroller;
        ui.missionsScrollerBackdrop = Child(board, "MissionsBackdrop");

        ui.animController = Child<QualeniaAnimHelper>(board, "Animations");
        SrAnimator animator = Child<SrAnimator>(board, "Animator");
        animator.yourTurnAnim = Seq(animator.gameObject, "YourTurn");
        animator.smallHitSelfAvatarAnim = Seq(animator.gameObject, "SmallHitSelf");
        animator.largeHitSelfAvatarAnim = Seq(animator.gameObject, "LargeHitSelf");
        animator.smallHitOppAvatarAnim = Seq(animator.gameObject, "SmallHitOpp");
        animator.largeHitOppAvatarAnim = Seq(animator.gameObject, "LargeHitOpp");
        animator.msgboxAnim = Seq(animator.gameObject, "MessageBox");
        animator.winAnim = Seq(animator.gameObject, "Win");
        animator.lossAnim = Seq(animator.gameObject, "Loss");
        animator.missionWinAnim = Seq(animator.gameObject, "MissionWin");
        animator.missionLossAnim = Seq(animator.gameObject, "MissionLoss");
        ui.animator = animator;
        // The reveal animation also hangs under Animator, but it is reached through cardAnimations
        // by its CardMovedReason; RevealHero is the only reason mapped.
        ui.cardAnimations = new[] { new AppUiCardAnimation { reason = CardMovedReason.RevealHero, anim = Seq(animator.gameObject, "RevealHero") } };
        ui.cosmeticsMap = Child<SpecialEffectsMap>(board, "Cosmetics");
        ui.starfieldInitializer = Child<RandomInitializerManager>(board, "Starfield");

        // The card prefab.
        GameObject card = new GameObject("Card");
        // The card is built as its own root, not under Board, and handed to EngineLoop.MarkPrefab;
        // whatever that returns becomes ui.cardFab, which the card menu reuses later.
        CardScript script = card.AddComponent<CardScript>();
        script.cardRenderer = card.AddComponent<Renderer>();
        card.AddComponent<BoxCollider>();
        card.AddComponent<FlexEventTrigger>();
        ui.cardFab = EngineLoop.MarkPrefab(card);

        ui.achievementButton = Child<AchievementButton>(board, "AchievementButton");
        ui.LocalPlayerScript = Child<PlayerClick>(board, "LocalPlayer");
        ui.OppPlayerScript = Child<PlayerClick>(board, "OppPlayer");
        // Both player objects get a FlexEventTrigger, as the card does, but no collider.
        ui.LocalPlayerScript.gameObject.AddComponent<FlexEventTrigger>();
        ui.OppPlayerScript.gameObject.AddComponent<FlexEventTrigger>();
        // The TradeIcon and CombatIcon objects exist only as parents; each counter is a TextSetter
        // on a child of its icon.
        ui.tradeCounter = Child<TextSetter>(Child(board, "TradeIcon"), "Trade");
        ui.combatCounter = Child<TextSetter>(Child(board, "CombatIcon"), "Combat");
        ui.localDeckCounter = Child<TextSetter>(board, "LocalDeck");
        ui.remoteDeckCounter = Child<TextSetter>(board, "RemoteDeck");
        // Three stars a side, named LocalStar0 to LocalStar2 and RemoteStar0 to RemoteStar2, each
        // made by Star.
        ui.LocalPlayerStars = Enumerable.Range(0, 3).Select(i => Star(board, "LocalStar" + i)).ToList();
        ui.RemotePlayerStars = Enumerable.Range(0, 3).Select(i => Star(board, "RemoteStar" + i)).ToList();
        // End Turn and Play All: shown on the local player's turn, hidden on the opponent's.
        GameObject endTurn = Child<Button>(board, "EndTurn").gameObject, playAll = Child<Button>(board, "PlayAll").gameObject;
        endTurn.GetComponent<Button>().onClick.AddListener(ui.PromptForceEndTurn);
        playAll.GetComponent<Button>().onClick.AddListener(ui.PlayAll);
        // Each event is a new UnityEvent, replacing whatever AppUi held. The lambdas capture the
        // endTurn and playAll locals, so the buttons can still be toggled after Build returns.
        ui.localTurnEvents = new UnityEvent();
        ui.localTurnEvents.AddListener(() => { endTurn.SetActive(true); playAll.SetActive(true); });
        ui.oppTurnEvents = new UnityEvent();
        ui.oppTurnEvents.AddListener(() => { endTurn.SetActive(false); playAll.SetActive(false); });
        ui.localPlayerLoyalty = Child<Image>(board, "LocalLoyalty");
        ui.remotePlayerLoyalty = Child<Image>(board, "RemoteLoyalty");
        ui.centerInformer = Child(board, "CenterInformer");
        // The end screens start inactive; the centre informer stays active.
        ui.wonScreen = Child(board, "WonScreen", false);
        ui.lostScreen = Child(board, "LostScreen", false);

        Child<Camera>(board, "Camera").gameObject.AddComponent<CameraScript>();
        board.AddComponent<UiScreen>();
        Child<AppUiCardActions>(board, "CardActions");
        Child<EndGameScreen>(board, "EndGameScreen");
        // The sub-builders must follow the assignments above: BuildCardMenu reads ui.cardFab, and
        // BuildTutorial parents glows under ui.OppPlayerScript and ui.localDeckCounter.
        BuildMenu(board, ui);
        BuildCardMenu(board, ui);
        BuildConsole(board, ui);
        BuildAchievementPanel(board);
        BuildTutorial(board, ui);
        return board;
    }

    // The in-game menu (battle info, log, leave, concede) and the game log.
    private static void BuildMenu(GameObject board, AppUi ui)
    {
        // BuildMenu: the menu's labels and expansions hang under the inactive MenuPanel, so hiding
        // that panel hides them, while MenuButton parents the buttons on the menu object itself.
        BattleboardUIController panels = Child<BattleboardUIController>(board, "Panels");
        GameMenuUI menu = Child<GameMenuUI>(panels.gameObject, "GameMenu");
        panels.panels.gameMenu = menu;
        menu.Ui = ui;
        menu.ui = Child(menu.gameObject, "MenuPanel", false);
        menu.TurnLabel = Child<Text>(menu.ui, "TurnLabel");
        menu.MainLabel = Child<Text>(menu.ui, "MainLabel");
        menu.OnlineLabel = Child<Text>(menu.ui, "OnlineLabel");
        menu.expansions = Scenes.Expansions(menu.ui, string.Empty, true);
        menu.LeaveButton = MenuButton(menu, "LeaveButton", menu.LeaveGame);
        menu.LogButton = MenuButton(menu, "LogButton", menu.ShowGameLog);
        menu.ConcedeButton = MenuButton(menu, "ConcedeButton", ui.Concede);
        menu.getProfileCall = Child<WwwCall>(menu.gameObject, "GetProfileCall");
        // The log is a child of Board, not of the menu; the menu reaches it only through
        // LogScript.
        GameLogScript log = Child<GameLogScript>(board, "GameLog");
        log.ui = Child(log.gameObject, "LogPanel", false);
        log.scroller = Child<ScrollRect>(log.ui, "Scroller");
        log.listHolder = Child(log.ui, "Lines");
        // The log line template is built as its own root and marked as a prefab, in the same way
        // as the card.
        GameObject line = new GameObject("LogLine");
        line.AddComponent<TMPro.TextMeshProUGUI>();
        log.listItem = EngineLoop.MarkPrefab(line);
        menu.LogScript = log;
    }

    /// <summary>
    /// Returns the button's GameObject, which is what the menu's LeaveButton, LogButton and
    /// ConcedeButton fields are given.
    /// </summary>
    private static GameObject MenuButton(GameMenuUI menu, string name, UnityAction click)
    {
        Button button = Child<Button>(menu.gameObject, name);
        button.onClick.AddListener(click);
        return button.gameObject;
    }

    // The ability menu of a card: its camera, the plane that cancels it and the places of 1-3 choices.
    private static void BuildCardMenu(GameObject board, AppUi ui)
    {
        CardMenuSystem menu = Child<CardMenuSystem>(board, "CardMenu");
        menu.ui = ui;
        // Reuses the board's card prefab, so this must run after Build sets ui.cardFab.
        menu.cardPrefab = ui.cardFab;
        menu.mMenuCamera = Child<Camera>(menu.gameObject, "MenuCamera");
        menu.cancelPlane = Child<CardMenuPlane>(menu.gameObject, "CardMenuPlane").gameObject;
        menu.cancelPlane.GetComponent<CardMenuPlane>().ui = ui;
        // The cancel plane's collider and renderer start disabled.
        menu.cancelPlane.AddComponent<BoxCollider>().enabled = false;
        menu.cancelPlane.AddComponent<Renderer>().enabled = false;
        // The nested loop makes 1 + 2 + 3 = 6 anchors, named MenuLoc1-0, MenuLoc2-0 and
        // MenuLoc2-1, then MenuLoc3-0 to MenuLoc3-2; nothing here keeps a reference to them.
        for (int i = 1; i < 4; i++)
            for (int j = 0; j < i; j++) Child(menu.gameObject, "MenuLoc" + i + "-" + j);
        ui.cardMenuSystem = menu;
    }

    // The board console: its window raises the input handler's event, which the board console reads.
    private static void BuildConsole(GameObject board, AppUi ui)
    {
        AppUiConsole boardConsole = Child<AppUiConsole>(board, "BoardConsole");
        boardConsole.ui = ui;
        ConsoleInputHandler input = boardConsole.gameObject.AddComponent<ConsoleInputHandler>();
        // The event object must exist before AddListener, since a fresh handler's event field is
        // not set here.
        input.OnConsoleEvent = new ConsoleInputHandler.ConsoleEvent();
        input.OnConsoleEvent.AddListener(boardConsole.ConsoleInput);
        // Input therefore flows from the Console window to the handler's OnConsoleEvent and on to
        // AppUiConsole.ConsoleInput.
        Child<Console>(board, "Console").OnInput = input;
    }

    private static void BuildAchievementPanel(GameObject board)
    {
        AchievementPanel panel = Child<AchievementPanel>(board, "AchievementPanel");
        // The four arrays are parallel and three long, so index i matches NoStar i, Star i,
        // Achievement i and Sound i; all of them live under the hidden Stars panel along with the
        // Done button.
        panel.panel = Child(panel.gameObject, "Stars", false);
        panel.nostars = Enumerable.Range(0, 3).Select(i => Child<RawImage>(panel.panel, "NoStar" + i).gameObject).ToArray();
        panel.stars = Enumerable.Range(0, 3).Select(i => Child<RawImage>(panel.panel, "Star" + i).gameObject).ToArray();
        panel.text = Enumerable.Range(0, 3).Select(i => Child<Text>(panel.panel, "Achievement" + i)).ToArray();
        panel.sounds = Enumerable.Range(0, 3).Select(i => Child<AudioSource>(panel.panel, "Sound" + i)).ToArray();
        Child<Button>(panel.panel, "Done").onClick.AddListener(panel.Done);
    }

    // What the tutorials look up by name: two message boxes, the zoomed card and the glows they light.
    private static void BuildTutorial(GameObject board, AppUi ui)
    {
        // The two message boxes are not stored anywhere here.
        Child<MessageBoxScript>(board, "MsgBox1");
        Child<MessageBoxScript>(board, "MsgBox2");
        ZoomCardScript2 zoom = Child<ZoomCardScript2>(board, "ZoomCard");
        zoom.ui = ui;
        zoom.cardRenderer = zoom.gameObject.AddComponent<Renderer>();
        zoom.UnzoomCollider = zoom.gameObject.AddComponent<BoxCollider>();
        // Makes four glows on the zoom card, named ZoomCard-IconGlow, ZoomCard-CostGlow,
        // ZoomCard-ScrapGlow and ZoomCard-ShieldGlow.
        foreach (string part in new[] { "Icon", "Cost", "Scrap", "Shield" }) Glow(zoom.gameObject, "ZoomCard-" + part + "Glow");
        // These glows are parented under objects Build already made, which is why BuildTutorial
        // runs last.
        Glow(ui.OppPlayerScript.gameObject, "OppAuth");
        Glow(ui.localDeckCounter.gameObject, "DeckGlow");
        Glow(ui.TradeIcon, "CoinIcon");
        Glow(ui.CombatIcon, "CombatGlow");
    }

    /// <summary>
    /// Each glow gets one default GlowColor style, and both its renderer and its GlowScript start
    /// disabled, so it shows nothing until something enables it.
    /// </summary>
    private static void Glow(GameObject parent, string name)
    {
        GlowScript glow = Child<GlowScript>(parent, name);
        glow.Styles = new[] { new GlowColor() };
        glow.gameObject.AddComponent<Renderer>().enabled = false;
        glow.enabled = false;
    }

    /// <summary>
    /// Like Child&lt;T&gt;, except that it adds a Renderer before the MissionStarIcon.
    /// </summary>
    private static MissionStarIcon Star(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.AddComponent<Renderer>();
        return go.AddComponent<MissionStarIcon>();
    }
}
