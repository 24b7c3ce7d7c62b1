/*
 * Drives the menu screens inside the hosted engine: each test opens a scene, runs the engine loop
 * for a while so the screens set themselves up, then acts through text commands (send, click,
 * type) or direct method calls. Results are checked in PlayerPrefs, the active scene, the
 * navigation stack and what GUI.Drawn recorded. Some tests reset the engine and open a screen
 * again to show that state comes back from what was stored. The network test serves one reply from
 * a local HTTP listener on a free port.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu screens as the host builds them, driven through their own methods and the device.
/// </summary>
public class ShellTests : EngineTest
{
    /// <summary>
    /// Returns whatever object of type T the engine finds first, so it assumes the open scene holds
    /// one such component.
    /// </summary>
    private static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Sprite names of the mission buttons in child order; a locked mission shows the sprite named
    /// "locked".
    /// </summary>
    private static string[] MissionSprites()
    {
        return Find<MissionIntroScreenUI>().missionButtonsHolder.GetComponentsInChildren<MissionButtonScript>()
            .Select(b => b.icon.sprite.name).ToArray();
    }

    [Fact]
    public void ACompletedLevelUnlocksTheNextMission()
    {
        // Progress kept in a form that no longer reads starts afresh.
        PlayerPrefs.SetString("SyncedData", "not a saved store");
        Open("ScreenHelper");
        // Half a second of frames lets the scene run its startup before any command is sent.
        EngineLoop.Run(0.5f);
        Program.Command("send ScreenHelper ConsoleInput completelevel levels/level1");
        Program.Command("click MissionIntroScreenUI");
        Assert.Equal("MissionIntroScreenUI", EngineLoop.ActiveScene);
        // After level 1 is completed, only missions 1 and 2 are open and the last two stay locked.
        Assert.Equal(new[] { "mission1", "mission2", "locked", "locked" }, MissionSprites());

        // The older mission screen opens on the highest open mission.
        Open("MissionIntroScreen2");
        EngineLoop.Run(0.5f);
        // The header names a chapter title rather than a mission number, so the check covers which
        // mission the screen opened on.
        Assert.Equal("Chapter 1: Boom Town", Find<MissionIntroScreen2>().headerLabel.text);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Open("ScreenHelper");
        Find<ScreenHelper>().ConsoleInput("completelevel levels/level1");
        Find<ScreenHelper>().ConsoleInput("setAchievement levels/level1 5");
        // The engine reset and ForgetProgress come before the screen opens, so the open mission 2
        // and the five stars asserted below have to come from stored data.
        EngineLoop.Reset();
        ForgetProgress();
        Open("MissionIntroScreenUI");
        EngineLoop.Run(0.5f);
        Assert.Equal("mission2", MissionSprites()[1]);
        // The stars set for level 1 through setAchievement appear on the first mission button.
        Assert.Equal(5, Find<MissionIntroScreenUI>().missionButtonsHolder.GetComponentsInChildren<MissionButtonScript>()[0].Stars);
    }

    [Fact]
    public void AcceptingAMissionOpensTheBoardWithThatLevel()
    {
        Open("MissionIntroScreenUI");
        EngineLoop.Run(0.5f);
        Program.Command("send MissionIntroScreenUI ShowStory");
        Assert.Contains("escort", Find<MissionIntroScreenUI>().storyText.text);
        // Accepting switches to the board scene with level 1 loaded and leaves one screen on the
        // navigation stack.
        Program.Command("click acceptButton");
        Assert.Equal("gameboard2", EngineLoop.ActiveScene);
        Assert.Equal("levels/level1", AppUi.Instance.game.LevelStr);
        Assert.Equal(1, UiNavManager.Instance.ScreensInStack);
    }

    [Fact]
    public void PassAndPlayRefusesEqualNamesAndStartsWithBoth()
    {
        Open("PassAndPlayScreenUI");
        EngineLoop.Run(0.5f);
        Program.Command("type p1 Ann");
        Program.Command("type p2 Ann");
        // Equal names make Start show the warning box instead of starting; Yes closes it so a
        // second name can be typed.
        Program.Command("click Start");
        Assert.True(Find<PassAndPlayScreenUI>().warningBox.gameObject.activeSelf);
        Program.Command("click Yes");
        Program.Command("type p2 Bob");
        Program.Command("click exp.ColonyWars");
        // An expansion that is not bought cannot be selected, so its pref stays 0 until
        // SetPurchased lets the second click store 1.
        Assert.Equal(0, PlayerPrefs.GetInt("selexp.passplay.ColonyWars"));
        Registration.Instance.SetPurchased(PackageNames.ColonyWars, true);
        Program.Command("click exp.ColonyWars");
        Program.Command("click Start");
        Assert.Equal("gameboard2", EngineLoop.ActiveScene);
        string look = Program.Look();
        Assert.Contains("Ann", look);
        Assert.Contains("Bob", look);
        Assert.Equal("Bob", PlayerPrefs.GetString("PassAndPlay.P2"));
        Assert.Equal(1, PlayerPrefs.GetInt("selexp.passplay.ColonyWars"));
    }

    [Fact]
    public void SettingsAreStoredAfterConfirmingAndKeptAfterAQuit()
    {
        Open("SettingsScreen");
        EngineLoop.Run(0.5f);
        Program.Command("send soundSlider set_value -70");
        Program.Command("click staticCamera");
        Program.Command("click 1920 x 1080");
        Program.Command("click FullScreen");
        // The slider was set to -70 yet -80 is stored, so the screen does not save the slider
        // value unchanged.
        Assert.Equal(-80f, PlayerPrefs.GetFloat("sound.sfxVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("starfield.norotate"));
        Assert.Equal(1920, PlayerPrefs.GetInt("resolution.width"));
        Program.Command("click High");
        Program.Command("click No");
        // Choosing High and then refusing the confirmation leaves no quality key stored at all.
        Assert.False(PlayerPrefs.HasKey("QualitySettings.QualityLevel"));
        Program.Command("click Low");
        Program.Command("click Yes");
        Assert.Equal(0, PlayerPrefs.GetInt("QualitySettings.QualityLevel"));
        // Confirming Low stores quality level 0 and asks the engine to quit.
        Assert.True(EngineLoop.QuitRequested);

        // The engine keeps the screen and quality it quit with; the next start shows them.
        EngineLoop.Reset();
        Open("SettingsScreen");
        EngineLoop.Run(0.5f);
        Assert.True(Find<SettingsResolutionScroller>().fullScreenCheckbox.isOn);
        // After the reset the chosen resolution and quality are marked yellow and the unchosen
        // High stays white.
        Assert.Equal(Color.yellow, GameObject.Find("1920 x 1080").GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.Equal(Color.yellow, GameObject.Find("Low").GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.Equal(Color.white, GameObject.Find("High").GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.True(Find<SliderOnMinEnabler>().obj.activeSelf);
    }

    [Fact]
    public void TheEulaMustBeAcceptedBeforeTheForm()
    {
        Open("EULAPopupGUIManager");
        EngineLoop.Run(0.5f);
        Assert.Contains(GUI.Drawn, d => d.Contains("licensed to you"));
        Program.Command("click Continue");
        // Continue without ticking the licence box keeps the account form hidden.
        Assert.False(Find<EULAPopupGUIManager>().createAccoutForm.activeSelf);
        Program.Command("click I accept the terms of the License Agreement");
        Program.Command("click Continue");
        Assert.True(GameObject.Find("createAccoutForm").activeSelf);
    }

    [Fact]
    public void PushNotificationSettingsAreKept()
    {
        Open("PushNotifSettingsScreen");
        EngineLoop.Run(0.5f);
        Program.Command("send PushNotifSettingsScreen set_IsNotify false");
        // Turning notifications off disables the sound toggle and stores 0 under the notification
        // pref.
        Assert.False(Find<PushNotifSettingsScreen>().notif_soundToggle.enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("gcm.notification"));
    }

    [Fact]
    public void ARadioGroupSavesItsChoice()
    {
        Open("RadioButtonScript");
        EngineLoop.Run(0.5f);
        Program.Command("click Option 2");
        Assert.Equal(2, PlayerPrefs.GetInt("radio.selected"));
    }

    [Fact]
    public void TheOldMissionScreensLockAndStartMissions()
    {
        Open("MainMenu");
        EngineLoop.Run(0.5f);
        // Mission 2 is locked when nothing is completed, so its button leaves the main menu open;
        // mission 1 opens the intro.
        Program.Command("click Mission 2");
        Assert.Equal("MainMenu", EngineLoop.ActiveScene);
        Program.Command("click Mission 1");
        Assert.Equal("MissionIntro", EngineLoop.ActiveScene);
        Assert.Contains("label Defeat Raider Captain.", GUI.Drawn);
        Program.Command("click Start mission");
        Assert.Equal("gameboard2", EngineLoop.ActiveScene);
        Assert.Equal("levels/level1", AppUi.Instance.game.LevelStr);
    }

    [Fact]
    public void TheSecondMissionScreenShowsLocks()
    {
        Open("MissionIntroScreen2");
        EngineLoop.Run(0.5f);
        Program.Command("send MissionIntroScreen2 SelectMissionLevel 1");
        // Index 1 is the second mission; with no progress it shows the lock text and its accept
        // button is disabled.
        Assert.Equal("Complete the previous mission to unlock.", Find<MissionIntroScreen2>().lockLabel.text);
        Assert.False(Find<MissionIntroScreen2>().acceptButton.enabled);
    }

    [Fact]
    public void SyncNeedsALogin()
    {
        Open("ScreenHelper");
        Program.Command("click Sync");
        // Without a login, Sync only draws a message pointing to Play Online.
        Assert.Contains(GUI.Drawn, d => d.Contains("log in from Play Online"));
    }

    [Theory]
    [InlineData("b:", "CreditsScreenScript,SettingsScreen")]
    [InlineData("b:2", "CreditsScreenScript")]
    [InlineData("p:PassAndPlayScreenUI", "CreditsScreenScript,PassAndPlayScreenUI")]
    [InlineData("MissionIntroScreenUI", "CreditsScreenScript,SettingsScreen,MissionIntroScreenUI")]
    [InlineData("m:Server says no", "CreditsScreenScript,SettingsScreen,PerformNetworkScreen")]
    public void TheNetworkScreenGoesWhereItsResultSays(string result, string stack)
    {
        // Listening on port 0 makes the system pick a free port; the probe stops right away so
        // HttpListener can bind the same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Only one request is answered, with the body "OK fine"; the callback is expected to
        // receive just "fine".
        server.BeginGetContext(ar =>
        {
            HttpListenerContext c = server.EndGetContext(ar);
            byte[] body = System.Text.Encoding.UTF8.GetBytes("OK fine");
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }, null);
        try
        {
            Open("ScreenHelper");
            UiNavManager.Instance.PushScreen("CreditsScreenScript");
            EngineLoop.Run(0.5f);
            UiNavManager.Instance.PushScreen("SettingsScreen");
            EngineLoop.Run(0.5f);
            string got = null;
            PerformNetworkScript.Init("Test", "Waiting", new WWW("http://127.0.0.1:" + port + "/"), (s, text) => { got = text; return result; }, true);
            UiNavManager.Instance.PushScreen("PerformNetworkScreen");
            // Polls up to 500 frames 10 ms apart, about five seconds, until the screen clears Www
            // after handling the reply.
            for (int i = 0; i < 500 && PerformNetworkScript.Www != null; i++)
            {
                Thread.Sleep(10);
                EngineLoop.Frame();
            }
            EngineLoop.Run(0.5f);
            Assert.Equal("fine", got);
            Assert.Equal(stack, string.Join(",", UiNavManager.Instance.screens));
            Assert.Equal(UiNavManager.Instance.CurrentScreen, EngineLoop.ActiveScene);
            if (result.StartsWith("m:"))
            {
                Assert.Equal("Server says no", Find<PerformNetworkScreen>().textLabel.text);
                Assert.Equal("OK", Find<PerformNetworkScreen>().cancelBtn.text);
            }
        }
        finally
        {
            // The listener is stopped even when an assertion fails, so the port is released for
            // later cases.
            server.Stop();
        }
    }
}
