using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The graphic wheels of a vehicle, axle by axle: a left and a right wheel, or a unique wheel (two-wheelers).
/// </summary>
public class WheelsDescriptor : BaseVehicleDescriptor
{
    [Serializable]
    public class GraphicWheel
    {
        public Transform wheel;
    }

    [Serializable]
    public class Axle
    {
        public GraphicWheel leftWheel = new GraphicWheel();
        public GraphicWheel rightWheel = new GraphicWheel();
        public GraphicWheel uniqueWheel = new GraphicWheel();
    }

    public List<Axle> axles = new List<Axle>();

    /// <summary>
    /// The transforms of all the wheels, axle by axle: left, right and unique, leaving out the missing ones.
    /// </summary>
    public List<Transform> GetAllTransformWheels()
    {
        List<Transform> wheels = new List<Transform>();
        foreach (Axle axle in axles)
        {
            foreach (GraphicWheel graphicWheel in new[] { axle.leftWheel, axle.rightWheel, axle.uniqueWheel })
            {
                if (graphicWheel.wheel != null)
                {
                    wheels.Add(graphicWheel.wheel);
                }
            }
        }
        return wheels;
    }
}
