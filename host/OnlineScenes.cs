/*
 * Registers the online screens with EngineLoop and builds each one when its factory runs. Most
 * builders get a screen root from ShellScenes.Screen, give the screen's WwwCall fields their
 * server paths, and add buttons wired to the screen's methods; message boxes and popups are filled
 * in and then hidden. Buttons are wired in two styles: Unity UI Buttons whose onClick calls a
 * method directly, and GuiButtons that carry a message name and target the root object of their
 * hierarchy. Paths fills calls by reflection, keyed on field names in CallPaths. Board adds the
 * online parts to the graph from BoardScene.Build, but only where each part is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using com.belvaro;
using com.belvaro.rtnetwork;
using qualenia.uxml;

/// <summary>
/// The online screens' scenes: each screen with its navigation bridge, the session
/// (OnlineInfoManager, kept across scenes), its widgets, its WwwCalls with their server paths (the
/// paths were inspector values) and a button for each thing the screen's buttons did. The calls go
/// to OnlineInfoManager.ServerUrl (GAME_SERVER_URL). The board gets its online parts too.
/// </summary>
public static class OnlineScenes
{
    public static void Register()
    {
        // The call settings are set once, before any scene factory can run.
        WwwCallSettings.Default = ScriptableObject.CreateInstance<WwwStarRealmsSettings>();
        EngineLoop.RegisterScene("OnlineLoginScreen", () => Login());
        EngineLoop.RegisterScene("OnlineRegisterScreen", () => RegisterScreen());
        // Two scene names share one builder and differ only in the root object's name.
        EngineLoop.RegisterScene("OnlineMainScriptUI", () => Lobby("OnlineMainScriptUI"));
        EngineLoop.RegisterScene("OnlineMainMenuUI", () => Lobby("OnlineMainMenuUI"));
        EngineLoop.RegisterScene("OnlineStartChallengeScreenUI", () => Challenge());
        EngineLoop.RegisterScene("OnlineMainScript", () => LobbyG2());
        EngineLoop.RegisterScene("OnlineStartChallengeScript", () => ChallengeG2());
        EngineLoop.RegisterScene("OnlineAcceptChallengeScreenUI", () => AcceptChallenge());
        EngineLoop.RegisterScene("TermsOfServiceScreen", () => Terms());
        EngineLoop.RegisterScene("UserProfileScreenUI", () => Profile());
        // This uses the same scene name as BoardScene.Register, but wraps the built board with
        // Board so the online parts are added.
        EngineLoop.RegisterScene("gameboard2", () => Board(BoardScene.Build()));
        EngineLoop.RegisterScene("RaidWaitScreenUI", () => RaidWait());
        EngineLoop.RegisterScene("VaultAnimController", () => Vault());
        EngineLoop.RegisterScene("SrNotificationDisplay", () => Notifications());
        // The profile screen from ShellScenes only gets its call paths here.
        EngineLoop.RegisterScene("UserProfileScreen", () => Paths(ShellScenes.ProfileG2()));
        EngineLoop.RegisterScene("OnlineStartGameMenuUI", () => StartGameMenu());
        EngineLoop.RegisterScene("LeaguesScreen", () => Leagues());
        EngineLoop.RegisterScene("OnlineChangePasswordScreen", () => ChangePassword());
        EngineLoop.RegisterScene("LeaderboardScreenUxml", () => Leaderboard());
    }

    /// <summary>The server path of each call field, by the field's name.</summary>
    static readonly Dictionary<string, string> CallPaths = new Dictionary<string, string>
    {
        { "listActivityCall", "/listactivity" }, { "gameMovesCall", "/gamemoves" }, { "leaveQueueCall", "/leavequeue" },
        { "dismissCall", "/dismissrewards" }, { "getProfileCall", "/profile" }, { "getPurchasesCall", "/purchases" },
    };

    /// <summary>A plain screen's calls get their paths.</summary>
    static void Paths(Component screen)
    {
        // GetFields with no flags returns only public fields, and the type test is exact, so a
        // field declared as a WwwCall subclass is skipped. For example, a public WwwCall field
        // named leaveQueueCall gets "/leavequeue".
        foreach (var f in screen.GetType().GetFields().Where(f => f.FieldType == typeof(WwwCall) && CallPaths.ContainsKey(f.Name)))
        {
            WwwCall call = (WwwCall)f.GetValue(screen);
            // A field that is declared but null is skipped rather than created.
            if (call != null) Path(call, CallPaths[f.Name]);
        }
    }

    // ---- helpers ----

    static GameObject Screen(string name, Type type)
    {
        return ShellScenes.Screen(name, type).gameObject;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static WwwCall Call(GameObject parent, string path)
    {
        // The child is named after its path, e.g. "call /concede".
        return Path(Child<WwwCall>(parent, "call " + path), path);
    }

    /// <summary>A call the screen's builder has made: its path on the server.</summary>
    static WwwCall Path(WwwCall call, string path)
    {
        // Path changes the call in place and returns it, so Call can wrap Child in one expression.
        call.path = path;
        return call;
    }

    static Button Button(GameObject parent, string name, UnityAction onClick)
    {
        Button b = Child<Button>(parent, name);
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// The caption serves as both the object name and the label. The target is the root of parent's
    /// hierarchy, so a button nested inside a message box still addresses the screen root; param
    /// defaults to null.
    /// </summary>
    static GuiButton GuiButton(GameObject parent, string caption, string message, string param = null)
    {
        GuiButton b = Child<GuiButton>(parent, caption);
        b.text = caption;
        b.target = parent.transform.root.gameObject;
        b.targetMessage = message;
        b.targetParam = param;
        return b;
    }

    // ---- screens ----

    static void Login()
    {
        GameObject root = Screen("OnlineLoginScreen", typeof(OnlineLoginScript));
        OnlineLoginScript s = root.GetComponent<OnlineLoginScript>();
        Path(s.loginCall, "/login");
        GuiButton(root, "Sign In", "PerformLogin");
    }

    static void RegisterScreen()
    {
        GameObject root = Screen("OnlineRegisterScreen", typeof(OnlineRegisterScript));
        OnlineRegisterScript s = root.GetComponent<OnlineRegisterScript>();
        // The register screen's four input fields are moved into AccountForm, so the form's
        // Register and Later buttons and its fields all hide together; the form starts inactive.
        EULAPopupGUIManager eula = root.AddComponent<EULAPopupGUIManager>();
        eula.skin = GUI.skin;
        eula.createAccoutForm = new GameObject("AccountForm");
        eula.createAccoutForm.transform.SetParent(root.transform);
        foreach (Component c in new Component[] { s.EmailField, s.ConfirmEmailField, s.PasswordField, s.NameField })
            c.transform.SetParent(eula.createAccoutForm.transform);
        GuiButton(eula.createAccoutForm, "Register", "PerformRegister");
        GuiButton(eula.createAccoutForm, "Later", "Later");
        eula.createAccoutForm.SetActive(false);
    }

    /// <summary>The notification display with the manager that hands it notifications; a notification clicked opens its screen.</summary>
    static void Notifications()
    {
        // ShellScenes.Screen returns a Component, so the result is cast to the screen's type.
        SrNotificationDisplay s = (SrNotificationDisplay)ShellScenes.Screen("SrNotificationDisplay", typeof(SrNotificationDisplay));
        // The contents go under the popup so that closing the popup hides them too.
        s.popupContents.transform.SetParent(s.popup.transform);
        Button(s.popup, "Close", s.ClosePopup);
        s.popup.SetActive(false);
        // A clicked notification's screen is pushed through UiNavManager.Instance. The manager
        // lives under this display, which is what NotificationSource finds below.
        Child<QualeniaNotificationManager>(s.gameObject, "Notifications").onClickScreen = screen => UiNavManager.Instance.PushScreen(screen);
        s.gameObject.AddComponent<NotificationSource>();
    }

    /// <summary>Where notifications come from (the device's push): `send SrNotificationDisplay Notify TEXT`, `... Popup TEXT`.</summary>
    public class NotificationSource : MonoBehaviour
    {
        /// <summary>
        /// The notification's userData names the lobby screen, "OnlineMainScriptUI".
        /// </summary>
        public void Notify(string text)
        {
            QualeniaNotification n = new QualeniaNotification(text, true);
            n.userData["screen"] = "OnlineMainScriptUI";
            // FindObjectOfType returns the first active manager it finds; if there is none, the
            // Notify call throws.
            FindObjectOfType<QualeniaNotificationManager>().Notify(n);
        }

        public void Popup(string text)
        {
            QualeniaNotification n = new QualeniaNotification(text, true);
            // Popup differs from Notify only in setting the IsPopup flag instead of a screen.
            n.userData["IsPopup"] = "true";
            FindObjectOfType<QualeniaNotificationManager>().Notify(n);
        }
    }

    static void Lobby(string name)
    {
        GameObject root = Screen(name, typeof(OnlineMainScriptUI));
        OnlineMainScriptUI s = root.GetComponent<OnlineMainScriptUI>();
        Path(s.listActivityCall, "/listactivity");
        Path(s.gameMovesCall, "/gamemoves");
        Path(s.cancelChallengeCall, "/cancelchallenge");
        Path(s.leaveQueueCall, "/leavequeue");
        Path(s.addFriendCall, "/addfriend");
        // Makes four lobby rows, Row0 to Row3, each pointing back to the screen and each with its
        // own button, two labels and a bare MyTurn marker object.
        s.rows = Enumerable.Range(0, 4).Select(i =>
        {
            LobbyButtonUI row = Child<LobbyButtonUI>(root, "Row" + i);
            row.screen = s;
            row.button = row.gameObject.AddComponent<Button>();
            row.titleLabel = Child<TextMeshProUGUI>(row.gameObject, "Title");
            row.subtitleLabel = Child<TextMeshProUGUI>(row.gameObject, "Subtitle");
            row.myTurnMarker = new GameObject("MyTurn");
            row.myTurnMarker.transform.SetParent(row.transform);
            return row;
        }).ToArray();
        // The message box is hidden first; buttons can still be added as children of an inactive
        // object.
        s.PromptEndedGameMsgBox.SetActive(false);
        Button(s.PromptEndedGameMsgBox, "Replay", s.EndedGame_Replay);
        Button(s.PromptEndedGameMsgBox, "ReplayAll", s.EndedGame_ReplayAll);
        Button(s.PromptEndedGameMsgBox, "Rechallenge", s.EndedGame_Rechallenge);
        Button(s.PromptEndedGameMsgBox, "AddFavorite", s.AddFriend);
        Button(s.PromptEndedGameMsgBox, "Close", s.EndedGame_Close);
        s.CancelPopupMsgBox.SetActive(false);
        // The existing CancelButton is moved into the cancel popup, so it hides along with it.
        s.CancelButton.transform.SetParent(s.CancelPopupMsgBox.transform);
        Button(s.CancelPopupMsgBox, "Close", s.CancelPopupClose);
        s.scenarioLoadingMessage.SetActive(false);
        s.scenarioLoadErrorBox.SetActive(false);
        Button(root, "SignIn", () => s.LoadMenu("OnlineLoginScreen"));
        Button(root, "GetAccount", () => s.LoadMenu("OnlineRegisterScreen"));
        Button(root, "Challenge", () => s.LoadMenu("OnlineStartChallengeScreenUI"));
        Button(root, "Profile", () => s.LoadMenu("UserProfileScreenUI"));
        Button(root, "Refresh", s.RefreshList);
        Button(root, "Back", s.GoBack);
        // Button returns the new button, and its Highlight image child becomes the object that
        // flashes.
        s.flashNewGameBtn.target = Child<Image>(Button(root, "StartGame", s.StartGame).gameObject, "Highlight").gameObject;
        s.flashRaidBtn.target = Child<Image>(Button(root, "Raids", s.Open_Leagues).gameObject, "Highlight").gameObject;
        Button(root, "ChangePassword", s.ChangePassword);
        Button(root, "Leaderboard", s.Open_Leaderboard);
        Child<RaidRadar>(root, "RaidRadar");
    }

    /// <summary>The older (IMGUI) lobby: the same calls, LobbyButton rows.</summary>
    static void LobbyG2()
    {
        GameObject root = Screen("OnlineMainScript", typeof(OnlineMainScript));
        OnlineMainScript s = root.GetComponent<OnlineMainScript>();
        // Paths covers listActivityCall, gameMovesCall and leaveQueueCall by name;
        // cancelChallengeCall and addFriendCall are not keys in CallPaths, so they are set after
        // it.
        Paths(s);
        Path(s.cancelChallengeCall, "/cancelchallenge");
        Path(s.addFriendCall, "/addfriend");
        s.rows = Enumerable.Range(0, 4).Select(i =>
        {
            LobbyButton row = Child<LobbyButton>(root, "Row" + i);
            row.screen = s;
            return row;
        }).ToArray();
        s.PromptEndedGameLabel.transform.SetParent(s.PromptEndedGameMsgBox.transform);
        s.PromptEndedGameMsgBox.SetActive(false);
        // Each button's caption is also the message it sends, e.g. "EndedGame_Close".
        foreach (string m in new[] { "EndedGame_Replay", "EndedGame_ReplayAll", "EndedGame_Rechallenge", "AddFriend", "EndedGame_Close" })
            GuiButton(s.PromptEndedGameMsgBox, m, m);
        foreach (Component c in new Component[] { s.CancelPopupLabel, s.CancelButton, s.CancelButtonLabel })
            c.transform.SetParent(s.CancelPopupMsgBox.transform);
        // CancelButton already exists on the screen, so only its target and text are set here.
        s.CancelButton.target = root;
        s.CancelButton.text = "Cancel It";
        GuiButton(s.CancelPopupMsgBox, "Close", "CancelPopupClose");
        s.CancelPopupMsgBox.SetActive(false);
        // The scroll buttons are existing objects; a GuiButton is added to each with a message and
        // a target but no caption.
        s.nextBtn.AddComponent<GuiButton>().targetMessage = "ScrollNext";
        s.nextBtn.GetComponent<GuiButton>().target = root;
        s.prevBtn.AddComponent<GuiButton>().targetMessage = "ScrollPrev";
        s.prevBtn.GetComponent<GuiButton>().target = root;
        // The param carries the scene for LoadMenu; here that is the older IMGUI challenge scene,
        // not the UI one the newer lobby uses.
        GuiButton(root, "SignIn", "LoadMenu", "OnlineLoginScreen");
        GuiButton(root, "Challenge", "LoadMenu", "OnlineStartChallengeScript");
        GuiButton(root, "Refresh", "RefreshList");
        GuiButton(root, "Back", "GoBack");
        foreach (string m in new[] { "StartGame", "ChangePassword", "Open_Leaderboard", "Open_Leagues" })
            GuiButton(root, m, m);
    }

    /// <summary>The older (IMGUI) challenge screen: a name and the expansions.</summary>
    static void ChallengeG2()
    {
        GameObject root = Screen("OnlineStartChallengeScript", typeof(OnlineStartChallengeScript));
        OnlineStartChallengeScript s = root.GetComponent<OnlineStartChallengeScript>();
        Path(s.startChallengeCall, "/startchallenge");
        s.selexp.prefPrefix = SelectedExpansionsScriptUI.prefPrefixChallenge;
        // There is one button entry for each expansion key in ServerNames, and each entry's lock
        // type comes from Scenes.LockOf.
        s.selexp.buttonInfo = StarRealmsExpansionNames.ServerNames.Keys
            .Select(e => new ExpansionButtonInfo { expansion = e, lockType = Scenes.LockOf(e) }).ToArray();
        GuiButton(root, "Challenge!", "StartChallenge");
        GuiButton(root, "Back", "GoBack");
    }

    static void Challenge()
    {
        GameObject root = Screen("OnlineStartChallengeScreenUI", typeof(OnlineStartChallengeScreenUI));
        OnlineStartChallengeScreenUI s = root.GetComponent<OnlineStartChallengeScreenUI>();
        Path(s.startChallengeCall, "/startchallenge");
        Path(s.friendsListCall, "/friends");
        Path(s.addFriendCall, "/addfriend");
        Path(s.removeFriendCall, "/removefriend");
        // The screen's own expansion selector is destroyed and the field is pointed at a new one
        // from Scenes.Expansions, so no later code reads the destroyed selector.
        UnityEngine.Object.Destroy(s.selexp.gameObject);
        s.selexp = Scenes.Expansions(root, SelectedExpansionsScriptUI.prefPrefixChallenge);
        s.selexp.screenHelper = s;
        s.selexp.gameObject.AddComponent<ShellScenes.CloneNames>();
        s.friendsList = new List<OnlineStartChallengeScreenUI.FriendsListItem>();
        // Makes four favorite slots, Favorite0 to Favorite3, under the friends popup; each has its
        // own Remove button wired to that item's click.
        s.friendsListUIItems = Enumerable.Range(0, 4).Select(i =>
        {
            FriendsListItemUI item = Child<FriendsListItemUI>(s.friendsListPopup, "Favorite" + i);
            item.screen = s;
            item.nameLabel = Child<TextMeshProUGUI>(item.gameObject, "Name");
            item.recordLabel = Child<TextMeshProUGUI>(item.gameObject, "Record");
            item.contents = item.gameObject;
            Button(item.gameObject, "Remove" + i, item.RemoveFriendClick);
            return item;
        }).ToList();
        // Both existing popups are replaced by ones built with Popup, which starts hidden.
        UnityEngine.Object.Destroy(s.addFriendPopup.gameObject);
        UnityEngine.Object.Destroy(s.removeFriendPopup.gameObject);
        s.addFriendPopup = Popup(root, "AddFavoritePopup");
        s.removeFriendPopup = Popup(root, "RemoveFavoritePopup");
        s.addFriendBtn.onClick.AddListener(s.AddFriendClick);
        // The two buttons differ only in the flag passed to StartChallenge: false for
        // ChallengeAsync and true for ChallengeLive.
        Button(root, "ChallengeAsync", () => s.StartChallenge(false));
        Button(root, "ChallengeLive", () => s.StartChallenge(true));
        Button(root, "Back", s.GoBack);
    }

    static void RaidWait()
    {
        RaidWaitScreenUI s = (RaidWaitScreenUI)ShellScenes.Screen("RaidWaitScreenUI", typeof(RaidWaitScreenUI));
        // Paths gives any public WwwCall fields named in CallPaths their paths.
        Paths(s);
        s.tips = new List<string> { "Bases stay in play until they are destroyed.", "Allies help each other: play cards of one faction together." };
        Button(s.gameObject, "Back", s.BackButtonPressed);
        // Answering Yes to leaving the queue goes straight to GoBack, while No only closes the
        // box.
        Button(s.messageBoxLeaveQueue, "Yes", s.GoBack);
        Button(s.messageBoxLeaveQueue, "No", s.CloseMessageBox);
        Button(s.messageBoxError, "OK", s.CloseMessageBox);
        s.messageBoxLeaveQueue.SetActive(false);
        s.messageBoxError.SetActive(false);
    }

    /// <summary>The lobby's start-game menu: challenge a player, or a random opponent with the chosen expansions.</summary>
    static void StartGameMenu()
    {
        OnlineStartGameMenuUI s = (OnlineStartGameMenuUI)ShellScenes.Screen("OnlineStartGameMenuUI", typeof(OnlineStartGameMenuUI));
        Path(s.joinQueueCall, "/joinqueue");
        // The expansion selector is swapped in the same way as on the challenge screen, but it
        // uses the online preference prefix.
        UnityEngine.Object.Destroy(s.selexp.gameObject);
        s.selexp = Scenes.Expansions(s.gameObject, SelectedExpansionsScriptUI.prefPrefixOnline);
        s.selexp.screenHelper = s;
        s.selexp.gameObject.AddComponent<ShellScenes.CloneNames>();
        Button(s.gameObject, "ChallengePlayer", s.ChallengePlayer);
        Button(s.gameObject, "RandomAsync", () => s.RandomOpponent(false));
        Button(s.gameObject, "RandomLive", () => s.RandomOpponent(true));
        Button(s.gameObject, "Back", s.GoBack);
    }

    /// <summary>The leagues: the raid is the one the server has.</summary>
    static void Leagues()
    {
        LeaguesScreen s = (LeaguesScreen)ShellScenes.Screen("LeaguesScreen", typeof(LeaguesScreen));
        Path(s.joinQueueCall, "/joinqueue");
        // The league name passed to JoinLeague is fixed as "raid".
        Button(s.gameObject, "Raid", () => s.JoinLeague("raid"));
        Button(s.gameObject, "Back", s.GoBack);
    }

    static void ChangePassword()
    {
        OnlineChangePasswordScreen s = (OnlineChangePasswordScreen)ShellScenes.Screen("OnlineChangePasswordScreen", typeof(OnlineChangePasswordScreen));
        Path(s.changePasswordCall, "/changepassword");
        Button(s.gameObject, "Change", s.ChangePassword);
        Button(s.gameObject, "Back", s.GoBack);
    }

    /// <summary>The leaderboard, a markup page like the store's and the profile's.</summary>
    static void Leaderboard()
    {
        // The leaderboard is built by StoreScenes.Markup from its markup asset, not by
        // ShellScenes.Screen.
        UxmlContext ctx = StoreScenes.Markup("LeaderboardScreenUxml", typeof(LeaderboardScreenUxml), "uxml/LeaderboardScreenUxml");
        Path(ctx.GetComponent<LeaderboardScreenUxml>().leaderboardCall, "/leaderboard");
        Button(ctx.gameObject, "Back", ctx.GetComponent<LeaderboardScreenUxml>().GoBack);
    }

    /// <summary>The reward vault: an item for each kind of reward (private inspector fields), its dismiss button.</summary>
    static void Vault()
    {
        VaultAnimController s = (VaultAnimController)ShellScenes.Screen("VaultAnimController", typeof(VaultAnimController));
        Paths(s);
        s.navManager = UiNavManager.Instance;
        s.dismissButton.onClick.AddListener(s.Dismiss);
        // The dismiss button starts non-interactable.
        s.dismissButton.interactable = false;
        foreach (string kind in new[] { "avatar", "foilCard", "credits", "trophy" })
        {
            // Picks the item type per kind: "credits" gives VaultAnimCredits, "foilCard" gives
            // VaultAnimCard, and "avatar" and "trophy" both give VaultAnimImage.
            Type type = kind == "credits" ? typeof(VaultAnimCredits) : kind == "foilCard" ? typeof(VaultAnimCard) : typeof(VaultAnimImage);
            GameObject go = new GameObject(kind);
            go.transform.SetParent(s.transform);
            VaultAnimItem item = (VaultAnimItem)go.AddComponent(type);
            item.text = Child<TextMeshProUGUI>(go, "Text");
            // Each item type gets the child parts it uses: an image, an image plus a number, or a
            // card renderer.
            if (item is VaultAnimImage image) image.image = Child<RawImage>(go, "Image");
            if (item is VaultAnimCredits credits) { credits.image = Child<RawImage>(go, "Image"); credits.number = Child<TextMeshProUGUI>(go, "Number"); }
            if (item is VaultAnimCard card) card.cardRenderer = Child<MeshRenderer>(go, "Card");
            // The item is stored in the controller's private instance field whose name equals the
            // kind; if no such field existed, GetField would return null and this line would
            // throw.
            typeof(VaultAnimController).GetField(kind, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(s, item);
        }
        s.gameObject.AddComponent<VaultIntro>();
    }

    /// <summary>The vault's opening animation, whose end event shows the first reward.</summary>
    public class VaultIntro : MonoBehaviour
    {
        System.Collections.IEnumerator Start()
        {
            // After half a second the first reward is shown, but only if the controller's private
            // static rewards field is non-null.
            yield return new WaitForSeconds(0.5f);
            if (typeof(VaultAnimController).GetField("rewards", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null) != null)
                SendMessage("ShowNext");
        }
    }

    /// <summary>
    /// The popup has a description label and Yes and No buttons with no listeners, and it starts
    /// inactive.
    /// </summary>
    static MessageBoxInputPopup Popup(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        MessageBoxInputPopup p = go.AddComponent<MessageBoxInputPopup>();
        p.descriptionLabel = Child<TextMeshProUGUI>(go, "Description");
        p.yesButton = Child<Button>(go, "Yes");
        p.noButton = Child<Button>(go, "No");
        go.SetActive(false);
        return p;
    }

    static void AcceptChallenge()
    {
        GameObject root = Screen("OnlineAcceptChallengeScreenUI", typeof(OnlineAcceptChallengeScreenUI));
        OnlineAcceptChallengeScreenUI s = root.GetComponent<OnlineAcceptChallengeScreenUI>();
        Path(s.acceptChallengeCall, "/acceptchallenge");
        Path(s.declineChallengeCall, "/declinechallenge");
        Button(root, "Accept", s.Accept);
        Button(root, "Decline", s.Decline);
        Button(root, "Back", s.GoBack);
    }

    static void Terms()
    {
        GameObject root = Screen("TermsOfServiceScreen", typeof(TermsOfServiceScript));
        TermsOfServiceScript s = root.GetComponent<TermsOfServiceScript>();
        // The screen's existing submit and browser GuiButtons are given captions and are aimed at
        // this root.
        s.submitBtn.text = "Submit";
        s.submitBtn.target = root;
        s.submitBtn.targetMessage = "Submit";
        s.browserBtn.text = "Read in Browser";
        s.browserBtn.target = root;
        s.browserBtn.targetMessage = "Browser";
        // Each toggle copies its state into the screen's flag whenever it changes.
        Child<Toggle>(root, "Agree").onValueChanged.AddListener(on => s.AgreeCheckbox = on);
        Toggle news = Child<Toggle>(root, "News");
        // isOn is set before any listener is attached, so setting it does not run the listener,
        // and NewsCheckbox is not updated by this line.
        news.isOn = true;
        news.onValueChanged.AddListener(on => s.NewsCheckbox = on);
    }

    static void Profile()
    {
        GameObject root = Screen("UserProfileScreenUI", typeof(UserProfileScreenUI));
        UserProfileScreenUI s = root.GetComponent<UserProfileScreenUI>();
        Path(s.getProfileCall, "/profile");
        Path(s.getPurchasesCall, "/purchases");
        Button(root, "RestorePurchases", s.SyncPurchases);
        Button(root, "SyncCampaign", s.OnSyncGameData);
        Button(root, "Logout", s.Logout);
        Button(root, "Back", s.GoBack);
    }

    /// <summary>The board's online parts, where the board's own builder has not put them.</summary>
    static void Board(GameObject board)
    {
        // Every part below is guarded by a null check, so parts that BoardScene.Build already made
        // are kept rather than duplicated.
        Scenes.Globals();
        AppUi ui = board.GetComponent<AppUi>();
        if (board.GetComponent<UiScreen>() == null) board.AddComponent<UiScreen>();
        // The network controller is added beside the controllers Build puts on the board.
        if (board.GetComponent<NetworkGameController>() == null) board.AddComponent<NetworkGameController>();
        if (ui.concedeCall == null) ui.concedeCall = Call(board, "/concede");
        if (ui.onlineConcedePopup == null)
        {
            ui.onlineConcedePopup = new GameObject("OnlineConcedePopup");
            ui.onlineConcedePopup.transform.SetParent(board.transform);
            ui.onlineConcedeText = Child<Text>(ui.onlineConcedePopup, "Text");
            ui.onlineConcedeButton = Button(ui.onlineConcedePopup, "OK", ui.CloseConcedePopup);
            ui.onlineConcedePopup.SetActive(false);
        }
        // GetComponentInChildren also checks the board itself, but by default it looks only at
        // active objects.
        if (board.GetComponentInChildren<NetworkBattleBoard>() == null)
        {
            NetworkBattleBoard net = Child<NetworkBattleBoard>(board, "Network");
            net.networkManager = Child<SrNetworkManager>(net.gameObject, "Moves");
            net.networkManager.sendMoveCall = Call(net.gameObject, "/move");
            net.receiver = Child<SrReceiver>(net.gameObject, "GameSocket");
            net.Timer = Child<RealtimeTimerManager>(net.gameObject, "Clocks");
            net.Timer.PlayerTimer = Child<BattleboardClock>(net.Timer.gameObject, "PlayerClock");
            net.Timer.PlayerTimer.label = Child<TextMeshProUGUI>(net.Timer.PlayerTimer.gameObject, "Time");
            net.Timer.OpponentTimer = Child<BattleboardClock>(net.Timer.gameObject, "OpponentClock");
            net.Timer.OpponentTimer.label = Child<TextMeshProUGUI>(net.Timer.OpponentTimer.gameObject, "Time");
            // The clocks start hidden.
            net.Timer.gameObject.SetActive(false);
            net.leaveButton = Button(net.gameObject, "Leave", ui.BackToMainMenu).gameObject;
            net.nextGameButton = Button(net.gameObject, "NextGame", net.GoNextGame).gameObject;
        }
        // When the board comes from BoardScene.Build, Panels already exists and this block is
        // skipped.
        BattleboardUIController panels = board.GetComponentInChildren<BattleboardUIController>();
        if (panels == null)
        {
            panels = Child<BattleboardUIController>(board, "Panels");
            GameObject menu = Scenes.Blank("GameMenu", typeof(GameMenuUI));
            menu.transform.SetParent(panels.transform);
            GameMenuUI m = menu.GetComponent<GameMenuUI>();
            m.Ui = ui;
            m.expansions = Scenes.Expansions(menu, SelectedExpansionsScriptUI.prefPrefixOnline);
            m.ui.SetActive(false);
            panels.panels.gameMenu = m;
            Button(board, "Menu", m.ShowMenu);
            Button(board, "Concede", ui.Concede);
        }
        GameMenuUI gameMenu = panels.panels.gameMenu;
        // A menu with no profile call gets a new one; an existing call with an empty path, such as
        // one made bare by a builder, gets the opponent details path instead. A call that already
        // has a path is left as it is.
        if (gameMenu.getProfileCall == null) gameMenu.getProfileCall = Call(gameMenu.gameObject, "/opponentdetails");
        else if (string.IsNullOrEmpty(gameMenu.getProfileCall.path)) Path(gameMenu.getProfileCall, "/opponentdetails");
    }
}
