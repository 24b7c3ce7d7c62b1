/*
 * Tutorial campaign helpers that drive the UI step by step. ZoomCardCoroutine2 waits until the UI
 * is back on a TutorialNullInputHandler, then pushes a zoom-only handler for one card and waits
 * until the zoom script reports it zoomed. It then freezes the zoom, optionally makes a named
 * object glow, and shows each message with an OK handler. Finally it unfreezes and waits for the
 * card to be unzoomed. Readiness depends only on the exact type of the top input handler, and
 * every wait loop yields one frame at a time until the condition holds.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TutorialCampaignSetter : CampaignSetter {
	/// <summary>
	/// Tutorial campaigns are not saved.
	/// </summary>
	public override bool IsSaveable ()
	{
		return false;
	}
	public void ShowMsg2(string msg)
	{
		GameObject.Find("MsgBox2").GetComponent<MessageBoxScript>().ShowMessage(msg,null);
	}
	public void HideMsg2()
	{
		GameObject.Find("MsgBox2").GetComponent<MessageBoxScript>().Hide();
	}
	public IEnumerator ZoomCardCoroutine(GameCard gc,string msg1,string msg2, string msg3)
	{
        // Single-message form with no highlight.
        return ZoomCardCoroutine2(gc, msg1, new[] { msg2 }, msg3, null);
    }

    public IEnumerator ZoomCardCoroutine2(GameCard gc, string msg1, string[] msgs, string msg3, string highlight)
    {
		AppUi ui=AppUi.Find();

		// wait for ui to initialize
		while(!IsUiReady(ui)) {
			yield return 0;
		}

		ui.PushInputHandler(new TutorialInputHandler {
			ui=ui,
			playableCards=new[]{gc},
			zoomOnly=true,
			message=msg1
		});
		
		// wait for card to be zoomed
		ZoomCardScript2 zcs=Object.FindObjectOfType(typeof(ZoomCardScript2)) as ZoomCardScript2;
        while (!zcs.IsZoomed)
        {
			yield return 0;
		}

		// remove input handler
		ui.PopInputHandler ();

		// freeze the zoom while showing the highlight and messages
		zcs.frozen=true;
        if (highlight!=null) {
            HighlightOn(GameObject.Find(highlight));
        }

        for (int i=0; i<msgs.Length; i++)
        {
            // Each message handler is pushed, and the loop then waits until the top handler is the
            // tutorial null handler again, so messages appear one at a time.
            ui.PushInputHandler(new TutorialInputHandler {
                    ui=ui,
                    message2=msgs[i],
                    okText="OK"
                });
            while (!IsUiReady(ui))
            {
                yield return 0;
            }
        }
        
		// hide highlight and msg
        if (highlight!=null) {
            HighlightOff(GameObject.Find(highlight));
        }
		zcs.frozen=false;
		// This last handler stays pushed until the card is unzoomed, then it is popped.
		ui.PushInputHandler(new TutorialInputHandler {
			ui=ui,
			message2=msg3
		});

        while (zcs.IsZoomed) {
			yield return 0;
		}
		ui.PopInputHandler ();
	}

	/// <summary>
	/// Turns on both the glow component and its renderer; the object must have a GlowScript on
	/// itself or on a child.
	/// </summary>
	public void HighlightOn(GameObject g) {
		GlowScript glow=g.GetComponentInChildren<GlowScript>();
		glow.enabled = true;
        glow.renderer.enabled = true;
	}
	public void HighlightOff(GameObject g) {
		GlowScript glow=g.GetComponentInChildren<GlowScript>();
		glow.enabled = false;
		glow.renderer.enabled = false;
	}
	public bool IsUiReady(AppUi ui) {
		// An exact type comparison, so a subclass of TutorialNullInputHandler does not count as
		// ready.
		return ui.TopInputHandler.GetType()==typeof(TutorialNullInputHandler);
	}

	public string ZoomCardString {
		get {
			if(AppUtils.IsMobile) 
				return "You can zoom in on a card by holding your finger over it.";
			else
				return "You can zoom in on a card by right clicking on it.";
		}
	}
}

public class TutorialNullInputHandler:NullInputHandler {
	public TutorialNullInputHandler (AppUi ui)
	{
	}
}
