using System;
using UnityEngine;

/// <summary>
/// Shows a field in the inspector as a popup of the constants of a type.
/// </summary>
public class ConstPopupAttribute : PropertyAttribute
{
    public readonly Type type;

    public ConstPopupAttribute(Type type)
    {
        this.type = type;
    }
}
