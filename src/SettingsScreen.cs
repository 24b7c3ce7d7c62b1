/*
 * Drives the settings screen. Start loads volumes, camera and starfield flags and two animation
 * values into the controls. Each callback writes its value back right away, to MusicController, to
 * player prefs or to a PrefFloat. The pref keys read in Start must match the keys the callbacks
 * write.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json.Linq;
using com.belvaro;

using Types = System.Collections.Generic.List<PersonalityType>;
using Personas = System.Collections.Generic.Dictionary<PersonalityType, string>;

public class SettingsScreen : ScreenHelper
{
  public Slider soundSlider;
  public Slider musicSlider;
  public Slider myAnimSlider;
  public Slider oppAnimSlider;
  public Toggle staticCamera;
  public Toggle dynamicStarfield;

  private PrefFloat _myAnim;
  private PrefFloat _oppAnim;

  public void Start()
  {
    base.Start();

    soundSlider.value = MusicController.Instance.SfxVolume;
    musicSlider.value = MusicController.Instance.MusicVolume;
    staticCamera.isOn = PlayerPrefs.GetInt("starfield.norotate", 0) > 0 ? true : false;
    dynamicStarfield.isOn = PlayerPrefs.GetInt("starfield.dynamic", 0) > 0 ? true : false;
    // A stored or default 0 is replaced by 1 before the slider is set, so neither animation slider
    // opens at 0.
    _myAnim = new PrefFloat("appui.fasteranimation.my", false, 0);
    _oppAnim = new PrefFloat("appui.fasteranimation.opp", false, 0);
    if (_myAnim.Value == 0) _myAnim.Value = 1;
    myAnimSlider.value = _myAnim.Value;
    if (_oppAnim.Value == 0) _oppAnim.Value = 1;
    oppAnimSlider.value = _oppAnim.Value;
  }

  public void OnSoundSliderUpdate(float val)
  {
    // Values at or below -60 snap to -80, so -65 becomes -80 while -59 passes unchanged. The
    // slider itself is not moved.
    if (val <= -60)
    {
      val = -80;
    }
    MusicController.Instance.SfxVolume = val;
  }
  public void OnMusicSliderUpdate(float val)
  {
    // Same snap from -60 to -80 as the sound slider.
    if (val <= -60)
    {
      val = -80;
    }
    MusicController.Instance.MusicVolume = val;
  }

  public void OnMyAnimSliderUpdate(float val)
  {
    _myAnim.Value = val;
  }

  public void OnOppAnimSliderUpdate(float val)
  {
    _oppAnim.Value = val;
  }
  public void OnStaticCameraClick(bool isOn)
  {
    // Stored as 1 or 0 and read back in Start as greater than 0.
    PlayerPrefs.SetInt("starfield.norotate", isOn ? 1 : 0);
    PlayerPrefs.Save();
  }

  public void OnDynamicStarfieldClick(bool isOn)
  {
    PlayerPrefs.SetInt("starfield.dynamic", isOn ? 1 : 0);
    PlayerPrefs.Save();
  }

  public void GoStore()
  {
    // The static previous screen and the recorded package are both set before the store screen
    // loads.
    StoreScreenUI.prevScreen = "settings";
    StoreScreenUI.RecordPrevScreen(PackageNames.MainPackage, false);
    LoadMenu("BuyMainPackageScreen");
  }

  public void ContactUs()
  {
    Application.OpenURL("http://game-site.example/contact-us/");
  }
}
