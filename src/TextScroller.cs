/*
 * Shows a block of text in an immediate-mode scroll view, one label per segment. Setting text
 * splits it into segments, and OnGUI draws them on each GUI pass, keeping the scroll position
 * across frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class TextScroller : GuiElement
{
  private string _text;
  List<string> _texts = new List<string>();

  public string text
  {
    get { return _text; }
    set
    {
      _text = value;
      // Splits on || and keeps empty segments, then trims each one and adds a newline: A || B
      // gives A and B, each ending in Environment.NewLine. Setting null throws
      // NullReferenceException.
      _texts = _text.Split(new string[] { "||" }, StringSplitOptions.None)
        .Select((string s) => s.Trim() + Environment.NewLine)
        .ToList();
    }
  }

  private Vector2 mScrollPos = Vector2.zero;

  public string labelStyle = "label";
  public string bkgStyle = "scrollview";
  public string vertScrollStyle = "verticalscrollbar";

  private void OnGUI()
  {
    Rect area = BaseDraw();

    GUI.skin = skin;

    GUILayout.BeginArea(area);

    mScrollPos = GUILayout.BeginScrollView(mScrollPos, false, false, skin.horizontalScrollbar,
      skin.GetStyle(vertScrollStyle), skin.GetStyle(bkgStyle));

    for (int i = 0; i < _texts.Count; i++)
    {
      GUILayout.Label(_texts[i], skin.GetStyle(labelStyle));
    }

    GUILayout.EndScrollView();

    GUILayout.EndArea();
  }
}
