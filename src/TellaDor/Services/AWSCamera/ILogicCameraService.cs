using System.Collections.Generic;
using TellaDor.Vehicle;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// List of pivot supported
    /// </summary>
    public enum PIVOT_TYPE
    {
        /// <summary>
        /// Numbered differently from TCameraState, where DRIVING is 0 and SCENE is 3. Convert
        /// between the two by name, not by casting the value.
        /// </summary>
        SCENE = 0,
        DRIVING = 1,
        TRAFFIC = 2,
        EXTERNAL = 3,
        CINEMATIC = 4,
    }
    /// <summary>
    /// List of pivot targets
    /// </summary>
    public enum BEHAVIOUR_TARGET
    {
        /// <summary>
        /// Values are implicit (VEHICLE 0, PIVOT_GAMEOBJECT 1), so adding a member anywhere but the
        /// end renumbers the ones after it.
        /// </summary>
        VEHICLE, PIVOT_GAMEOBJECT
    }

    /// <summary>
    /// Data describing a camera behaviour and its target.
    /// </summary>
    public interface ICameraBehaviourData
    {
        string ID { get; set; }
        CAMERA_BEHAVIOUR Behaviour { get; set; }
        GameObject Target { get; set; }
        PIVOT_TYPE PivotType { get; set; }
        Pivot Pivot { get; set; }
    }
}
