using UnityEngine;

/// <summary>
/// Registration requests of the online session (they name RegisterMethod, from the store code).
/// Standard answers: "OK TOKEN [SECONDARYTOKEN]" logs the new account in, "EX message" is an error.
/// </summary>
public partial class OnlineInfoManager
{
    public string registerPath = "/register";
    public string registerPurchasePath = "/registerpurchase";

    public WWW getRegisterWww(string name, string pwd, string email, RegisterMethod method, string receipt)
    {
        var form = new WWWForm();
        form.AddField("name", name);
        form.AddField("password", pwd);
        form.AddField("email", email ?? string.Empty);
        form.AddField("method", method.ToString());
        form.AddField("receipt", receipt ?? string.Empty);
        form.AddField("device", AppUtils.DeviceInfo);
        WWW www = MakeWww(registerPath, form);
        StartCoroutine(KeepSessionFrom(www, name));
        return www;
    }

    public WWW getRegisterPurchaseWww(string what, RegisterMethod method, string receipt)
    {
        var form = new WWWForm();
        form.AddField("what", what);
        form.AddField("method", method.ToString());
        form.AddField("receipt", receipt ?? string.Empty);
        return MakeWww(registerPurchasePath, form);
    }
}
