/*
 * Tests the store and purchase-driven screens: the buy button reports a failed purchase and owns
 * nothing afterward, the enabled ads depend on which packages are owned, and hard mode turns on
 * only through a registered purchase. Each test sets purchases through Registration or prefs,
 * opens a scene and runs the engine before reading the UI.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The store: buying through the billing stand-in (always unpaid), the ads each purchase state
/// shows, and the hard-mode gate. Purchases are set here by the test alone.
/// </summary>
public class StoreTests : EngineTest
{
    /// <summary>
    /// After the button's handlers run, one second of engine time lets the purchase result reach
    /// the screen.
    /// </summary>
    private static void Click(string name)
    {
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(1);
    }

    private static string Status()
    {
        return GameObject.Find("status").GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void BuyingTheMainPackageIsRefusedAndUnlocksNothing()
    {
        Open("SettingsScreen");
        EngineLoop.Run(1);
        Object.FindObjectOfType<SettingsScreen>().GoStore();
        EngineLoop.Run(1);
        Assert.Equal("BuyMainPackageScreen", EngineLoop.ActiveScene);
        // The store records the screen it came from, here settings.
        Assert.Equal("settings", StoreScreenUI.prevScreen);
        Assert.Equal("Buy the full game", GameObject.Find("buy").GetComponentInChildren<TextMeshProUGUI>().text);

        Click("buy");

        Assert.Equal("Purchase failed: " + GoogleIAB.NotSupported, Status());
        Assert.False(Registration.Instance.IsPurchase(PackageNames.MainPackage));
    }

    [Theory]
    [InlineData("AdScriptHandlerUI", false, false, "#MainPackage")]
    [InlineData("AdScriptHandlerUI", true, false, "#ColonyWars")]
    [InlineData("AdScriptHandlerUI", true, true, "")]
    [InlineData("AdScriptHandler", false, false, "#MainPackage")]
    [InlineData("AdScriptHandler", true, false, "#ColonyWars")]
    [InlineData("AdScriptHandler", true, true, "")]
    public void TheAdsShownFollowWhatIsOwned(string scene, bool main, bool expansion, string shown)
    {
        Registration.Instance.SetPurchased(PackageNames.MainPackage, main);
        Registration.Instance.SetPurchased(PackageNames.ColonyWars, expansion);
        Open(scene);
        EngineLoop.Run(1);

        AdRotation rotation = Object.FindObjectOfType<AdRotation>();
        Assert.Equal(2, rotation.ads.Count);
        // Of the two ads, nothing owned enables the main package ad, owning only the main package
        // enables the Colony Wars ad, and owning both enables none.
        Assert.Equal(shown, string.Join(" ", rotation.ads.Where(a => a.IsEnabled).Select(a => a.url)));
    }

    [Fact]
    public void HardModeNeedsTheMainPackage()
    {
        BoolPrefBackedVar hard = new BoolPrefBackedVar("chapterone.hardmode", false);
        hard.Value = true;
        // The main package pref is written directly, yet the screen still turns the stored hard
        // mode off and the first toggle refuses, so a raw pref alone does not count as owning the
        // package.
        PlayerPrefs.SetInt(Registration.PrefKey(PackageNames.MainPackage), 1);
        Open("MissionIntroScreenUI");
        EngineLoop.Run(1);
        MissionIntroScreenUI screen = Object.FindObjectOfType<MissionIntroScreenUI>();
        Assert.False(hard.Value);

        screen.ToggleDifficulty();
        Assert.False(hard.Value);

        // The fourth normal mission is selected; hard mode has two.
        Program.Command("send MissionIntroScreenUI SelectMissionLevel 3");
        Registration.Instance.SetPurchased(PackageNames.MainPackage, true);
        screen.ToggleDifficulty();
        // Once SetPurchased registers the main package, the toggle turns hard mode on and the
        // title switches to a hard mission.
        Assert.True(hard.Value);
        Assert.Equal("Chapter 1: Solar Winds", screen.missionTitle.text);
    }
}
