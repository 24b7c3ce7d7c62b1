/*
 * Shows obj only while the slider sits exactly on its minimum value, compared by float equality.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SliderOnMinEnabler : MonoBehaviour
{
  public Slider slider;
  public GameObject obj;

  void Start()
  {
  }

  public void OnSliderUpdate(float val)
  {
    obj.SetActive(slider.minValue == val);
  }
}
