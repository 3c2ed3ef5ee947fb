using UnityEngine;

public static class GameObjectUtils
{
    /// <summary>
    /// The topmost object of the hierarchy the object is in (the object itself if it has no parent).
    /// </summary>
    public static GameObject FindRootParent(this GameObject gameObject)
    {
        return gameObject.transform.root.gameObject;
    }
}
