using UnityEngine;

public static class MultiTagUtils
{
    /// <summary>
    /// Whether the object's MultiTag holds tag.
    /// </summary>
    public static bool HasTag(this GameObject gameObject, Tags tag)
    {
        MultiTag multiTag = gameObject.GetComponent<MultiTag>();
        return multiTag != null && multiTag.Tags.Contains(tag);
    }
}
