using System.Collections.Generic;
using UnityEngine;

public static class TransformUtils
{
    public static void AddChild(Transform parent, Transform child)
    {
        child.SetParent(parent);
    }

    /// <summary>
    /// Makes child a child of parent, sitting at its pivot with its orientation.
    /// </summary>
    public static void AddChildAndResetItsLocalPositionAndRotation(Transform parent, Transform child)
    {
        child.SetParent(parent);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Puts transform under the root object named rootName, made if the scene has none.
    /// </summary>
    public static void AddTransformTo(Transform transform, string rootName)
    {
        GameObject root = GameObject.Find(rootName);
        if (root == null)
        {
            root = new GameObject(rootName);
        }
        transform.SetParent(root.transform);
    }

    public static void DestroyAllChildrens(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The first descendant named name (depth first), or null.
    /// </summary>
    public static Transform FindChildByName(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }

            Transform found = FindChildByName(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Every descendant whose name contains partialName (depth first).
    /// </summary>
    public static List<Transform> FindAllChildsByPartialName(Transform parent, string partialName)
    {
        var found = new List<Transform>();
        foreach (Transform child in parent)
        {
            if (child.name.Contains(partialName))
            {
                found.Add(child);
            }
            found.AddRange(FindAllChildsByPartialName(child, partialName));
        }
        return found;
    }
}
