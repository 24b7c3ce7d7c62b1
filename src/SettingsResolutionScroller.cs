/*
 * Lists the screen's supported resolutions as clickable rows, one per distinct size, next to a
 * fullscreen toggle. A click or a toggle change stores the values in player prefs and applies them
 * with Screen.SetResolution. Half a second later the rows are recolored so the one matching the
 * new screen size is highlighted. Start and SetSelectedResolution must skip duplicates the same
 * way, because rows are keyed by resolution index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.belvaro;

public class SettingsResolutionScroller : MonoBehaviour
{
  public GameObject scrollerElement;
  public Transform elementsHolder;
  public Color baseColor;
  public Color selectedColor;
  public Toggle fullScreenCheckbox;
  public Vector2 defaultResolution = new Vector2(1280f, 800f);
  /// <summary>
  /// Maps the Screen.resolutions index of each listed row to its label, for later recoloring.
  /// </summary>
  Dictionary<int, TextMeshProUGUI> _resolutionsList;
  
  // Start is called before the first frame update
  void Start()
  {
    _resolutionsList = new Dictionary<int, TextMeshProUGUI>();
    string prevKey = String.Empty;
    for (int i = 0; i < Screen.resolutions.Length; i++)
    {
      Resolution res = Screen.resolutions[i];

      string resStr = String.Format("{0} x {1}", res.width, res.height);
      // Only a size equal to the previous entry is skipped, so duplicates merge only when
      // adjacent. For 1280x800, 1280x800, 1920x1080 the keys are 0 and 2.
      if (resStr == prevKey) continue;
      prevKey = resStr;

      Color color;
      if (Screen.width == res.width && Screen.height == res.height)
      {
        color = selectedColor;
      }
      else
      {
        color = baseColor;
      }

      GameObject row = Instantiate(scrollerElement);

      row.transform.SetParent(elementsHolder);

      TextMeshProUGUI txt = row.GetComponent<TextMeshProUGUI>();

      txt.color = color;
      
      txt.text = resStr;

      Button rowBtn = row.GetComponent<Button>();
      AddClickEvent(rowBtn, res);
      
      _resolutionsList.Add(i, txt);
    }
    Destroy(scrollerElement);

    // The checkbox starts from the live fullscreen state, not the stored pref.
    fullScreenCheckbox.isOn = Screen.fullScreen;
  }

  /// <summary>
  /// Passing res through a parameter gives each listener its own Resolution value.
  /// </summary>
  private void AddClickEvent(Button b, Resolution res)
  {
    b.onClick.AddListener(() => SetResolution(res));
  }

  public void SetResolution(Resolution res)
  {
    QualeniaLogger.Log("Setting resolution " + res.ToString());
    PlayerPrefs.SetInt("resolution.width", res.width);
    PlayerPrefs.SetInt("resolution.height", res.height);
    PlayerPrefs.Save();
    ApplyResolution();
  }

  public void OnFullScreenCheckboxClick(bool isOn)
  {
    PlayerPrefs.SetInt("resolution.fullscreen", isOn ? 1 : 0);
    PlayerPrefs.Save();
    ApplyResolution();
  }

  private void ApplyResolution()
  {
    // Missing prefs fall back to the current fullscreen state and to defaultResolution rounded,
    // 1280 by 800 by default.
    bool fullScreen = PlayerPrefs.GetInt("resolution.fullscreen", Screen.fullScreen ? 1 : 0) > 0;
    int width = PlayerPrefs.GetInt("resolution.width", Mathf.RoundToInt(defaultResolution.x));
    int height = PlayerPrefs.GetInt("resolution.height", Mathf.RoundToInt(defaultResolution.y));

    if (width > 0 && height > 0)
    {
      Screen.SetResolution(width, height, fullScreen);
      PlatformAdjustScript.AdjustDragThreshold();
    }
    // The delay gives the change time to take effect before Screen.width and Screen.height are
    // compared. It runs even when no resolution was applied.
    Invoke("SetSelectedResolution", 0.5f);
  }

  /// <summary>
  /// Repeats Start's duplicate skipping so the indexes match the dictionary keys. A missing index
  /// is only logged, which happens if Screen.resolutions differs from the list Start saw.
  /// </summary>
  void SetSelectedResolution()
  {
    string prevKey = String.Empty;
    for (int i = 0; i < Screen.resolutions.Length; i++)
    {
      Resolution res = Screen.resolutions[i];

      string resStr = String.Format("{0} x {1}", res.width, res.height);
      if (resStr == prevKey) continue;
      prevKey = resStr;


      Color color;
      if (Screen.width == res.width && Screen.height == res.height)
      {
        color = selectedColor;
      }
      else
      {
        color = baseColor;
      }

      if (_resolutionsList.ContainsKey(i))
      {
        _resolutionsList[i].color = color;
      }
      else
      {
        QualeniaLogger.LogError("No saved resolution index for " + resStr);
      }
    }
  }
}
