using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows pushed messages one after the other, each for showTime seconds; a click on the shown
/// message sends its target message.
/// </summary>
public class GuiAnimatedTextPusher : MonoBehaviour
{
    public float showTime = 3f;

    private Queue<AnimatedTextMessage> mQueue = new Queue<AnimatedTextMessage>();
    private AnimatedTextMessage mShown;
    private float mShownAt;

    public void PushMessage(AnimatedTextMessage msg)
    {
        mQueue.Enqueue(msg);
    }

    void Update()
    {
        if (mShown != null && Time.time - mShownAt >= showTime)
        {
            mShown = null;
        }
        if (mShown == null && mQueue.Count > 0)
        {
            mShown = mQueue.Dequeue();
            mShownAt = Time.time;
        }
    }

    void OnGUI()
    {
        if (mShown != null && GUILayout.Button(mShown.message))
        {
            AnimatedTextMessage msg = mShown;
            mShown = null;
            if (msg.target != null)
            {
                msg.target.SendMessage(msg.targetMessage, msg.targetParam);
            }
        }
    }
}
