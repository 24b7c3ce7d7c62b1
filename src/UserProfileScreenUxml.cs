/*
 * Keeps only the profile screen's button actions: restoring purchases through the network screen,
 * opening the account management page, and logging out, which then pops two screens. Start and
 * Update only forward to the base class.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityExtensions;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class UserProfileScreenUxml : ScreenHelper
{
    public WwwCall getPurchasesCall;

    public new void Start()
    {
        base.Start();
        
    }

    public new void Update()
    {
        base.Update();

    }

    public void SyncPurchases() {

        //First validate purchases
        var validate = new WwwRun(getPurchasesCall.Generate());

        // The empty callback means nothing here acts on the result.
        PerformNetworkScript.Init(
            "User profile",
            "Restoring purchases...",
            validate, getPurchasesCall,
            (json) => {
            }, true)
            ;
        LoadMenu(typeof(PerformNetworkScreen).Name);

    }

    // Called by GUIButton
    public void ManageAccount()
    {
        Application.OpenURL(OnlineInfoManager.Instance.getManageAccountUrl());
    }

    public void Logout(){
        
        OnlineInfoManager.Instance.Logout();

        Pop(2);

    }
}
