/*
 * Lights a star according to the state of a mission card's first ability. It is lit when the
 * ability is used, blinks when the ability is usable and is unlit otherwise. With no mission
 * assigned, the object hides itself. A coroutine started in Awake computes the blink color every
 * frame and only applies it while blinkOn is set.
 */
using UnityEngine;
using System.Collections;

public class MissionStarIcon : MonoBehaviour {
    public Color litColor = Color.green;
    public Color unlitColor = Color.white;
    public GameCard mMission;

    public Renderer mRenderer;

    public Color blinkColor1 = Color.white;
    public Color blinkColor2 = Color.green;
    public float blinkTime = 1.0f;
    private Color blinkColor;
    private bool blinkOn;

    void Awake()
    {
        // The renderer is always taken from this object, replacing any value set in the inspector.
        mRenderer = GetComponent<Renderer>();
        StartCoroutine(LerpBlinkColor());
    }

    public void Refresh()
    {
        if (mMission == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // Only the first ability is checked, so the mission card needs at least one ability.
            if (mMission.Abilities[0].IsUsed)
            {
                TurnOn();
            }
            else if (mMission.Abilities[0].IsUsable(mMission.game))
            {
                Blink();
            }
            else
            {
                TurnOff();
            }
        }
    }

    public void TurnOff()
    {
        SetMaterialColor(unlitColor);
        blinkOn = false;
    }

    public void TurnOn()
    {
        SetMaterialColor(litColor);
        blinkOn = false;
    }

    public void Blink()
    {
        SetMaterialColor(blinkColor);
        blinkOn = true;
    }

    IEnumerator LerpBlinkColor()
    {
        float t = 0;
        float dir = 1.0f;
        while(true)
        {
            // t ping-pongs between 0 and blinkTime. With blinkTime 1, the blend goes 0 to 1 and
            // back over two seconds. A small overshoot past either end is absorbed because
            // Color.Lerp clamps.
            t += (Time.deltaTime * dir);
            if (t >= blinkTime)
            {
                dir = -1.0f;
            }
            if (t <= 0.0f)
            {
                dir = 1.0f;
            }
 
            blinkColor = Color.Lerp(blinkColor1, blinkColor2, t / blinkTime);
            if (blinkOn)
            {
                SetMaterialColor(blinkColor);
            }

            yield return null;
        }
    }

    void SetMaterialColor(Color c)
    {
        mRenderer.material.SetColor("_Color", c);
    }
}
