using UnityEngine;

/// <summary>
/// A copy of a transform's local position, rotation and scale.
/// </summary>
public struct TransformStruct
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;

    public TransformStruct(Transform t)
    {
        position = t.localPosition;
        rotation = t.localRotation;
        scale = t.localScale;
    }

    public void ApplyTo(Transform t)
    {
        t.localPosition = position;
        t.localRotation = rotation;
        t.localScale = scale;
    }
}
