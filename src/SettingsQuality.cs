/*
 * Draws an immediate-mode list of the engine's quality levels and highlights the current one on
 * every GUI pass. Choosing a level, after a confirmation box, applies it, stores it in player
 * prefs and quits the app.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SettingsQuality : GuiElement
{
  private Vector2 mScrollPos = Vector2.zero;

  public string labelStyle = "label";
  public string buttonStyle = "button";
  public string selectedButtonStyle = "button";
  public string bkgStyle = "scrollview";
  public string vertScrollStyle = "verticalscrollbar";

  private void SetQualityLevel(int i)
  {
    // Nothing changes until the message box callback runs. The level is saved under
    // QualitySettings.QualityLevel, and PlayerPrefs.Save flushes it before Application.Quit.
    MsgBoxScript.Show("The app will now quit to apply the changes", () =>
    {
      QualitySettings.SetQualityLevel(i, false);
      PlayerPrefs.SetInt("QualitySettings.QualityLevel", i);
      PlayerPrefs.Save();
      Application.Quit();
    });
  }

  private void OnGUI()
  {

    Rect area = BaseDraw();

    GUI.skin = skin;

    GUILayout.BeginArea(area);

    GUILayout.Label("Graphics Quality:", skin.GetStyle(labelStyle));

    mScrollPos = GUILayout.BeginScrollView(mScrollPos, false, false, skin.horizontalScrollbar,
      skin.GetStyle(vertScrollStyle), skin.GetStyle(bkgStyle));

    String[] names = QualitySettings.names;
    int curLevel = QualitySettings.GetQualityLevel();
    for (int i = 0; i < names.Length; i++)
    {
      GUI.depth = guiDepth + 1; // +1 because in this example the skin is forcing the new buttons to be at the back.

      GUIStyle style = (i == curLevel) ? skin.GetStyle(selectedButtonStyle) : skin.GetStyle(buttonStyle);
      // The button is drawn before ControlEnabled is checked, so the layout stays the same each
      // pass; a click only counts while ControlEnabled is true.
      if (GUILayout.Button(names[i], style) && ControlEnabled)
      {
        SetQualityLevel(i);
      }
    }

    GUILayout.EndScrollView();

    GUILayout.EndArea();
  }

  public static void RestoreQuality()
  {
  }
}
