/*
 * Registers builders by name: scene builders with EngineLoop and prefab builders with Resources,
 * each assembling a GameObject from components when called. Store and Profile go through Markup,
 * which builds the screen, adds the given processors and the header processor, and adds the
 * UxmlContext last with its document path. Fields are wired either directly or, for private
 * serialized fields, through Set by reflection, so a wrong field name only fails when its builder
 * runs. AdBlock and AdBlockG2 put the ad handler and AdRotation on one object, because AdRotation
 * finds its handler with GetComponent.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.belvaro;
using qualenia.uxml;

/// <summary>
/// The store's scenes: the store pages ("BuyMainPackageScreen", "BuyExpansionScreenUI") and the
/// markup profile page, each a UxmlContext with its processors; the ad blocks (new and old GUI)
/// with their rotation; and the prefabs the markup's elements are made from.
/// </summary>
public static class StoreScenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("BuyMainPackageScreen", () => Store("BuyMainPackageScreen", typeof(StoreScreenUI), "uxml/BuyMainPackageScreen"));
        // The names StoreScreenUI and StoreController build the same scene as
        // BuyMainPackageScreen, under the screen name BuyMainPackageScreen and with the same
        // document.
        foreach (string n in new[] { "StoreScreenUI", "StoreController" })
        {
            EngineLoop.RegisterScene(n, () => Store("BuyMainPackageScreen", typeof(StoreScreenUI), "uxml/BuyMainPackageScreen"));
        }
        // The expansion store passes a null document, so its UxmlContext gets no document path.
        EngineLoop.RegisterScene("BuyExpansionScreenUI", () => Store("BuyExpansionScreenUI", typeof(BuyExpansionScreenUI), null));
        EngineLoop.RegisterScene("UserProfileScreenUxml", () => Profile());
        EngineLoop.RegisterScene("AdScriptHandlerUI", () => AdBlock());
        EngineLoop.RegisterScene("AdScriptHandler", () => AdBlockG2());
        Resources.RegisterPrefab("prefabs/uxml/header", () => Header());
        // Each prefab is created fresh on every request; the button prefab is a Button with a
        // child text object named Label.
        Resources.RegisterPrefab("prefabs/uxml/text", () => new GameObject("text", typeof(TextMeshProUGUI)));
        Resources.RegisterPrefab("prefabs/uxml/button", () => Label(new GameObject("button", typeof(Button)), "Label"));
        Resources.RegisterPrefab("prefabs/uxml/buybutton", () => BuyButton());
        Resources.RegisterPrefab("prefabs/uxml/cardmesh", () => CardMesh());
    }

    /// <summary>What the inspector sets in a [SerializeField] private field.</summary>
    private static void Set(object target, string field, object value)
    {
        // GetField with NonPublic and Instance looks only for non-public instance fields of the
        // target's runtime type; a missing field gives null, and SetValue then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    private static GameObject Label(GameObject go, string name)
    {
        // Returns the parent rather than the new child, so the call can wrap a fresh object
        // inline, as the button prefab does.
        Child(go, name).AddComponent<TextMeshProUGUI>();
        return go;
    }

    /// <summary>A markup screen: the screen, a UxmlContext on document and the processors.</summary>
    public static UxmlContext Markup(string name, Type screen, string document, params Type[] processors)
    {
        Component root = ShellScenes.Screen(name, screen);
        foreach (Type p in processors)
        {
            root.gameObject.AddComponent(p);
        }
        root.gameObject.AddComponent(Scenes.ScreenType("UxmlHeaderProcessor"));
        UxmlContext ctx = root.gameObject.AddComponent<UxmlContext>();
        ctx.document = document;
        return ctx;
    }

    private static void Store(string name, Type screen, string document)
    {
        // The card-mesh processor is looked up by name through Scenes.ScreenType, while the
        // buy-button processor is referenced as a type.
        UxmlContext ctx = Markup(name, screen, document, typeof(UxmlBuyButtonProcessor), Scenes.ScreenType("UxmlCardMeshProcessor"));
        GameObject root = ctx.gameObject;
        root.AddComponent<IosIapHelper>();
        StoreController store = root.AddComponent<StoreController>();
        store.iab = root.AddComponent<GoogleIabHelper>();
        store.status = Child(root, "status").AddComponent<TextMeshProUGUI>();
        // This lookup relies on Markup having already added UxmlBuyButtonProcessor; the processor
        // reaches the controller only through its private store field.
        Set(root.GetComponent<UxmlBuyButtonProcessor>(), "store", store);
    }

    private static void Profile()
    {
        UxmlContext ctx = Markup("UserProfileScreenUxml", typeof(UserProfileScreenUxml), "uxml/UserProfileScreenUxml");
        UserProfileScreenUxml screen = ctx.GetComponent<UserProfileScreenUxml>();
        screen.getPurchasesCall.path = "/purchases";
        screen.getPurchasesCall.settings = ScriptableObject.CreateInstance<WwwStarRealmsSettings>();
        ProfileScreenClickHandler clicks = ctx.gameObject.AddComponent<ProfileScreenClickHandler>();
        Set(clicks, "profileScreen", screen);
        // Clicks in the markup go to the click handler, which reaches the screen through its
        // private profileScreen field.
        ctx.onClick.AddListener(clicks.HandleClicks);
    }

    private static GameObject Header()
    {
        GameObject go = new GameObject("header");
        UxmlHeader h = go.AddComponent<UxmlHeader>();
        h.title = Child(go, "title").AddComponent<TextMeshProUGUI>();
        h.inAppHeader = Child(go, "inAppHeader");
        h.inAppBackButton = Child(go, "inAppBackButton");
        return go;
    }

    private static GameObject BuyButton()
    {
        GameObject go = new GameObject("buybutton");
        UxmlStoreButtonManager m = go.AddComponent<UxmlStoreButtonManager>();
        m.buyButton = go.AddComponent<Button>();
        // The label and the purchase button component are private fields, so they are set through
        // Set.
        Set(m, "label", Child(go, "label").AddComponent<TextMeshProUGUI>());
        Set(m, "steamIapButton", go.AddComponent<SteamIapButton>());
        return go;
    }

    private static GameObject CardMesh()
    {
        GameObject go = new GameObject("cardmesh");
        ((RectTransform)go.transform).sizeDelta = new Vector2(200, 300);
        UxmlCardMesh card = go.AddComponent<UxmlCardMesh>();
        card.cardRenderer = Child(go, "mesh").AddComponent<MeshRenderer>();
        card.cosmeticMap = go.AddComponent<SpecialEffectsMap>();
        card.button = Child(go, "cardButton").AddComponent<Button>();
        // A rectSize of 2 by 3 keeps the same ratio as the 200 by 300 sizeDelta set above.
        card.rectSize = new Vector2(2, 3);
        card.baseScale = 1;
        return go;
    }

    /// <summary>The ad block of the menu (uGUI): click it to open the ad shown.</summary>
    private static void AdBlock()
    {
        ScreenHelper menu = (ScreenHelper)ShellScenes.Screen("AdScriptHandlerUI", typeof(ScreenHelper));
        GameObject root = menu.gameObject;
        AdScriptHandlerUI ad = root.AddComponent<AdScriptHandlerUI>();
        ad.menu = menu;
        ad.adGroup = Child(root, "adGroup").AddComponent<CanvasGroup>();
        ad.adImage = Child(root, "adImage").AddComponent<RawImage>();
        ad.title = Child(root, "title").AddComponent<TextMeshProUGUI>();
        ad.description = Child(root, "description").AddComponent<TextMeshProUGUI>();
        ad.defaultBackground = new Texture2D(512, 256);
        AdRotation rotation = root.AddComponent<AdRotation>();
        // The whole block is clickable: a Button on the root forwards clicks to
        // AdRotation.AdClicked, which opens the ad currently shown.
        root.AddComponent<Button>().onClick.AddListener(rotation.AdClicked);
    }

    /// <summary>The ad block of the older menu (IMGUI): `send AdScriptHandler AdClicked` opens the ad shown.</summary>
    private static void AdBlockG2()
    {
        StartMenuScreen menu = (StartMenuScreen)ShellScenes.Screen("AdScriptHandler", typeof(StartMenuScreen));
        GameObject root = menu.gameObject;
        AdScriptHandler ad = root.AddComponent<AdScriptHandler>();
        ad.menu = menu;
        ad.adButton = Child(root, "adButton").AddComponent<GuiImage>();
        // No Button is added here; AdRotation finds the AdScriptHandler on this same object when
        // it starts.
        root.AddComponent<AdRotation>();
    }
}
