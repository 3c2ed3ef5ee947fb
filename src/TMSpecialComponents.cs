using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Components that a placeholder of the Training Manager scene editor gets only there (named by their type in the
/// inspector), added to its GameObject when the editor places it.
/// </summary>
public class TMSpecialComponents : MonoBehaviour
{
    [SerializeField]
    private List<string> componentTypes = new List<string>();

    public void AddComponents()
    {
        foreach (string typeName in componentTypes)
        {
            Type type = Type.GetType(typeName);
            if (type == null)
            {
                Debug.LogError("TMSpecialComponents: component type [" + typeName + "] not found");
                continue;
            }
            if (gameObject.GetComponent(type) == null)
            {
                gameObject.AddComponent(type);
            }
        }
    }
}
