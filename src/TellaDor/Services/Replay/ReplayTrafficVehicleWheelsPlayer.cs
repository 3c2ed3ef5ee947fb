/*
 * Replays traffic vehicle wheel rotation from one recorded rotation per frame. Every front wheel
 * gets the full recorded rotation, including steering. Every back wheel gets only the x-axis euler
 * angle, so it spins without turning.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleWheelsPlayer : ReplayBasePlayer<ReplayRotationData>
    {
        private WheelsPivotDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<WheelsPivotDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            var rotations = RecordData.Get(index);
            foreach (Transform wheel in descriptor.FrontWheels)
                wheel.localRotation = rotations.Rotation;

            foreach (Transform wheel in descriptor.BackWheels)
                wheel.localEulerAngles = new Vector3(rotations.Rotation.eulerAngles.x, 0, 0);
        }
    }
}
