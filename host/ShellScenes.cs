/*
 * Builds the menu screens as scenes. Register maps scene names to builder lambdas that run only
 * when a scene loads. Each builder calls Screen, which makes the root with the screen script and
 * NavManagerBridge, uses Wire to fill empty widget fields with child objects, ensures the globals
 * exist and adds a music object. The builder then adjusts those wired children and adds the
 * buttons, as uGUI Buttons bound to methods or as IMGUI GuiButtons that send messages. CloneNames
 * gives runtime clones names that a command can address.
 */
using System;
using System.Linq;
using System.Reflection;
using com.belvaro;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The menu screens' scenes: each screen's root holds its script and NavManagerBridge, a child for
/// each widget field (the game's own widgets too, wired a level down), the globals and the music, and
/// the buttons the scene files would wire to the screen's methods.
/// </summary>
public static class ShellScenes
{
    /// <summary>Screens that need nothing beyond their wired fields, by scene name.</summary>
    private static readonly string[] Plain = {
        "CreditsScreenScript", "SettingsQuality",
        "SettingsResolution", "RadioButtonScript", "TextScroller", "MissionIntroZoomCardScript",
        "RealtimeTimerManager", "SettingsQualityScroller", "SettingsResolutionScroller",
        "PassAndPlayScreen"
    };

    public static void Register()
    {
        foreach (string name in Plain)
        {
            string n = name;
            // Plain screens need no adjustment: ScreenType finds their class by the scene name,
            // and Screen wires it.
            EngineLoop.RegisterScene(n, () => Screen(n, Scenes.ScreenType(n)));
        }
        EngineLoop.RegisterScene("ScreenHelper", () => MenuRoot());
        EngineLoop.RegisterScene("StartMenuScreen", () => MenuRootG2());
        EngineLoop.RegisterScene("SettingsScreen", () => Settings());
        EngineLoop.RegisterScene("PassAndPlayScreenUI", () => PassAndPlay());
        EngineLoop.RegisterScene("MissionIntroScreenUI", () => MissionIntro());
        // Both "MissionIntro" and "MissionIntroScreen" build the same G1 intro screen.
        EngineLoop.RegisterScene("MissionIntro", () => MissionIntroG1());
        EngineLoop.RegisterScene("MissionIntroScreen", () => MissionIntroG1());
        EngineLoop.RegisterScene("MainMenu", () => MainMenuG1());
        EngineLoop.RegisterScene("CutsceneScript", () => Cutscene());
        EngineLoop.RegisterScene("gameboard", () => OldBoard());
        // Both network scene names build a root named "PerformNetworkScreen"; only the script type
        // differs.
        EngineLoop.RegisterScene("PerformNetworkScreen", () => Network(typeof(PerformNetworkScreen)));
        EngineLoop.RegisterScene("PerformNetworkScript", () => Network(typeof(PerformNetworkScript)));
        EngineLoop.RegisterScene("MissionIntroScreen2", () => MissionIntro2());
        EngineLoop.RegisterScene("EULAPopupGUIManager", () => Eula());
        EngineLoop.RegisterScene("PushNotifSettingsScreen", () => PushNotif());
        EngineLoop.RegisterScene("RadioButtonScript", () => Radio());
        EngineLoop.RegisterScene("AvatarManager", () => AvatarTile());
        EngineLoop.RegisterScene("UserProfileScreen", () => ProfileG2());
        EngineLoop.RegisterScene("SelectedExpansionsScriptUI", () => ExpansionPicker());
    }

    /// <summary>A screen's root: the script, its bridge, the sound, and its widget fields filled.</summary>
    public static Component Screen(string name, Type type)
    {
        // The root carries the scene name, so `click` and `send` can find it by that name.
        GameObject root = new GameObject(name);
        Component screen = root.AddComponent(type);
        root.AddComponent<NavManagerBridge>();
        // Wiring runs before the globals and music exist, so only the screen's own fields are
        // filled here.
        Wire(screen, root, 1);
        Scenes.Globals();
        // The music object is created without a parent, so it is a second root of the scene and
        // not a child of the screen.
        GameObject audio = new GameObject("Music");
        MusicController music = audio.AddComponent<MusicController>();
        music.source = audio.AddComponent<AudioSource>();
        music.mixer = new AudioMixer();
        music.musicClips = new MusicInfo[0];
        return screen;
    }

    /// <summary>Fills each empty widget field with a child; the game's widgets get theirs too, depth levels down.</summary>
    private static void Wire(Component c, GameObject parent, int depth)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // Fields that already hold an object are kept, so values set by the script's
            // initializers or by an earlier builder survive.
            if (f.GetValue(c) as UnityEngine.Object != null) continue;
            // When the field's type accepts the root's ScreenHelper, the field is pointed at the
            // root's component instead of a new child, so a nested widget talks back to its
            // screen. If the root has no ScreenHelper, IsInstanceOfType(null) is false and this
            // step is skipped.
            if (t.IsInstanceOfType(parent.transform.root.GetComponents<Component>().FirstOrDefault(x => x is ScreenHelper)))
            {
                f.SetValue(c, parent.transform.root.GetComponent(t));
                continue;
            }
            // Any concrete component type counts as a widget, except the navigation manager and
            // the screen types, which never get a fresh child.
            bool widget = typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(UiNavManager)
                && !typeof(ScreenHelper).IsAssignableFrom(t) && !typeof(StartMenuScreen).IsAssignableFrom(t);
            // GameObject fields get a child only when parent is the scene root, so GameObject
            // fields of nested widgets stay empty. Other non-widget fields are left alone.
            if (!widget && (t != typeof(GameObject) || parent.transform.parent != null)) continue;
            GameObject child = new GameObject(f.Name);
            child.transform.SetParent(parent.transform);
            if (t == typeof(GameObject)) { f.SetValue(c, child); continue; }
            // A Transform field takes the child's own transform, because every GameObject already
            // has one.
            if (t == typeof(Transform)) { f.SetValue(c, child.transform); continue; }
            Component w = child.AddComponent(t);
            f.SetValue(c, w);
            // Only the game's own widget types are wired further, one level fewer each time.
            // Screen passes 1, so the screen's widgets are wired at depth 0: their widget fields
            // get children, but those children get nothing.
            if (depth > 0 && t.Assembly == typeof(StartGameScript).Assembly) Wire(w, child, depth - 1);
        }
    }

    /// <summary>
    /// Adds a named child under parent holding one new component of type T, which the builders then
    /// set up.
    /// </summary>
    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>A uGUI button with a caption, calling action.</summary>
    private static Button Button(GameObject parent, string name, UnityAction action)
    {
        Button b = Child<Button>(parent, name);
        // The caption equals the object name, so `click NAME` and Look both use the same word.
        Child<TextMeshProUGUI>(b.gameObject, "Label").text = name;
        b.onClick.AddListener(action);
        return b;
    }

    /// <summary>An IMGUI button sending message (with param) to target.</summary>
    private static GuiButton GuiButton(GameObject parent, string caption, GameObject target, string message, string param = null)
    {
        // The IMGUI button's object is named by its caption, so `click` finds it by the text it
        // shows.
        GuiButton b = Child<GuiButton>(parent, caption);
        b.text = caption;
        b.target = target;
        b.targetMessage = message;
        b.targetParam = param;
        return b;
    }

    /// <summary>
    /// Each name is a scene that the root menus open by passing it to LoadMenu.
    /// </summary>
    private static string[] MenuTargets = { "MissionIntroScreenUI", "PassAndPlayScreenUI", "SettingsScreen", "CreditsScreenScript", "UserProfileScreenUI" };

    private static void MenuRoot()
    {
        ScreenHelper s = (ScreenHelper)Screen("ScreenHelper", typeof(ScreenHelper));
        foreach (string target in MenuTargets)
        {
            string to = target;
            // Each button loads its own target scene through the screen's LoadMenu.
            Button(s.gameObject, to, () => s.LoadMenu(to));
        }
        Button(s.gameObject, "Sync", s.OnSyncGameData);
        Button(s.gameObject, "Rules", s.ReadRules);
        Button(s.gameObject, "Quit", s.Quit);
    }

    private static void MenuRootG2()
    {
        StartMenuScreen s = (StartMenuScreen)Screen("StartMenuScreen", typeof(StartMenuScreen));
        foreach (string target in MenuTargets)
        {
            // The G2 menu uses IMGUI buttons that send LoadMenu with the scene name as the
            // parameter, rather than uGUI listeners.
            GuiButton(s.gameObject, target, s.gameObject, "LoadMenu", target);
        }
        GuiButton(s.gameObject, "Sync", s.gameObject, "OnSyncGameData");
        GuiButton(s.gameObject, "Quit", s.gameObject, "Quit");
    }

    private static void Settings()
    {
        SettingsScreen s = (SettingsScreen)Screen("SettingsScreen", typeof(SettingsScreen));
        // The two volume sliders go down to -80, and the two animation-speed sliders run from 0.5
        // to 4.
        foreach (Slider sl in new[] { s.soundSlider, s.musicSlider }) sl.minValue = -80f;
        foreach (Slider sl in new[] { s.myAnimSlider, s.oppAnimSlider }) { sl.minValue = 0.5f; sl.maxValue = 4f; }
        s.soundSlider.onValueChanged.AddListener(s.OnSoundSliderUpdate);
        s.musicSlider.onValueChanged.AddListener(s.OnMusicSliderUpdate);
        s.myAnimSlider.onValueChanged.AddListener(s.OnMyAnimSliderUpdate);
        s.oppAnimSlider.onValueChanged.AddListener(s.OnOppAnimSliderUpdate);
        s.staticCamera.onValueChanged.AddListener(s.OnStaticCameraClick);
        s.dynamicStarfield.onValueChanged.AddListener(s.OnDynamicStarfieldClick);
        // The mute icon sits under the sound slider and starts hidden. Its listener is added after
        // the screen's own, so the screen's sound handler runs first on each change.
        SliderOnMinEnabler mute = Child<SliderOnMinEnabler>(s.soundSlider.gameObject, "Mute");
        mute.slider = s.soundSlider;
        mute.obj = Child<Image>(mute.gameObject, "MuteIcon").gameObject;
        mute.obj.SetActive(false);
        s.soundSlider.onValueChanged.AddListener(mute.OnSliderUpdate);

        SettingsQualityScroller q = Child<SettingsQualityScroller>(s.gameObject, "Quality");
        // The row is the template the scroller clones. elementsHolder is the scroller itself, so
        // the clones become its children, where CloneNames renames them.
        q.scrollerElement = Row(q.gameObject, "QualityRow");
        q.elementsHolder = q.transform;
        q.baseColor = Color.white;
        q.selectedColor = Color.yellow;
        // The quality dialog is hidden at first and carries its question and answer captions.
        q.applyQualityDialog = Popup(s.gameObject, "ApplyQuality");
        q.applyQualityDialog.descriptionLabel.text = "The game quits to apply the new quality. Apply it?";
        q.applyQualityDialog.yesLabel.text = "Yes";
        q.applyQualityDialog.noLabel.text = "No";
        // CloneNames renames the quality rows the scroller creates.
        q.gameObject.AddComponent<CloneNames>();
        SettingsResolutionScroller r = Child<SettingsResolutionScroller>(s.gameObject, "Resolution");
        r.scrollerElement = Row(r.gameObject, "ResolutionRow");
        r.elementsHolder = r.transform;
        r.baseColor = Color.white;
        r.selectedColor = Color.yellow;
        // The full-screen checkbox is a child of the resolution scroller and calls its handler
        // when toggled.
        r.fullScreenCheckbox = Child<Toggle>(r.gameObject, "FullScreen");
        r.fullScreenCheckbox.onValueChanged.AddListener(r.OnFullScreenCheckboxClick);
        r.gameObject.AddComponent<CloneNames>();
        Button(s.gameObject, "Store", s.GoStore);
        Button(s.gameObject, "Contact", s.ContactUs);
        Button(s.gameObject, "Back", s.GoBack);
    }

    /// <summary>
    /// A scroller row template: a text to show the row's value, and a Button to select it.
    /// </summary>
    private static GameObject Row(GameObject parent, string name)
    {
        GameObject row = new GameObject(name);
        row.transform.SetParent(parent.transform);
        row.AddComponent<TextMeshProUGUI>();
        row.AddComponent<Button>();
        return row;
    }

    /// <summary>A MessageBoxInputPopup (hidden): text, Yes and No.</summary>
    private static MessageBoxInputPopup Popup(GameObject parent, string name)
    {
        // The popup's children are named Text, Yes and No, so `click Yes` reaches the button once
        // the popup is shown.
        MessageBoxInputPopup p = Child<MessageBoxInputPopup>(parent, name);
        p.descriptionLabel = Child<TextMeshProUGUI>(p.gameObject, "Text");
        p.yesButton = Child<Button>(p.gameObject, "Yes");
        p.yesLabel = Child<TextMeshProUGUI>(p.yesButton.gameObject, "Label");
        p.noButton = Child<Button>(p.gameObject, "No");
        p.noLabel = Child<TextMeshProUGUI>(p.noButton.gameObject, "Label");
        // The popup starts inactive, so Look lists it without its children until something shows
        // it.
        p.gameObject.SetActive(false);
        return p;
    }

    private static void PassAndPlay()
    {
        PassAndPlayScreenUI s = (PassAndPlayScreenUI)Screen("PassAndPlayScreenUI", typeof(PassAndPlayScreenUI));
        // The expansions and warning box that Wire created are replaced by fully built ones. The
        // old objects are destroyed so they do not stay in the scene next to the new ones.
        UnityEngine.Object.Destroy(s.expansions.gameObject);
        UnityEngine.Object.Destroy(s.warningBox.gameObject);
        s.expansions = Scenes.Expansions(s.gameObject, SelectedExpansionsScriptUI.prefPrefixPassPlay);
        // The picker calls back into this screen through screenHelper.
        s.expansions.screenHelper = s;
        s.expansions.gameObject.AddComponent<CloneNames>();
        s.warningBox = Popup(s.gameObject, "WarningBox");
        Button(s.gameObject, "Start", s.StartGame);
        Button(s.gameObject, "Back", s.GoBack);
    }

    private static void MissionIntro()
    {
        MissionIntroScreenUI s = (MissionIntroScreenUI)Screen("MissionIntroScreenUI", typeof(MissionIntroScreenUI));
        // Five missions, each with its own sprite name and a shared "locked" sprite; Look shows
        // the sprite name of a mission button.
        s.buttonInfo = Enumerable.Range(1, 5).Select(i => new MissionButtonInfo
            { buttonName = "mission" + i, normalSprite = new Sprite { name = "mission" + i }, lockedSprite = new Sprite { name = "locked" } }).ToArray();
        // missionButtonsHolder is a top-level GameObject field, so Wire has already given it a
        // child object.
        s.missionButtonsHolder.AddComponent<HorizontalLayoutGroup>();
        // The mission prefab is the object Wire created for the field. It gets a button, the
        // mission script, an icon and three star children.
        GameObject fab = s.missionButtonPrefab;
        fab.AddComponent<Button>();
        MissionButtonScript mb = fab.AddComponent<MissionButtonScript>();
        mb.icon = fab.AddComponent<Image>();
        mb.stars = Enumerable.Range(1, 3).Select(i => Child<Image>(fab, "Star" + i).gameObject).ToArray();
        s.storyPopup.SetActive(false);
        s.rulesPopup.SetActive(false);
        // The titles and texts are moved under their popups, so hiding a popup hides them too.
        s.storyTitle.transform.SetParent(s.storyPopup.transform);
        s.storyText.transform.SetParent(s.storyPopup.transform);
        foreach (TextMeshProUGUI t in new[] { s.missionRulesTitle, s.missionRulesSubHeader, s.missionRulesText })
            t.transform.SetParent(s.rulesPopup.transform);
        Button(s.storyPopup, "CloseStory", s.HideStory);
        Button(s.rulesPopup, "CloseRules", s.HideRules);
        // The accept button calls AcceptMission, and its caption text is moved under it.
        s.acceptButton.onClick.AddListener(s.AcceptMission);
        s.acceptButtonText.transform.SetParent(s.acceptButton.transform);
        s.acceptButtonText.text = "Accept";
        // The difficulty button is new here; the screen's difficulty text is moved under it.
        Button difficulty = Child<Button>(s.gameObject, "Difficulty");
        difficulty.onClick.AddListener(s.ToggleDifficulty);
        s.difficultyButtonText.transform.SetParent(difficulty.transform);
        s.normalModeText = "Normal";
        s.hardModeText = "Hard";
        // Empty arrays stand where the screen expects lists, so loops over them run zero times.
        s.coloredElements = new Graphic[0];
        // Three achievement lines, each an icon with gray and lit star sprites.
        s.achievementLines = Enumerable.Range(1, 3).Select(i => new AchievementLine
        {
            icon = Child<Image>(s.gameObject, "Achievement" + i),
            grayStar = new Sprite { name = "gray" },
            activeStar = new Sprite { name = "star" },
        }).ToArray();
        // Each line's description text is a child of its icon.
        foreach (AchievementLine l in s.achievementLines) l.description = Child<TextMeshProUGUI>(l.icon.gameObject, "Text");
        s.pages = new GuiElement[0];
        Button(s.gameObject, "Story", s.ShowStory);
        Button(s.gameObject, "Rules", s.ShowRules);
        Button(s.gameObject, "Back", s.GoBack);
    }

    /// <summary>The G1 start: a map of mission buttons and the difficulty button.</summary>
    private static void MainMenuG1()
    {
        StartMenuScreen s = (StartMenuScreen)Screen("MainMenu", typeof(StartMenuScreen));
        foreach (int i in new[] { 1, 2, 3 })
        {
            // Three mission buttons. Mission 1 has no prerequisite and mission i needs level i-1,
            // so Mission 3 needs "levels/level2". The hard level is always level3-hard and needs
            // level3.
            SelectMissionButton b = Child<SelectMissionButton>(s.gameObject, "Mission " + i);
            b.text = "Mission " + i;
            b.target = s.gameObject;
            b.normalLevel = "levels/level" + i;
            b.normalLevelPrereq = i == 1 ? "" : "levels/level" + (i - 1);
            b.hardLevel = "levels/level3-hard";
            b.hardLevelPrereq = "levels/level3";
            b.lockImage = new Texture2D(1, 1) { name = "locked" };
            b.unlockImage = new Texture2D(1, 1) { name = "mission" + i };
        }
        // The difficulty button is added bare, with no target set here.
        Child<SelectDifficultyButton>(s.gameObject, "Difficulty");
    }

    private static void MissionIntroG1()
    {
        MissionIntroScreen s = (MissionIntroScreen)Screen("MissionIntro", typeof(MissionIntroScreen));
        // Three synopsis labels, named synopsis1 to synopsis3.
        s.synopsisLabels = Enumerable.Range(1, 3).Select(i => Child<GuiLabel>(s.gameObject, "synopsis" + i)).ToArray();
        GuiButton(s.gameObject, "Read story", s.gameObject, "ReadStory");
        GuiButton(s.gameObject, "Start mission", s.gameObject, "StartMission");
        GuiButton(s.gameObject, "Back", s.gameObject, "GoBack");
    }

    private static void Cutscene()
    {
        CutsceneScript s = (CutsceneScript)Screen("CutsceneScript", typeof(CutsceneScript));
        // When no earlier scene or @ call set a level, the cutscene starts level 1.
        if (CutsceneScript.InitLevel == null) CutsceneScript.InitLevel = "levels/level1";
        // The transition prefab comes from the builder registered by Scenes.Register under that
        // path.
        s.transitionPrefab = (GameObject)Resources.Load("prefabs/SMFadeTransition");
        GuiButton(s.gameObject, "Read story", s.gameObject, "OnReadStoryClick");
        GuiButton(s.gameObject, "Begin", s.gameObject, "OnBeginClick");
        GuiButton(s.gameObject, "Back", s.gameObject, "OnBackClick");
    }

    /// <summary>The G1 board scene: the board, starting the level the cutscene showed.</summary>
    private static void OldBoard()
    {
        AppUi ui = BoardScene.Build().GetComponent<AppUi>();
        // The "levels/" prefix is removed: "levels/level2" becomes "level2", and with no level set
        // it is "level1".
        ui.defaultLevel = (CutsceneScript.InitLevel ?? "levels/level1").Replace("levels/", "");
    }

    private static void Network(Type type)
    {
        // Both network types are used through PerformNetworkScript, and the cancel button sends
        // GoBack to the root.
        PerformNetworkScript s = (PerformNetworkScript)Screen("PerformNetworkScreen", type);
        s.cancelBtn.text = "Cancel";
        s.cancelBtn.target = s.gameObject;
        s.cancelBtn.targetMessage = "GoBack";
    }

    private static void MissionIntro2()
    {
        MissionIntroScreen2 s = (MissionIntroScreen2)Screen("MissionIntroScreen2", typeof(MissionIntroScreen2));
        s.buttonInfo = Enumerable.Range(1, 5).Select(i => new MissionButtonInfo
            { buttonName = "mission" + i, normalSprite = new Sprite { name = "mission" + i }, lockedSprite = new Sprite { name = "locked" } }).ToArray();
        // The mission button prefab is made here as its own object and marked as a prefab, with an
        // image and three star children.
        GameObject fab = new GameObject("MissionButton");
        fab.AddComponent<GuiImage>();
        fab.AddComponent<MissionButtonScript>().stars = Enumerable.Range(1, 3).Select(i => Child<GuiImage>(fab, "Star" + i).gameObject).ToArray();
        s.missionButtonPrefab = EngineLoop.MarkPrefab(fab);
        GuiElement story = Child<GuiElement>(s.gameObject, "StoryPage");
        GuiElement rules = Child<GuiElement>(s.gameObject, "RulesPage");
        GuiElement challenges = Child<GuiElement>(s.gameObject, "ChallengesPage");
        s.storyLabel.transform.SetParent(story.transform);
        s.rulesLabel.transform.SetParent(rules.transform);
        s.achievementsHeader.transform.SetParent(challenges.transform);
        // The pages are kept in this order: story, rules, player screen, AI screen, challenges;
        // Next and Prev move through them.
        s.pages = new GuiElement[] { story, rules, s.playerScreen, s.aiScreen, challenges };
        s.coloredElements = new GuiElement[0];
        s.achievementLines = new AchievementLine[0];
        s.normalModeText = "Normal";
        s.hardModeText = "Hard";
        s.nextButton = GuiButton(s.gameObject, "Next", s.gameObject, "NextPage").gameObject;
        s.prevButton = GuiButton(s.gameObject, "Prev", s.gameObject, "PrevPage").gameObject;
        // The accept and difficulty buttons were created by Wire; Target gives them captions and
        // messages.
        Target(s.acceptButton, "Accept", s.gameObject, "AcceptMission");
        Target(s.difficultyButton, "Normal", s.gameObject, "ToggleDifficulty");
        GuiButton(s.gameObject, "Back", s.gameObject, "GoBack");
    }

    private static void Target(GuiButton b, string text, GameObject target, string message)
    {
        b.text = text;
        b.target = target;
        b.targetMessage = message;
    }

    private static void Eula()
    {
        EULAPopupGUIManager e = (EULAPopupGUIManager)Screen("EULAPopupGUIManager", typeof(EULAPopupGUIManager));
        // The popup uses the current IMGUI skin.
        e.skin = GUI.skin;
        // The account form starts hidden and holds a label.
        e.createAccoutForm.SetActive(false);
        Child<GuiLabel>(e.createAccoutForm, "Form").text = "Create your account";
    }

    private static void PushNotif()
    {
        PushNotifSettingsScreen s = (PushNotifSettingsScreen)Screen("PushNotifSettingsScreen", typeof(PushNotifSettingsScreen));
        // The GcmManager child is what Look reports as the four notification switches.
        Child<GcmManager>(s.gameObject, "Gcm");
        GuiButton(s.gameObject, "Back", s.gameObject, "GoBack");
    }

    internal static UserProfileScreen ProfileG2()
    {
        UserProfileScreen s = (UserProfileScreen)Screen("UserProfileScreen", typeof(UserProfileScreen));
        // Wire already created the three profile buttons; here they get captions and target
        // messages.
        Target(s.syncButton, "Sync campaign", s.gameObject, "OnSyncGameData");
        Target(s.restorePurchasesBtn, "Restore purchases", s.gameObject, "SyncPurchases");
        Target(s.okButton, "OK", s.gameObject, "GoBack");
        return s;
    }

    /// <summary>One avatar tile, as the avatar picker would fill it (locked here).</summary>
    private static void AvatarTile()
    {
        AvatarManager a = (AvatarManager)Screen("AvatarManager", typeof(AvatarManager));
        // The tile shows one locked avatar.
        a.Avatar = new Avatar { name = "Scout", text = "Scout", isLocked = true };
    }

    private static void Radio()
    {
        RadioButtonScript r = (RadioButtonScript)Screen("RadioButtonScript", typeof(RadioButtonScript));
        r.PrefName = "radio.selected";
        r.OnClick = new UnityEvent();
        // Three options, each sending Select with its index as a string ("0", "1", "2"). The
        // choice is saved under the pref name "radio.selected".
        r.radios = Enumerable.Range(0, 3).Select(i => GuiButton(r.gameObject, "Option " + i, r.gameObject, "Select", i.ToString())).ToArray();
    }

    private static void ExpansionPicker()
    {
        // The picker's host is a bare ScreenHelper named after the scene, so the picker has a
        // screen to call back into.
        ScreenHelper s = (ScreenHelper)Screen("SelectedExpansionsScriptUI", typeof(ScreenHelper));
        SelectedExpansionsScriptUI e = Scenes.Expansions(s.gameObject, SelectedExpansionsScriptUI.prefPrefixVsAi);
        e.screenHelper = s;
        e.gameObject.AddComponent<CloneNames>();
    }

    /// <summary>Names the clones a screen makes at its start after what they show (exp.CoreSet, "1920 x 1080", ...), as distinct scene objects.</summary>
    public class CloneNames : MonoBehaviour
    {
        /// <summary>
        /// Set on the first Update, so the renaming happens once.
        /// </summary>
        private bool mDone;

        void Update()
        {
            // The work waits for the first Update, which comes after the screens' start code has
            // made their clones.
            if (mDone) return;
            mDone = true;
            foreach (Transform child in transform)
            {
                ExpansionToggleButtonUI t = child.GetComponent<ExpansionToggleButtonUI>();
                TextMeshProUGUI text = child.GetComponent<TextMeshProUGUI>();
                // Expansion buttons become "exp." plus the expansion, such as exp.CoreSet. A text
                // row is renamed to its text only if its name ends in "(Clone)", so the template
                // row keeps its own name.
                if (t != null) child.gameObject.name = "exp." + t.bi.expansion;
                else if (text != null && child.gameObject.name.EndsWith("(Clone)")) child.gameObject.name = text.text;
            }
        }
    }
}
