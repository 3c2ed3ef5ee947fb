using UnityEngine;

/// <summary>
/// Helpers to find components.
/// </summary>
public static class ComponentUtils
{
    /// <summary>
    /// The components of type T on the component's GameObject and its children, the inactive ones too if so told.
    /// </summary>
    public static T[] GetComponents<T>(Component component, bool includeInactive)
    {
        return component.GetComponentsInChildren<T>(includeInactive);
    }
}
