/*
 * Records a path node that a vehicle has reserved, as seen by the perceiver. It expires two
 * seconds after detection or after the inherited Refresh restamps it. PedestrianNode reports
 * whether the reserving vehicle is of the Pedestrians type.
 */
using UnityEngine;

using TellaDor.Services;

namespace Perception.Stimulus
{
    public class TrafficReservedNodeStimulus : StimulusBase
    {

        public TSPoints Node { get; private set; }
        private const float LifeTime = 2f;

        public bool PedestrianNode
        {

            get
            {
                // False when no vehicle holds the reservation.
                return ObjectUtil.IsNotNull(Node.carwhoReserved) && Node.carwhoReserved.myVehicleType == TSLaneInfo.VehicleType.Pedestrians;
            }
        }

        public Vector3 Position
        {
            get
            {
                return new Vector3(Node.point.x, Node.point.y, Node.point.z);
            }
        }

        public TrafficReservedNodeStimulus(TSPoints node, Awareness.IAwareness awareness) : base(StimulusBase.Type.Traffic_Node, awareness)
        {
            Node = node;
        }

        public override object Source
        {
            get
            {
                return Node;
            }
        }


        public override bool ShouldBeForgotten()
        {
            return Time.timeSinceLevelLoad - detectedTimeStamp > LifeTime;
        }
    }
}
