/*
 * Signs in from the two fields. An empty trimmed name or an empty password stops with a message.
 * Otherwise the name is saved to prefs, both fields are posted through loginCall, and the wait
 * screen opens. On success the session is stored, and a pending registration runs once with the
 * same name and password.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// The sign-in screen ("OnlineLoginScreen"): name and password to the server's login; the
/// session it answers is kept. Reached from registration, it registers right after signing in.
/// </summary>
public class OnlineLoginScript : StartMenuScreen
{
    /// <summary>
    /// This is used by the next successful sign-in and cleared before registrationFunc runs, so
    /// registration happens only once.
    /// </summary>
    public static bool registerOnLogin;
    public static Action<string, string, string> registrationFunc;

    public GuiTextField NameField;
    public GuiPasswordField PasswordField;
    public WwwCall loginCall;

    public void PerformLogin()
    {
        // Only the name is trimmed; the password is sent as typed.
        string name = NameField.text.Trim();
        string pwd = PasswordField.text;
        if (name.Length == 0 || pwd.Length == 0)
        {
            MsgBoxScript.Show("Name and password are required.");
            return;
        }
        NameField.SavePrefs();
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("password", pwd);
        PerformNetworkScript.Init("Sign In", "Signing in...", new WwwRun(loginCall.Generate(form.data)), loginCall, (script, json) =>
        {
            // The reply's playername is preferred, and the typed name is used when the reply has
            // none.
            OnlineInfoManager.Instance.SetSession((string)json["playername"] ?? name, (string)json["token"], (string)json["secondarytoken"]);
            if (registerOnLogin && registrationFunc != null)
            {
                registerOnLogin = false;
                registrationFunc(name, pwd, null);
                return "b:";
            }
            return "b:2";
        }, true);
        LoadMenu("PerformNetworkScreen");
    }
}
