using UnityEngine;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// The transform of the bus under which its passenger sections are placed.
    /// </summary>
    public interface IBusTransformParent
    {
        Transform Root { get; }
    }
}
