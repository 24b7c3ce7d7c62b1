/*
 * Draws the EULA in an IMGUI scroll view with an agreement toggle and a Continue button. Continue
 * works only once agreed. It then activates the account form, and from then on the popup stops
 * drawing. Scroll starts a timed animation of the scroll position, which Update advances and OnGUI
 * respects.
 */
using UnityEngine;

public class EULAPopupGUIManager : GuiElement
{
    [SerializeField]
    public GameObject createAccoutForm;

    string _eulaText;
    bool _eulaAgreed = false;
    bool _continueClicked = false;
    Vector2 mScrollPos = new Vector2(0f, 0f);
    public float scrollViewWidth = 0.9f;
    public float scrollTime = 0.5f;
    public float scrollDelta = 50f;
    float mAnimScrollDestY = -1f;
    float mAnimScrollStartY = -1f;
    float mAnimScrollStartTime = -1f;

    void OnEnable()
    {
        // The text is loaded only once and kept across enables.
        if(string.IsNullOrEmpty(_eulaText))
            _eulaText = Resources.Load<TextAsset>("EULA").ToString();

        // If the popup is enabled again after Continue, the account form is reopened right away.
        if (_continueClicked)
            createAccoutForm.SetActive(true);
    }

    bool IsScrolling {
        // A negative start time means no scroll animation is running.
        get { return mAnimScrollStartTime >= 0f; }
    }

    void Update () {
        if (IsScrolling) {
            // t runs from 0 to 1 over scrollTime, and Lerp clamps it, so the position stops at the
            // target. With scrollTime 0.5, it is halfway after 0.25 seconds.
            float t = (Time.time - mAnimScrollStartTime) / scrollTime;
            mScrollPos.y = Mathf.Lerp(mAnimScrollStartY, mAnimScrollDestY, t);
            if (t >= 1f) {
                mAnimScrollStartTime = -1f;
            }
        }
    }

    void Scroll (float delt) {
        // delt is a fraction of screen height, so 0.1 on a 1080-pixel screen scrolls 108 pixels.
        mAnimScrollDestY = mScrollPos.y + delt * Screen.height;
        mAnimScrollStartY = mScrollPos.y;
        mAnimScrollStartTime = Time.time;
    }

    public void OnGUI() {
        if (_continueClicked)
            return;

        GUI.depth = guiDepth;
        GUI.skin = skin;

        // Scales the GUI so that GuiScaleH virtual units span the screen height. The box maps the
        // location fractions into those units.
        float fullScale = (float)Screen.height / GuiScaleH;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(fullScale, fullScale, 1));

        GUI.color = GuiColor;

        Rect box = new Rect(location.x * Screen.width / fullScale,
                            location.y * GuiScaleH, 
                            location.width * Screen.width / fullScale, 
                            location.height * GuiScaleH);
        GUILayout.BeginArea(box);

        GUILayout.BeginVertical(skin.box);

        GUILayout.Space(20f);

        // EULA Scroller
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        Vector2 pos = GUILayout.BeginScrollView(mScrollPos, false, false, skin.horizontalScrollbar, skin.verticalScrollbar,
                                                GUILayout.Width(scrollViewWidth * box.width));
        // While an animation runs, the scroll view's own position is ignored so the animation
        // drives it.
        if (!IsScrolling) {
            mScrollPos = pos;
        }

        GUILayout.Label(_eulaText, skin.label);

        GUILayout.EndScrollView();

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(20f);

        GUILayout.BeginHorizontal();
        _eulaAgreed = GUILayout.Toggle(_eulaAgreed, string.Empty, skin.toggle);

        // Clicking the label text toggles agreement too.
        if(GUILayout.Button(" I accept the terms of the License Agreement", skin.label))
            _eulaAgreed = !_eulaAgreed;

        GUILayout.FlexibleSpace();

        Color col = GUI.color;
        // Continue is drawn half transparent until agreed, and a click on it still does nothing
        // before then.
        if (!_eulaAgreed)
            GUI.color = new Color(1f, 1f, 1f, 0.5f);

        if (GUILayout.Button("Continue", skin.button, GUILayout.Width(300f), GUILayout.Height(100f))
            && _eulaAgreed)
        {
            _continueClicked = true;
            createAccoutForm.SetActive(true);
        }

        // Restores the colour so later GUI is not faded.
        GUI.color = col;
        GUILayout.EndHorizontal();

        GUILayout.Space(20f);

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
