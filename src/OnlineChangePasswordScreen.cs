using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes the signed-in player's password: the current one and the new one go to the server,
/// which checks the current one (its message shows when it refuses); then back to the lobby.
/// </summary>
public class OnlineChangePasswordScreen : ScreenHelper
{
    public InputField currentPasswordField;
    public InputField newPasswordField;
    public WwwCall changePasswordCall;

    public void ChangePassword()
    {
        WWWForm form = new WWWForm();
        form.AddField("password", currentPasswordField.text);
        form.AddField("newpassword", newPasswordField.text);
        WwwRun run = new WwwRun(changePasswordCall.Generate(form.data));
        PerformNetworkScript.Init("Change Password", "Changing your password...", run, changePasswordCall, (script, json) => "b:2", true);
        LoadMenu("PerformNetworkScreen");
    }
}
