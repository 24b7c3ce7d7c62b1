using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using com.belvaro;
using qualenia.Functional;

/// <summary>
/// The online session (one per program, kept across scenes): who is logged in and their tokens,
/// avatar, profile and cosmetics, kept in PlayerPrefs so a restart stays logged in. Also builds the
/// older WWW requests (terms, sync, registration) against the configured server.
///
/// The server address is a setting, never a fixed address: ServerUrl (a full base URL such as
/// http://127.0.0.1:5180, set by code or by the GAME_SERVER_URL environment variable) or
/// ServerOverride (host[:port], from GAME_SERVER; WwwStarRealmsSettings puts https:// before it).
/// </summary>
public partial class OnlineInfoManager : MonoBehaviour
{
    public static OnlineInfoManager Instance;

    public static Option<string> ServerOverride = Option.Return(Environment.GetEnvironmentVariable("GAME_SERVER"));

    private static string mServerUrl;

    /// <summary>
    /// The base URL of the server: what was set, else GAME_SERVER_URL, else https:// and the
    /// override; null when none is configured (calls then fail with "No server address").
    /// </summary>
    public static string ServerUrl
    {
        get
        {
            if (!string.IsNullOrEmpty(mServerUrl))
            {
                return mServerUrl;
            }
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (!string.IsNullOrEmpty(env))
            {
                return env.TrimEnd('/');
            }
            return ServerOverride.Match(s => "https://" + s, () => (string)null);
        }
        set { mServerUrl = value != null ? value.TrimEnd('/') : null; }
    }

    /// <summary>
    /// Where PubservClient connects: the server's host, at the port PUBSERV_PORT (a setting, 5181 by default).
    /// </summary>
    public static string HOST { get { return new Uri(ServerUrl).Host; } }
    public static int PUBSERV_PORT = Convert.ToInt32(Environment.GetEnvironmentVariable("PUBSERV_PORT") ?? "5181");

    const string PrefName = "online.playername";
    const string PrefToken = "online.token";
    const string PrefSecondaryToken = "online.secondarytoken";
    const string PrefCosmetics = "online.cosmetics";

    public string termsPath = "/acceptterms";
    public string syncPath = "/sync";
    public string accountPath = "/account";
    public string profilePath = "/profile";

    /// <summary>
    /// Tells the server to award the avatars earned by campaign progress; nothing when not wired.
    /// </summary>
    public WwwCall awardAvatarsCall;

    public PrefBackedVar PlayerAvatar = new PrefBackedVar("online.avatar", "Scout");

    public UserProfile PlayerProfile = new UserProfile();

    private List<SpecialEffect> mCosmetics;

    public string PlayerName
    {
        get { return PlayerPrefs.GetString(PrefName, string.Empty); }
        set { SetPref(PrefName, value); }
    }

    /// <summary>
    /// The older login token (the console's "token NAME TOKEN" sets it).
    /// </summary>
    public string Token
    {
        get { return PlayerPrefs.GetString(PrefToken, string.Empty); }
        set { SetPref(PrefToken, value); }
    }

    /// <summary>
    /// The token the current calls send (Auth header, game websocket).
    /// </summary>
    public string SecondaryToken
    {
        get { return PlayerPrefs.GetString(PrefSecondaryToken, string.Empty); }
        set { SetPref(PrefSecondaryToken, value); }
    }

    public bool IsLoggedIn
    {
        get
        {
            return !string.IsNullOrEmpty(PlayerName)
                && (!string.IsNullOrEmpty(SecondaryToken) || !string.IsNullOrEmpty(Token));
        }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        if (PlayerProfile == null)
        {
            PlayerProfile = new UserProfile();
        }
        if (string.IsNullOrEmpty(PlayerProfile.avatar))
        {
            PlayerProfile.avatar = PlayerAvatar.Value;
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    static void SetPref(string key, string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            PlayerPrefs.SetString(key, value);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps a login: the name and the tokens the server gave.
    /// </summary>
    public void SetSession(string name, string token, string secondaryToken)
    {
        PlayerName = name;
        Token = token;
        SecondaryToken = string.IsNullOrEmpty(secondaryToken) ? token : secondaryToken;
        QualeniaLogger.Log("[Online] logged in as " + name);
    }

    /// <summary>
    /// Keeps the session of an "OK TOKEN [SECONDARYTOKEN]" answer once the request is done.
    /// </summary>
    public IEnumerator KeepSessionFrom(WWW www, string name)
    {
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error != null || www.text == null || !www.text.StartsWith("OK"))
        {
            yield break;
        }
        string[] parts = www.text.Substring(2).Trim().Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length > 0)
        {
            SetSession(name, parts[0], parts.Length > 1 ? parts[1] : parts[0]);
        }
    }

    public void Logout()
    {
        QualeniaLogger.Log("[Online] logout " + PlayerName);
        PlayerName = null;
        Token = null;
        SecondaryToken = null;
        PlayerProfile = new UserProfile();
        PlayerProfile.avatar = PlayerAvatar.Value;
        mCosmetics = new List<SpecialEffect>();
        PlayerPrefs.DeleteKey(PrefCosmetics);
        PlayerPrefs.Save();
    }

    public string getManageAccountUrl()
    {
        return (ServerUrl ?? string.Empty) + accountPath;
    }

    // ---- cosmetics ----

    List<SpecialEffect> Cosmetics
    {
        get
        {
            if (mCosmetics == null)
            {
                mCosmetics = new List<SpecialEffect>();
                string saved = PlayerPrefs.GetString(PrefCosmetics, string.Empty);
                if (!string.IsNullOrEmpty(saved))
                {
                    try
                    {
                        mCosmetics.AddRange(JsonConvert.DeserializeObject<SpecialEffect[]>(saved) ?? new SpecialEffect[0]);
                    }
                    catch (Exception e)
                    {
                        QualeniaLogger.LogWarning("[Online] bad cosmetics cache: " + e.Message);
                    }
                }
            }
            return mCosmetics;
        }
    }

    void SaveCosmetics()
    {
        PlayerPrefs.SetString(PrefCosmetics, JsonConvert.SerializeObject(Cosmetics.ToArray()));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The local player's cosmetics as last cached (never null).
    /// </summary>
    public SpecialEffect[] GetCosmetics()
    {
        return Cosmetics.ToArray();
    }

    /// <summary>
    /// Replaces the cache with what the server says the player owns.
    /// </summary>
    public void CacheCosmetics(SpecialEffect[] cosmetics)
    {
        Cosmetics.Clear();
        if (cosmetics != null)
        {
            Cosmetics.AddRange(cosmetics.Where(c => c != null));
        }
        SaveCosmetics();
    }

    public void AddCosmeticToCache(SpecialEffect effect)
    {
        if (effect == null)
        {
            return;
        }
        var same = Cosmetics.FirstOrDefault(c => c.type == effect.type && c.name == effect.name);
        if (same != null)
        {
            same.count = Math.Max(same.count, effect.count);
        }
        else
        {
            Cosmetics.Add(effect);
        }
        SaveCosmetics();
    }

    // ---- avatars ----

    /// <summary>
    /// After campaign progress: asks the server to award the avatars it has earned.
    /// </summary>
    public void AwardAvatars()
    {
        if (!IsLoggedIn || awardAvatarsCall == null)
        {
            QualeniaLogger.Log("[Online] AwardAvatars: not logged in or no call wired");
            return;
        }
        StartCoroutine(DoAwardAvatars());
    }

    IEnumerator DoAwardAvatars()
    {
        // the campaign data, as the sync sends it: the server awards what its progress has earned
        var form = new WWWForm();
        form.AddField("data", DataManager.Instance.ProcessFetchedData(null));
        var run = new WwwRun(awardAvatarsCall.Generate(form.data));
        yield return awardAvatarsCall.RunWww(run);
        QualeniaLogger.Log("[Online] AwardAvatars: " + run.TextOrError);
    }

    // ---- older WWW requests ----

    /// <summary>
    /// The headers every request of this session carries.
    /// </summary>
    public Dictionary<string, string> GetAuthHeaders()
    {
        var headers = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(SecondaryToken))
        {
            headers["Auth"] = SecondaryToken;
            headers["coreversion"] = SrConfig.coreVersion.ToString();
        }
        if (!string.IsNullOrEmpty(Token))
        {
            headers["token"] = Token;
        }
        return headers;
    }

    public WWW MakeWww(string path, WWWForm form)
    {
        string url = (ServerUrl ?? string.Empty) + path;
        QualeniaLogger.Log("[Online] " + (form != null ? "POST " : "GET ") + url);
        return new WWW(url, form != null ? form.data : null, GetAuthHeaders());
    }

    /// <summary>
    /// Accepts the terms of service; the answer is JSON.
    /// </summary>
    public WWW getSubmitTermsWww(bool newsletter)
    {
        var form = new WWWForm();
        form.AddField("news", newsletter ? 1 : 0);
        return MakeWww(termsPath, form);
    }

    /// <summary>
    /// The campaign data stored for this player: the raw blob, or an empty body.
    /// </summary>
    public WWW FetchSyncData()
    {
        return MakeWww(syncPath, null);
    }

    /// <summary>
    /// The profile of the player of that name (the older game menu's opponent details).
    /// </summary>
    public WWW GetUserInfoWww(string name)
    {
        var form = new WWWForm();
        form.AddField("user_name", name);
        return MakeWww(profilePath, form);
    }

    public WWW PushSyncedData(string data)
    {
        var form = new WWWForm();
        form.AddField("data", data ?? string.Empty);
        return MakeWww(syncPath, form);
    }
}
