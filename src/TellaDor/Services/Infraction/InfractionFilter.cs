using UnityEngine;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Asset that the scenery settings point at to filter the infractions of a scenery
    /// </summary>
    public class InfractionFilter : ScriptableObject
    {
    }
}
