using UnityEngine;
using Holoville.HOTween;

public class PromptChoiceInputHandler : InputHandler
{
    string[] mChoices;
    PromptCallback mCallback;
    object mData;
    AppUi ui;
    string mTitle;

    // 0..1: 0 = off screen, 1 = on screen - for animation effects
    public float mTweenTime;

    // Prompt user with a simple string menu. When user selects one call mCallback with the index starting
    // at 0 from the top of the list.
	public PromptChoiceInputHandler(AppUi aui, string title, string[] choices, object data, PromptCallback callback)
	{
		mChoices = choices;
		mData = data;
		mCallback = callback;
		mTitle = title;
        ui = aui;
        mTweenTime = 0f;
        HOTween.To(this, 0.5f, new TweenParms().Prop("mTweenTime", 1f).Ease(EaseType.EaseInOutCubic));
    }

    public override void OnGui()
    {
        float ey = 500;
        float sy = ey - mChoices.Length * 70;
        float oy = sy + (768 - sy) * (1f - mTweenTime);

        GUILayout.BeginArea(new Rect(212, oy, 600, 300));
        GUILayout.BeginVertical("box");
        GUILayout.Label(mTitle);
        for(int n = 0; n < mChoices.Length; n++)
        {
            if (GUILayout.Button((n + 1) + ": " + mChoices[n]))
            {
                // Pop input handler first before sending callback
                ui.PopInputHandler();
                mCallback(mData, n);
                break;
            }
        }
        if (GUILayout.Button("Cancel"))
        {
            mCallback(mData, -1);
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
