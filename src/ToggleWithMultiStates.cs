/*
 * Each click moves a state index to the next sprite, wrapping to the first, shows that sprite and
 * reports the new index through a serializable int event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public class UnityEventInt : UnityEvent<int> { }

public class ToggleWithMultiStates : MonoBehaviour
{

    public int stateIdx;
    public Image stateIcon;
    public Sprite[] stateSprites;

    [SerializeField]
    public UnityEventInt onStateChange = new UnityEventInt();

    public void OnClick()
    {
        stateIdx += 1;
        // With three sprites the index runs 0, 1, 2, 0.
        if (stateIdx > stateSprites.Length - 1)
        {
            stateIdx = 0;
        }
        stateIcon.sprite = stateSprites[stateIdx];


        if (onStateChange != null)
        {
            onStateChange.Invoke(stateIdx);
        }
    }
    
}
