using UnityEngine;

/// <summary>
/// A position, rotation and scale, as a bag socket or a transform's pose.
/// </summary>
[System.Serializable]
public struct TRS
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;

    public TRS(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        this.position = position;
        this.rotation = rotation;
        this.scale = scale;
    }

    public static TRS Lerp(TRS a, TRS b, float t)
    {
        return new TRS(Vector3.Lerp(a.position, b.position, t),
            Quaternion.Lerp(a.rotation, b.rotation, t),
            Vector3.Lerp(a.scale, b.scale, t));
    }
}

public static class TransformExtension
{
    /// <summary>
    /// The world pose; the scale is the lossy scale.
    /// </summary>
    public static TRS GetTRS(this Transform transform)
    {
        return new TRS(transform.position, transform.rotation, transform.lossyScale);
    }

    public static void SetTRS(this Transform transform, TRS trs)
    {
        transform.position = trs.position;
        transform.rotation = trs.rotation;

        // Only the local scale can be set, so the parent's scale is divided out.
        var parentScale = transform.parent == null ? Vector3.one : transform.parent.lossyScale;
        transform.localScale = new Vector3(trs.scale.x / parentScale.x, trs.scale.y / parentScale.y,
            trs.scale.z / parentScale.z);
    }

    public static TRS GetLocalTRS(this Transform transform)
    {
        return new TRS(transform.localPosition, transform.localRotation, transform.localScale);
    }

    public static void SetLocalTRS(this Transform transform, TRS trs)
    {
        transform.localPosition = trs.position;
        transform.localRotation = trs.rotation;
        transform.localScale = trs.scale;
    }
}
