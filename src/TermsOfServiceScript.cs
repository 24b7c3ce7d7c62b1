/*
 * Shows the terms of service and submits acceptance. Start loads the TermsOfService text resource
 * into the scroller and clears the agree flag. The agree setter enables submit only once the user
 * agrees, and SubmitRequest sends the news opt-in through PerformNetworkScript.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.belvaro;

using Types = System.Collections.Generic.List<PersonalityType>;

public class TermsOfServiceScript : StartMenuScreen
{
  public TextScroller textScroller;
  public GuiButton submitBtn;
  public GuiButton browserBtn;
  bool _agreeCheckbox;
  public bool AgreeCheckbox
  {
    get { return _agreeCheckbox; }
    set
    {
      // Submit and the browser button are enabled in opposite states: agreeing enables submit and
      // disables the browser button.
      _agreeCheckbox = value;
      submitBtn.enabled = _agreeCheckbox;
      browserBtn.enabled = !_agreeCheckbox;
    }
  }

  bool _newsCheckbox = true;
  public bool NewsCheckbox
  {
    get { return _newsCheckbox; }
    set
    {
      _newsCheckbox = value;
    }
  }

  /// <summary>
  /// The new keyword hides StartMenuScreen.Start; base.Start is still called first.
  /// </summary>
  new public void Start()
  {
    base.Start();
    // Setting the property rather than the field updates both buttons.
    AgreeCheckbox = false;
    NewsCheckbox = true;
    textScroller.text = Resources.Load<TextAsset>("TermsOfService").ToString();
  }

  public void Browser()
  {
    Application.OpenURL("http://www.publisher.example/terms-of-service/");
  }

  public void Submit()
  {
    SubmitRequest();
  }

  public void SubmitRequest()
  {
    WWW www = OnlineInfoManager.Instance.getSubmitTermsWww(NewsCheckbox);
    PerformNetworkScript.Init("Terms Of Service", "Submitting...",
      www,
      (script, wtext) => {
        // JObject.Parse throws on text that is not a JSON object. The response is only logged, and
        // the returned p:OnlineMainMenuUI string is handed back to PerformNetworkScript.
        JObject response = JObject.Parse(wtext);
        QualeniaLogger.Log("[SubmitRequest] result = " + response);
        return "p:OnlineMainMenuUI";
      },
      false
    );
    LoadMenu("PerformNetworkScreen");
  }
}
