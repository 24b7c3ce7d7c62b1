/*
 * Reapplies a stored resolution: ApplyResolution reads width, height and fullscreen from player
 * prefs and calls Screen.SetResolution only when both sizes are positive.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SettingsResolution : GuiElement
{
  private Vector2 mScrollPos = Vector2.zero;

  public string labelStyle = "label";
  public string buttonStyle = "button";
  public string selectedButtonStyle = "button";
  public string bkgStyle = "scrollview";
  public string vertScrollStyle = "verticalscrollbar";

  private void OnGUI()
  {
    Rect area = BaseDraw();
  }

  public void ApplyResolution()
  {
    // Every default is 0, so with nothing stored the method does nothing, and fullscreen defaults
    // to off.
    bool fullScreen = PlayerPrefs.GetInt("resolution.fullscreen", 0) > 0;
    int width = PlayerPrefs.GetInt("resolution.width", 0);
    int height = PlayerPrefs.GetInt("resolution.height", 0);
    if (width > 0 && height > 0)
    {
      Screen.SetResolution(width, height, fullScreen);
      PlatformAdjustScript.AdjustDragThreshold();
    }
  }

  public static void RestoreResolution()
  {
  }
}
