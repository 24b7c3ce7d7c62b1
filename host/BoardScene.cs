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
        EngineLoop.RegisterScene("gameboard2", () => Build());
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    private static QualeniaSeqAnim Seq(GameObject parent, string name)
    {
        return Child<QualeniaSeqAnim>(parent, name);
    }

    public static GameObject Build()
    {
        GameObject board = new GameObject("Board");
        AppUi ui = board.AddComponent<AppUi>();
        board.AddComponent<AiGameController>();
        board.AddComponent<GameAiScript>();
        board.AddComponent<PassAndPlayGameController>();

        ui.cardSystem = Child<QualeniaCardSystem>(board, "CardSystem");
        ui.inputModes = new QualeniaInputMode[] {
            Child<QualeniaInputMode>(board, "NullInput"),
            Child<QualeniaInputMode>(board, "StandardInput"),
            Child<MessageBoxInputMode>(board, "MessageBoxInputMode")
        };
        ui.missionsInput = Child<QualeniaInputMode>(board, "MissionsInput");

        // One scroller a zone: mine, the opponent's, and the neutral rows.
        GameObject zones = Child(board, "Zones");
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
            infos.Add(new SrScrollerInfo { Loc = loc, Player = SrScrollerPlayer.None, Scroller = Child<QualeniaBaseScroller>(zones, loc == CardLoc.Null ? "Scrapped" : loc.ToString()) });
        }
        ui.ScrollerInfo = infos.ToArray();
        ui.cardSystem.scrollers = new[] { Child<QualeniaBaseScroller>(zones, "SpaceScroller") };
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
        ui.cardAnimations = new[] { new AppUiCardAnimation { reason = CardMovedReason.RevealHero, anim = Seq(animator.gameObject, "RevealHero") } };
        ui.cosmeticsMap = Child<SpecialEffectsMap>(board, "Cosmetics");
        ui.starfieldInitializer = Child<RandomInitializerManager>(board, "Starfield");

        // The card prefab.
        GameObject card = new GameObject("Card");
        CardScript script = card.AddComponent<CardScript>();
        script.cardRenderer = card.AddComponent<Renderer>();
        card.AddComponent<BoxCollider>();
        card.AddComponent<FlexEventTrigger>();
        ui.cardFab = EngineLoop.MarkPrefab(card);

        ui.achievementButton = Child<AchievementButton>(board, "AchievementButton");
        ui.LocalPlayerScript = Child<PlayerClick>(board, "LocalPlayer");
        ui.OppPlayerScript = Child<PlayerClick>(board, "OppPlayer");
        ui.tradeCounter = Child<TextSetter>(Child(board, "TradeIcon"), "Trade");
        ui.combatCounter = Child<TextSetter>(Child(board, "CombatIcon"), "Combat");
        ui.localDeckCounter = Child<TextSetter>(board, "LocalDeck");
        ui.remoteDeckCounter = Child<TextSetter>(board, "RemoteDeck");
        ui.LocalPlayerStars = Enumerable.Range(0, 3).Select(i => Star(board, "LocalStar" + i)).ToList();
        ui.RemotePlayerStars = Enumerable.Range(0, 3).Select(i => Star(board, "RemoteStar" + i)).ToList();
        ui.localTurnEvents = new UnityEvent();
        ui.oppTurnEvents = new UnityEvent();
        ui.localPlayerLoyalty = Child<Image>(board, "LocalLoyalty");
        ui.remotePlayerLoyalty = Child<Image>(board, "RemoteLoyalty");
        ui.centerInformer = Child(board, "CenterInformer");
        ui.wonScreen = Child(board, "WonScreen", false);
        ui.lostScreen = Child(board, "LostScreen", false);

        Child<Camera>(board, "Camera").gameObject.AddComponent<CameraScript>();
        return board;
    }

    private static MissionStarIcon Star(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.AddComponent<Renderer>();
        return go.AddComponent<MissionStarIcon>();
    }
}
