/*
 * Scrolls the credits text resource line by line. It draws numVisibleLines lines from a moving
 * start index that wraps around. A fractional offset shifts the lines up smoothly and fades the
 * top line out and the bottom line in. Lines starting with "H:" are drawn in the header colour
 * without that prefix.
 */
using System;
using com.belvaro;
using UnityEngine;
using Random = UnityEngine.Random;

public class CreditsScreenScript : StartMenuScreen {
    public string labelStyle = "label";

    public int numVisibleLines = 10;

    public float scrollSpeed = 0.01f;

    public Color normalColor = Color.white;

    public Color headerColor = Color.yellow;

    private string[] mTextLines;

    private float mOffsetY;

    private int mVisLineIdx;

    public void Start() {
        base.Start();
        string creditsString = AppUtils.LoadTextResource("credits", "txt");
        mTextLines = creditsString.Split(new[] {'\n'});
    }

    public void Update() {
        base.Update();
        // mOffsetY climbs from 0 to 1 once per line. At the default 0.01 per second, each line
        // takes 100 seconds.
        mOffsetY += scrollSpeed * Time.deltaTime;
        if (mOffsetY >= 1) {
            mOffsetY = 0;
            mVisLineIdx = (mVisLineIdx + 1) % mTextLines.Length;
        }
    }

    private Color clr(Color c, float alpha) {
        return new Color(c.r, c.g, c.b, alpha);
    }

    public void OnGUI() {
        Rect box = BaseDraw();
        // Shifts the whole block up by the current fraction of a line.
        box.y -= location.height * mOffsetY * GuiScaleH;

        GUIStyle style = new GUIStyle(skin.GetStyle(labelStyle));
        style.alignment = TextAnchor.MiddleCenter;

        for (int l = 0; l < numVisibleLines; l++) {
            Color color = normalColor;
            // The modulo wraps past the last line, so the credits loop.
            string lineText = mTextLines[(mVisLineIdx + l) % mTextLines.Length];
            if (lineText.StartsWith("H:")) {
                lineText = lineText.Substring(2);
                color = headerColor;
            }
            // GUIStyle is a reference type, so lineStyle is the same object as style, and each
            // line sets its colour before it is drawn.
            GUIStyle lineStyle = style;
            // With offset 0.25, the top line draws at alpha 0.75 and the bottom line at 0.25.
            if (l == 0) {
                lineStyle.normal.textColor = clr(color, 1 - mOffsetY);
            }
            else if (l == numVisibleLines - 1) {
                lineStyle.normal.textColor = clr(color, mOffsetY);
            }
            else {
                lineStyle.normal.textColor = clr(color, 1);
            }
            
            GUI.Label(box, lineText, lineStyle);
            box.y += box.height;
        }
    }
}
