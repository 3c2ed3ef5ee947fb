using System;
using System.Collections.Generic;

/// <summary>
/// A setting that writes itself into the configuration's register of settings by type.
/// </summary>
public interface ISettings
{
    void Write(ref Dictionary<Type, ConfigurableSetting> configurationInfo);
}
