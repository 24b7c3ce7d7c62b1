/*
 * Shows a centered yes/no box and runs the chosen callback after popping itself from the UI. The
 * no button appears only when a cancel label is given, and its callback is optional. Cards listed
 * in tintCards are marked selectable in play and tinted when zoomed, and the opponent's glow is
 * kept off while the box is up.
 */
using UnityEngine;

public class MessageBoxInputHandler : InputHandler
{
    public delegate void MessageBoxHandler();

    string mTitle;

    string mYesTitle;

    string mNoTitle;

    MessageBoxHandler mYesHandler;

    MessageBoxHandler mNoHandler;

    AppUi ui;

    /// <summary>
    /// Empty by default, so nothing is tinted unless the caller fills it.
    /// </summary>
    public GameCard[] tintCards = new GameCard[0];

    // Simple yes/no message box
	public MessageBoxInputHandler(AppUi aui, string atitle, string okmsg, string cancelmsg, MessageBoxHandler yesHandler, MessageBoxHandler noHandler = null)
	{
        ui = aui;
        mTitle = atitle;
        mYesTitle = okmsg;
        mNoTitle = cancelmsg;
        mYesHandler = yesHandler;
        mNoHandler = noHandler;
    }

    public override void OnGui()
    {
        GUILayout.BeginArea(GuiSetup.CenterRect(500f, 300f));
        GUILayout.BeginVertical("box");
        // Centered label
        GUIStyle s = new GUIStyle(GUI.skin.label);
        s.alignment = TextAnchor.MiddleCenter;
        GUILayout.Label(mTitle, s);

        GUILayout.BeginHorizontal();

        if(GUILayout.Button(mYesTitle))
        {
            // Popped before the callback runs, so whatever the callback pushes stays on top.
            ui.PopInputHandler();
            mYesHandler();
        }
        if(mNoTitle != null)
        {
            if(GUILayout.Button(mNoTitle))
            {
                ui.PopInputHandler();
                if (mNoHandler != null) mNoHandler();
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
    
	public override void Update()
    {
		ui.OppPlayerScript.GlowOff();
	}

    public override CardTintStyle CardTint(CardScript cs)
    {
        foreach (GameCard gc in tintCards)
        {
            if (gc == cs.card)
                return CardTintStyle.Selectable;
        }
        return CardTintStyle.None;
    }

    public override bool ZoomTint(CardScript cs)
    {
        foreach (GameCard gc in tintCards)
        {
            if (gc == cs.card)
                return true;
        }
        return false;
    }
}
