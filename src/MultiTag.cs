using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Tags of a scene entity (an entity can have several, unlike Unity's single tag): what the perception
/// sensors, the collision listeners and the audio managers tell entities apart by.
/// </summary>
public class MultiTag : MonoBehaviour
{
    public List<Tags> Tags = new List<Tags>();

    public void AddTag(Tags tag)
    {
        if (!Tags.Contains(tag))
            Tags.Add(tag);
    }

    public bool ContainsTag(Tags tag)
    {
        return Tags.Contains(tag);
    }
}
