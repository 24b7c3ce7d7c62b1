/*
 * Serializable record of one named atlas frame with two rectangles.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


[Serializable]
public class TextureAtlasFrame
{
    public String name;
    public Rect frame = new Rect();

    public Rect coords = new Rect();
}
