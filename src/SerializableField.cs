using System;

/// <summary>
/// The name of a field, set in the inspector (the piece of a vehicle factory to instantiate).
/// </summary>
[Serializable]
public class SerializableField
{
    public string fieldName;
}
