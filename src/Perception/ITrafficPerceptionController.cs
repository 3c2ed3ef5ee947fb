using System;

namespace RoadManager
{
    /// <summary>
    /// What the sensors of a traffic vehicle perceive: for now whether it is under a roof (tunnels), so that
    /// its lights and effects can follow.
    /// </summary>
    public interface ITrafficPerceptionController
    {
        event Action<bool> OnCeilingChanged;

        bool IsRoofed { get; }

        bool IsCeilingSensorEnabled { get; set; }
    }
}
