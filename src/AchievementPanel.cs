/*
 * Shows a panel of achievement slots, one per entry in Achievements, marking each as earned or not
 * from a packed star value, and can fade the slots in one after another with HOTween. Show stores
 * the callback, and Done hides the panel and calls it. When animating, each earned slot plays its
 * sound after its fade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class AchievementPanel : MonoBehaviour
{
    public Action onOk;

    public GameObject panel;

    public GameObject[] nostars;
    public GameObject[] stars;
    public Text[] text;
    public AudioSource[] sounds;

    public float animTime = 1.0f;

    public bool IsShowing
    {
        get
        {
            return panel.activeSelf;
        }
    }

    public void Show(int achievestars, bool animate, Action ok)
    {
        panel.SetActive(true);
        onOk = ok;

        Sequence seq = new Sequence();

        // A zero star value turns animation off, so every slot appears at once in full colour.
        if(achievestars == 0)
        {
            animate = false;
        }

        for (int i = 0; i < Achievements.Count; i++)
        {
            bool hasStar;
            // Only the first three slots are checked against the star value, and any later slot
            // shows as not earned. The nostars, stars, text and sounds arrays need at least
            // Achievements.Count entries.
            switch (i)
            {
                case 0: hasStar = AchievementData.star1(achievestars); break;
                case 1: hasStar = AchievementData.star2(achievestars); break;
                case 2: hasStar = AchievementData.star3(achievestars); break;
                default: hasStar = false; break;
            }
            
            nostars[i].SetActive(!hasStar);
            stars[i].SetActive(hasStar);
            text[i].text = Achievements.Instance.achievementDatas[i].exp;

            // Animated slots start transparent and fade to white, but the text of an unearned slot
            // ends grey.
            Color col = animate ? Color.clear : Color.white;
            nostars[i].GetComponent<RawImage>().color = col;
            stars[i].GetComponent<RawImage>().color = col;
            text[i].color = col;

            if(animate)
            {
                Sequence s = new Sequence();
                s.Insert(0, HOTween.To(stars[i].GetComponent<RawImage>(), animTime, "color", Color.white));
                s.Insert(0, HOTween.To(nostars[i].GetComponent<RawImage>(), animTime, "color", Color.white));
                s.Insert(0, HOTween.To(text[i], animTime, "color", hasStar ? Color.white : Color.gray));

                // Append queues each slot after the one before, so with animTime 1 and three slots
                // the fades run over 0–1, 1–2 and 2–3 seconds.
                seq.Append(s);

                if(hasStar)
                {
                    // The copy keeps this slot's index for the lambda, since the loop variable is
                    // shared and would hold its final value when the callback runs.
                    int soundidx = i;
                    seq.AppendCallback(() =>
                    {
                        if(sounds[soundidx] != null)
                        {
                            sounds[soundidx].Play();
                        }
                    });
                }
            }
        }
        seq.Play();
    }

    public void Done()
    {
        panel.SetActive(false);
        // Calls the callback stored by the most recent Show.
        onOk();
    }

}
