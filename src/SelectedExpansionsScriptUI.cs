/*
 * Builds one toggle button for each configured expansion entry and turns the button states into
 * the selection objects returned to callers. Awake creates the buttons and loads each state from
 * one of two places: player prefs under prefPrefix plus the expansion name, or a
 * SelectedExpansions passed to ShowSelected. The optional multi-state toggle can overwrite every
 * button at once. The getters then read each button's Status by index, so _buttons[i] must stay
 * paired with buttonInfo[i].
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using com.belvaro;

public class SelectedExpansionsScriptUI : MonoBehaviour
{
  public string prefPrefix = "selexp.";
  public bool withEitherMode;
  public bool displayOnly;
  public bool allowLockedAndActive;
  public ScreenHelper screenHelper;
  public GameObject buttonPrefab;
  public List<StarRealmsExpansion> availableExpansions;
  public ExpansionButtonInfo[] buttonInfo;
  public const string prefPrefixOnline = "selexp.online.";
  public const string prefPrefixChallenge = "selexp.challenge.";
  public const string prefPrefixVsAi = "selexp.vsai.";
  public const string prefPrefixPassPlay = "selexp.passplay.";

  private bool getExpansionsFromPref = true;
  public ToggleWithMultiStates toggleWithMultiStates;

  private SelectedExpansions mSel;
  private ExpansionToggleButtonUI[] _buttons;

  private void Awake()
  {
    // Keeps only keys whose availability value is true. The ToDictionary step maps each key to
    // itself, so the list ends up holding just those keys.
    availableExpansions = StarRealmsExpansionAvailability.IsAvailable
      .Where(e => e.Value == true)
      .ToDictionary(e => e.Key, e => e.Key).Keys.ToList();

    // The group toggle is shown and wired only in either mode; otherwise OnStateChange never runs.
    toggleWithMultiStates.gameObject.SetActive(withEitherMode);

    if (withEitherMode)
    {
      toggleWithMultiStates.onStateChange.AddListener(OnStateChange);
    }

    _buttons = new ExpansionToggleButtonUI[buttonInfo.Length];
    for (int i = 0; i < buttonInfo.Length; i++)
    {
      ExpansionButtonInfo info = buttonInfo[i];
      GameObject button = Instantiate(buttonPrefab);
      ExpansionToggleButtonUI button_script = button.GetComponent<ExpansionToggleButtonUI>();

      button_script.bi = info;
      button_script.screenHelper = screenHelper;
      button_script.withEitherMode = withEitherMode;
      button_script.allowLockedAndActive = allowLockedAndActive;
      
      // This flag is true until ShowSelected clears it and stores mSel for the else branch.
      if (getExpansionsFromPref)
      {
        // An empty or null prefix still calls SetPref, with an empty key.
        if (String.IsNullOrEmpty(prefPrefix))
        {
          button_script.SetPref(String.Empty);
        }
        else
        {
          button_script.SetPref(prefPrefix + info.expansion.ToString());
        }
      }
      else
      {
        button_script.Status = mSel.HasExpansion(info.expansion) ? 1 : 0;
      }

      button.transform.SetParent(transform);
      button.transform.localPosition = Vector3.zero;
      button.transform.localScale = Vector3.one;
      
      _buttons[i] = button_script;
      // An unavailable expansion keeps its slot in _buttons and only its GameObject is hidden.
      // That keeps the index pairing with buttonInfo, and its Status still reaches the getters.
      if (!availableExpansions.Contains(info.expansion))
      {
        button.SetActive(false);
      }

      if (displayOnly)
      {
        button_script.button.interactable = false;
      }
    }
  }
  
  /// <summary>
  /// Reloads every button from prefs with the same key rule as Awake. After ShowSelected the prefix
  /// is empty, so each button gets an empty key.
  /// </summary>
  public void RefreshButtons()
  {
    for (int i = 0; i < _buttons.Length; i++)
    {
      if (String.IsNullOrEmpty(prefPrefix))
      {
        _buttons[i].SetPref(string.Empty);
      }
      else
      {
        _buttons[i].SetPref(prefPrefix + _buttons[i].bi.expansion.ToString());
      }
    }
  }

  /// <summary>
  /// Maps button Status to a flag: 0 gives no, 1 gives yes, 2 gives any. Any other value throws
  /// ArgumentException, which also aborts GetExpansionInfo.
  /// </summary>
  private SelectedExpansionFlagEnum toflag(int status)
  {
    switch (status)
    {
      case 0: return SelectedExpansionFlagEnum.no;
      case 1: return SelectedExpansionFlagEnum.yes;
      case 2: return SelectedExpansionFlagEnum.any;
      default: throw new System.ArgumentException("status=" + status);
    }
  }

  /// <summary>
  /// Select's index overload pairs buttonInfo[i] with _buttons[i]. The expansion name comes from
  /// ServerNames, keyed by the expansion.
  /// </summary>
  public SelectedExpansionInfo[] GetExpansionInfo()
  {
    return buttonInfo.Select(
        (exp, i) => new SelectedExpansionInfo() { expansion = StarRealmsExpansionNames.ServerNames[exp.expansion], flag = toflag(_buttons[i].Status) }).ToArray();
  }

  /// <summary>
  /// Ignores button Status. Each expansion gets any when its lockType is purchased and yes
  /// otherwise.
  /// </summary>
  public SelectedExpansionInfo[] GetQuickPlayExpansionInfo() {
    return buttonInfo.Select(
      (exp, i) => new SelectedExpansionInfo() {
        expansion = StarRealmsExpansionNames.ServerNames[exp.expansion],
        flag = Registration.Instance.IsPurchase(_buttons[i].bi.lockType) ? SelectedExpansionFlagEnum.any : SelectedExpansionFlagEnum.yes
      }).ToArray();
  }

  public SelectedExpansions GetSelectedExpansions()
  {
    SelectedExpansions ret = new SelectedExpansions();
    for (int i = 0; i < buttonInfo.Length; i++)
    {
      // Any nonzero Status counts as selected, so both 1 (yes) and 2 (any) set the expansion true.
      ret.SetExpansion(buttonInfo[i].expansion, _buttons[i].Status == 0 ? false : true);
      if (_buttons[i].Status > 0)
      {
        QualeniaLogger.Log("[GetSelectedExpansions] " + buttonInfo[i].expansion + " is added");
      }
    }
  
    return ret;
  }

  /// <summary>
  /// Applies the group toggle's state index to every button and saves each one. The index must be
  /// one that toflag accepts, or GetExpansionInfo will throw later.
  /// </summary>
  private void OnStateChange(int stateIdx)
  {
    for (int i = 0; i < _buttons.Length; i++)
    {
      _buttons[i].Status = stateIdx;
      _buttons[i].SavePref();
    }
  }

  public void ShowSelected(SelectedExpansions sel)
  {
    // Clearing the prefix and the pref flag detaches the list from stored prefs. Statuses become 1
    // when sel has the expansion and 0 otherwise, never 2.
    prefPrefix = string.Empty;
    getExpansionsFromPref = false;
    mSel = sel;

    for (int i = 0; i < _buttons.Length; i++)
    {
      _buttons[i].Status = mSel.HasExpansion(_buttons[i].bi.expansion) ? 1 : 0;
    }
  }
}
