/*
 * Base settings asset. Write stores the instance under its runtime type, replacing any earlier
 * entry of that type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConfigurableSetting : ScriptableObject, ISettings
{
    protected readonly string LogTag = "Settings";
    
    public virtual void Write(ref Dictionary<Type, ConfigurableSetting> configurationInfo)
    {
        configurationInfo[GetType()] = this;
    }
}
