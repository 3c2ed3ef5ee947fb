using System;
using UnityEngine;

/// <summary>
/// Shows a string field in the inspector as a dropdown of the names of the subtypes of a type.
/// </summary>
public class DropdownSubtypesOfAttribute : PropertyAttribute
{
    /// <summary>
    /// The type whose subtypes' names fill the dropdown.
    /// </summary>
    public readonly Type baseType;
    public readonly bool includeInterfaces;

    public DropdownSubtypesOfAttribute(Type baseType, bool includeInterfaces)
    {
        this.baseType = baseType;
        this.includeInterfaces = includeInterfaces;
    }
}
