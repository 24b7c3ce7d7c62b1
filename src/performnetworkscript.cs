/*
 * Network progress screen: a caller first stores a request, header, text and completion handler in
 * static fields through Init, then loads this screen. Start shows the labels and, for a WwwRun
 * request, runs DoCall as a coroutine; a plain WWW request is polled in Update instead. The
 * handler's returned string selects the navigation: "b:" pops one screen, "b:N" with one digit
 * pops N, "m:" shows a message, "p:" pops and pushes the named screen, and any other text is
 * passed to PopAndPush.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;
using com.belvaro;
using qualenia.Validation;

public class PerformNetworkScript : StartMenuScreen
{
    /// <summary>
    /// Static so the values survive the scene change between Init and Start; only one request can
    /// be pending at a time.
    /// </summary>
    public static string BackMenuStatic;
    public static string Header;
    public static string Text;
    public static WWW Www;
    public static WwwRun WwwRun;
    public static WwwCall WwwCall;
    public static NetworkCompletionHandler CompletionHandler;
    public static NetworkJsonCompletionHandler JsonCompletionHandler;
    public static bool mStandardHandler;

    public GuiLabel headerLabel;
	public GuiLabel textLabel;
	public GuiButton cancelBtn;

    public static void Init (string header, string txt, WWW w, NetworkCompletionHandler h, bool standardHandling)
	{
        Header = header;
        Text = txt;
        Www = w;
        CompletionHandler = h;
        mStandardHandler = standardHandling;
    }
	
	public static void Init (string header, string txt, WwwRun w, WwwCall call, Action<JObject> h, bool standardHandling)
	{
		// Wraps a JObject action as a JSON handler that always returns "b:", so its success path
		// pops one screen.
		Init(header, txt, w, call, (script, json) => { h(json); return "b:"; }, standardHandling);
	}

	public static void Init (string header, string txt, WwwRun w, WwwCall call, NetworkJsonCompletionHandler h, bool standardHandling)
	{
		Header = header;
		Text = txt;
		WwwRun = w;
        WwwCall = call;
		JsonCompletionHandler = h;
		mStandardHandler = standardHandling;
	}

	private void Start()
	{
		base.Start();
		this.headerLabel.text = PerformNetworkScript.Header;
		this.textLabel.text = PerformNetworkScript.Text;
		// Cancel stays disabled until the call ends with an error or a message.
		this.cancelBtn.enabled = false;
		
		if (PerformNetworkScript.WwwRun != null)
		{
			this.StartCoroutine(this.DoCall());
		}
	}
	
	/// <summary>
	/// A reply that does not parse as JSON shows its raw text; a "result" of "ok" runs the handler,
	/// "err" shows the server "message". A reply lacking "result" leaves the labels unchanged.
	/// </summary>
	private IEnumerator DoCall()
	{
		yield return WwwCall.RunWww(WwwRun);
		
		var errorMessage = "Error: ";
		if (WwwRun.IsGood)
		{
			JObject response = null;
			try
			{
				response = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(WwwRun.Text);
			}
			catch (Newtonsoft.Json.JsonException)
			{
			}

			if (response == null)
			{
				this.textLabel.text = errorMessage + WwwRun.Text;
				this.cancelBtn.enabled = true;
			}
			else if (response["result"] != null)
			{
				if (response["result"].ToString().ToLower() == "ok")
				{
					try
					{
						string result;
						if (PerformNetworkScript.mStandardHandler)
							result = PerformNetworkScript.JsonCompletionHandler(this, response);
						else
							result = PerformNetworkScript.JsonCompletionHandler(this, response);

						if (result == "b:")
							this.Pop(1);
						else if (result.StartsWith("b:") && result.Length == 3)
						{
							var screens = Convert.ToInt32(result.Substring(2));
							Bridge.navManager.PopScreen(screens);
						}
						else if (result.StartsWith("m:"))
						{
							this.cancelBtn.text = "OK";
							errorMessage = result.Substring(2);
							this.textLabel.text = errorMessage;
							this.cancelBtn.enabled = true;
						}
						else if (result.StartsWith("p:"))
						{
							Bridge.navManager.PopAndPushScreen(result.Substring(2), new Hashtable(), 2);
						}
						else
						{
							this.PopAndPush(result);
						}
					}
					catch (Exception ex)
					{
						errorMessage = ex.Message;
						QualeniaLogger.LogException(ex);
						this.textLabel.text = errorMessage;
						this.cancelBtn.enabled = true;
					}
				}
				
				// Checked separately from "ok", so a result of any other value only shows nothing
				// new.
				if (response["result"].ToString().ToLower() == "err")
				{
					errorMessage += response["message"].ToString();
					this.textLabel.text = errorMessage;
					this.cancelBtn.enabled = true;
				}
			}
		}
		else
		{
			this.textLabel.text = errorMessage + WwwRun.TextOrError;
			this.cancelBtn.enabled = true;
		}
		
		// Cleared so the request is not run again by this screen instance.
		WwwRun = null;
	}
	
	private void Update()
	{
		base.Update();

		// Waits while any GuiElementFader exists, so no result is acted on during a screen fade.
		if (PerformNetworkScript.Www == null || GameObject.FindObjectOfType(typeof(GuiElementFader)) != null)
			return;
		if (PerformNetworkScript.Www.isDone)
		{
			var errorMessage = Www.error;
			// A transport error whose body begins "EX " shows the body after that prefix instead
			// of the raw error.
			if (errorMessage != null && Www.text != null && Www.text.StartsWith("EX "))
			{
				errorMessage = Www.text.Substring(3).Trim();
			}
			else if (errorMessage == null)
			{
				try
				{
					string result;
					// Standard handling requires the body to start with "OK" (or "EX" for a server
					// exception) and passes the handler the rest, trimmed; otherwise the whole
					// body goes through.
					if (PerformNetworkScript.mStandardHandler)
					{
						if (Www.text.StartsWith("EX"))
							throw new Exception(Www.text.Substring(2).Trim());
						else if (!Www.text.StartsWith("OK"))
							throw new Exception(Www.text);

						result = PerformNetworkScript.CompletionHandler(this, Www.text.Substring(2).Trim());
					}
					else
					{
						result = CompletionHandler(this, Www.text);
					}

					if (!Www.isDone)
						return;

					if (result == "b:")
						this.Pop(1);
					else if (result.StartsWith("b:") && result.Length == 3)
					{
						var screens = Convert.ToInt32(result.Substring(2));
						Bridge.navManager.PopScreen(screens);
					}
					else if (result.StartsWith("m:"))
					{
						this.cancelBtn.text = "OK";
						errorMessage = result.Substring(2);
					}
					else if (result.StartsWith("p:"))
					{
						Bridge.navManager.PopAndPushScreen(result.Substring(2), new Hashtable(), 2);
					}
					else
					{
						this.PopAndPush(result);
					}
				}
				catch (Exception ex)
				{
					errorMessage = ex.Message;
					QualeniaLogger.LogException(ex);
				}
			}
			
			// Cleared before the labels change so the next Update does not process the same
			// response again.
			PerformNetworkScript.Www = null;
			
			this.textLabel.text = errorMessage ?? string.Empty;
			this.cancelBtn.enabled = true;
		}
	}
	
	public void GoBack()
	{
		// Disposes a request still running so leaving the screen stops it.
		if (PerformNetworkScript.Www != null && !Www.isDone)
		{
			Www.Dispose();
		}
		
		base.GoBack();
	}
}
