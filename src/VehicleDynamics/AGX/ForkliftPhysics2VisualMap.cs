/*
 * Holds inspector references to the transforms of the forklift's chassis, fork parts, mast columns
 * and wheels, grouped under headers for the editor.
 */
using System.Collections.Generic;
using VehicleDynamics.ComponentBasedModel;
using AGXUnity;
using AGXUnity.Model;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics.AGX
{
    public class ForkliftPhysics2VisualMap : BaseVehicleComponent
    {
        [Header("Vehicle")]
        [FormerlySerializedAs("Chasis")]
        public Transform ChasisParent;

        [Header("Fork")]
        [FormerlySerializedAs("RightForkNail")]
        public Transform RightForkNailParent;

        [FormerlySerializedAs("LeftForkNail")]
        public Transform LeftForkNailParent;

        [FormerlySerializedAs("Back")]
        public Transform BackParent;

        [FormerlySerializedAs("IntColumn")]
        [Header("Mast")]
        public Transform IntColumnParent;

        [FormerlySerializedAs("MidColumn")]
        public Transform MidColumnParent;

        [FormerlySerializedAs("ExtColumn")]
        public Transform ExtColumnParent;

        [Header("Wheels")]
        [Tooltip("Las ruedas deben ser incluidas en orden desde el eje delantero empezando por la izquierda (FL,FR,RL,RR, etc)")]
        public List<Transform> Wheels;

        public override void Init()
        {
            foreach (var VARIABLE in Wheels)
            {
            }
        }
    }
}
