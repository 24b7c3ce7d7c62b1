/*
 * Collects account details, checks them locally and sends a registration through the network
 * screen. The registration method and receipt come from static state that Init sets before the
 * screen opens. If a user is already logged in, the request registers a purchase on that account
 * instead. On success the callback marks the main package purchased, records an analytics
 * transaction, runs the completion delegate and returns the string that tells the network screen
 * where to go next.
 */
using System;
using UnityEngine;

public class OnlineRegisterScript : StartMenuScreen
{
    public GuiTextField EmailField;
    public GuiTextField ConfirmEmailField;
    public GuiPasswordField PasswordField;
    public GuiTextField NameField;

    static RegisterMethod RegistrationMethod;
    static string RegistrationReceipt;
    static Action RegCompleteDelegate;

    public static void Init(RegisterMethod method, string receipt, Action dlg)
    {
        RegistrationMethod = method;
        RegistrationReceipt = receipt;
        RegCompleteDelegate = dlg;
    }

    public void PerformRegister()
    {
        string email = EmailField.text.Trim();
        string confirmEmail = ConfirmEmailField.text.Trim();
        string name = NameField.text.Trim();
        // The name must be 3 to 12 characters after trimming; e.g. "  ab  " trims to 2 and is
        // rejected.
        if (name.Length < 3)
        {
            MsgBoxScript.Show("In-game Name must be at least 3 characters.");
            return;
        }

        if (name.Length > 12)
        {
            MsgBoxScript.Show("In-game Name must be no more than 12 characters.");
            return;
        }

        string pwd = PasswordField.text;
        if (pwd.Length == 0)
        {
            MsgBoxScript.Show("Password is required.");
            return;
        }

        if (email != confirmEmail)
        {
            MsgBoxScript.Show("Email addresses do not match.");
            return;
        }

        // Email is optional: two matching empty fields send null.
        if (email.Length == 0) email = null;

        EmailField.SavePrefs();
        ConfirmEmailField.SavePrefs();
        NameField.SavePrefs();
        PasswordField.SavePrefs();

        Register(name, pwd, email, RegistrationMethod, RegistrationReceipt);
    }

    /// <summary>
    /// Overload passed to the login screen as its registration function; it uses the stored method
    /// and receipt and returns "b:4" instead of the default "b:3".
    /// </summary>
    public void Register(string name, string pwd, string email)
    {
        Register(name, pwd, email, RegistrationMethod, RegistrationReceipt, "b:4");
    }

    public void Register(string name, string pwd, string email, RegisterMethod method, string receipt,
        string initReturn = "b:3")
    {
        string deviceInfo = AppUtils.DeviceInfo;
        com.belvaro.QualeniaLogger.Log(deviceInfo);

        var www = OnlineInfoManager.Instance.IsLoggedIn
            ? OnlineInfoManager.Instance.getRegisterPurchaseWww("expansion", method, receipt)
            : OnlineInfoManager.Instance.getRegisterWww(name, pwd, email, method, receipt);
        // If this screen has already been destroyed, the menu is loaded through any
        // StartMenuScreen found in the scene.
        PerformNetworkScript.Init("Registration", "Registering...", www, (script, wtext) =>
        {
            Registration.Instance.SetPurchased(PackageNames.MainPackage, true);
            UnityEngine.Analytics.Analytics.Transaction("mainexpansion", new decimal(4.99), "USD");
            if (RegCompleteDelegate != null) RegCompleteDelegate();
            return initReturn;
        }, true);
        ((this != null ? this : FindObjectOfType(typeof(StartMenuScreen)) as StartMenuScreen))
            .LoadMenu("PerformNetworkScreen");
    }

    public void Later()
    {
        MsgBoxScript.Show(
            "You will need to create an account to play online and make other purchases. To resume, go to Play Online and press Get An Account.",
            () => Bridge.navManager.PopScreen(2));
    }


    public void Login()
    {
        OnlineLoginScript.registerOnLogin = true;
        OnlineLoginScript.registrationFunc = Register;
        Bridge.navManager.PushScreen("OnlineLoginScreen");
    }


    /// <summary>
    /// Back is ignored on this screen.
    /// </summary>
    public override void GoBack()
    {
    }
}
