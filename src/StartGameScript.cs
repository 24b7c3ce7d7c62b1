/*
 * Sets Application.targetFrameRate to the mobile or desktop value according to AppUtils.IsMobile,
 * then loads the scene named by StartLevel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.belvaro;

public class StartGameScript : MonoBehaviour
{
  public String StartLevel;
  public int targetFrameRate = 30;
  public int mobileTargetFrameRate = 30;

  public void Start()
  {
    QualeniaLogger.Log("StartGameScript Start");
    Application.targetFrameRate = 30;
    if (AppUtils.IsMobile)
    {
      Application.targetFrameRate = mobileTargetFrameRate;
    }
    else
    {
      Application.targetFrameRate = targetFrameRate;
    }

    SceneManager.LoadScene(StartLevel);
  }
}
