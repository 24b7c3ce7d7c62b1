/*
 * Makes a renderer's emission color pulse between two colors chosen by tint style. In zoom mode it
 * also repeatedly shrinks the object from an enlarged scale back to its base scale and holds it
 * there.
 */
using UnityEngine;

[System.Serializable]
public class GlowColor {

    public CardTintStyle style;
    public Color color1;
    public Color color2;
}

public class GlowScript : MonoBehaviour {

    public float GlowTimingOffset = 0.0f;
    public CardTintStyle GlowStyle;
    public GlowColor[] Styles;

    public float PingPongTime = 1.0f;

    public bool ZoomMode = false;
    public float ZoomTime = 1.0f;
    public float ZoomStayTime = 3.0f;
    public float ZoomScale = 2.0f;
    public Vector3 ZoomScaleFrom = Vector3.one;

    void Start() {
        // Any offset set in the inspector is reset to zero here.
        GlowTimingOffset = 0.0f;
    }

    GlowColor FindGlow( CardTintStyle style ) {
        foreach ( GlowColor gc in Styles ) {
            if ( gc.style == style ) {
                return gc;
            }
        }
        // If no style matches, the first entry is used.
        return Styles[ 0 ];
    }

    void Update() {
        GlowColor glow = FindGlow( GlowStyle );
        
        // This is a triangle wave from 0 to 1 and back. With a PingPongTime of 1, times of 0.25
        // and 1.5 give 0.25 and 0.5.
        float lerp = Mathf.PingPong( Time.time + GlowTimingOffset, PingPongTime ) / PingPongTime;
        Color emission = Color.Lerp( glow.color1, glow.color2, lerp );
        GetComponent<Renderer>().material.SetColor( "_Emission", emission );

        if ( ZoomMode ) {
            // Each cycle lasts ZoomTime + ZoomStayTime and ignores GlowTimingOffset. With the
            // defaults, the scale falls from 2 to 1 times ZoomScaleFrom over the first second,
            // reaching 1.5 at half a second, and then holds for three seconds.
            lerp = Mathf.Repeat( Time.time, ZoomTime + ZoomStayTime );
            if ( lerp > ZoomTime ) {
                transform.localScale = ZoomScaleFrom;
            } else {
                transform.localScale = ZoomScaleFrom * ( 1 + ( 1 - lerp / ZoomTime ) * ( ZoomScale - 1 ) );
            }
        } else {
            transform.localScale = ZoomScaleFrom;
        }
    }
}
