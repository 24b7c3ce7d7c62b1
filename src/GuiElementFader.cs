using UnityEngine;

/// <summary>
/// Fades a screen out and then destroys it: every GuiElement under the object goes transparent
/// (and takes no input) over the given seconds, a CanvasGroup too. It exists until the fade is
/// over, so others can wait for it.
/// </summary>
public class GuiElementFader : MonoBehaviour
{
    public float fadeTime = 0.2f;

    private float mStartTime;
    private GuiElement[] mElements;
    private float[] mStartAlpha;
    private CanvasGroup mGroup;
    private float mGroupAlpha;

    public static void FadeOutAndDestroy(GameObject go, float seconds)
    {
        GuiElementFader fader = go.GetComponent<GuiElementFader>();
        if (fader == null)
        {
            fader = go.AddComponent<GuiElementFader>();
        }
        fader.fadeTime = seconds;
    }

    void Awake()
    {
        mStartTime = Time.time;
        mElements = GetComponentsInChildren<GuiElement>(true);
        mStartAlpha = new float[mElements.Length];
        for (int i = 0; i < mElements.Length; i++)
        {
            mStartAlpha[i] = mElements[i].GuiColor.a;
            mElements[i].ControlEnabled = false;
        }
        mGroup = GetComponent<CanvasGroup>();
        if (mGroup != null)
        {
            mGroupAlpha = mGroup.alpha;
            mGroup.interactable = false;
        }
    }

    void Update()
    {
        float t = fadeTime > 0f ? Mathf.Clamp01((Time.time - mStartTime) / fadeTime) : 1f;
        for (int i = 0; i < mElements.Length; i++)
        {
            if (mElements[i] == null) continue;
            Color c = mElements[i].GuiColor;
            mElements[i].GuiColor = new Color(c.r, c.g, c.b, mStartAlpha[i] * (1f - t));
        }
        if (mGroup != null)
        {
            mGroup.alpha = mGroupAlpha * (1f - t);
        }
        if (t >= 1f)
        {
            Destroy(gameObject);
        }
    }
}
