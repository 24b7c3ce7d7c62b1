/*
 * Shows incoming alert notifications either as a popup text box or as an animated message whose
 * click is reported to the notification manager. Every notification, alert or not, is then passed
 * on to the base handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.belvaro;

public class SrNotificationDisplay : QualeniaNotificationHandler
{
  public GuiAnimatedTextPusher textPusher;
  public GameObject popup;
  public TextMeshProUGUI popupContents;
  
  public override bool ReceiveNotification(QualeniaNotification notify)
  {
    if (notify.ShowAlert)
    {
      // GetUserData is checked for null before ToLower, and the match ignores case, so True and
      // TRUE also open the popup.
      if (notify.GetUserData("IsPopup") != null && notify.GetUserData("IsPopup").ToLower() == "true")
      {
        ShowPopup(notify.message);
      }
      else
      {
        // The pusher gets this method name and the notification itself, so HandleNotificationClick
        // receives that same object on click.
        AnimatedTextMessage msgObj = new AnimatedTextMessage()
        {
          message = notify.message,
          target = gameObject,
          targetMessage = "HandleNotificationClick",
          targetParam = notify
        };

        textPusher.PushMessage(msgObj);
      }
    }
    return base.ReceiveNotification(notify);
    
  }

  private void HandleNotificationClick(QualeniaNotification notify)
  {
    QualeniaLogger.Log("Notification clicked:" + notify.message);
    // The manager is searched for in the scene on every click.
    FindObjectOfType<QualeniaNotificationManager>().ClickNotification(notify);
  }

  public void ShowPopup(string message)
  {
    popup.SetActive(true);
    popupContents.text = message;
  }

  public void ClosePopup()
  {
    popup.SetActive(false);
  }

  /// <summary>
  /// Yields one frame at a time while the nav manager is locked, then pushes the screen.
  /// </summary>
  IEnumerator PushScreenOnTransitionEnd(UiNavManager navManager, string screen)
  {
    while (navManager.IsLocked())
    {
      yield return null;
    }
    navManager.PushScreen(screen);
  }
}
