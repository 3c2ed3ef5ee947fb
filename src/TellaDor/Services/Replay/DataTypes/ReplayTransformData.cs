/*
 * Records a transform per frame as a world position and an Euler rotation. Position keeps full
 * float precision, while each angle is stored as an unsigned 16-bit integer in hundredths, giving
 * 18 bytes per frame. Interpolate blends position and rotation between near frames. It holds
 * position when the jump is large and defers to the base implementation when frames are far apart.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTransformData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public Vector3 Position { get; set; }

        public Vector3 Rotation { get; set; }

        // --------------------------------
        // Private Properties
        // --------------------------------

        private const float Tolerance = 10.0f;

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayTransformData() { }

        /// <summary>
        /// Captures world position and eulerAngles, unlike ReplayRotationData, which uses
        /// localRotation.
        /// </summary>
        public ReplayTransformData(Transform transform)
        {
            Position = transform.position;
            Rotation = transform.eulerAngles;
        }

        public ReplayTransformData(Vector3 position, Vector3 rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            float posX = reader.ReadSingle();
            float posY = reader.ReadSingle();
            float posZ = reader.ReadSingle();
            // Dividing by 100 reverses Write's scaling, so angles come back as values from 0 up to
            // 655.35.
            float rotX = reader.ReadUInt16() / 100.0f;
            float rotY = reader.ReadUInt16() / 100.0f;
            float rotZ = reader.ReadUInt16() / 100.0f;

            Position = new Vector3(posX, posY, posZ);
            Rotation = new Vector3(rotX, rotY, rotZ);
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Position.x);
            writer.Write(Position.y);
            writer.Write(Position.z);
            // Each angle passes through MathUtils.To360Limit, then is scaled to hundredths and
            // truncated by the cast: 123.456 becomes 12345 and reads back as 123.45.
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.x) * 100.0f));
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.y) * 100.0f));
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.z) * 100.0f));
        }

        public override bool Equals(object obj)
        {
            ReplayTransformData replayTransformData = obj as ReplayTransformData;

            // Uses Vector3's inequality operator for both vectors; obj must be a non-null
            // ReplayTransformData.
            if (replayTransformData.Position != this.Position)
            {
                return false;
            }

            if (replayTransformData.Rotation != this.Rotation)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float currentTime, int frameDistance)
        {
            if (frameDistance > interpolationLimit)
            {
                return base.Interpolate(baseData, nextData, currentTime, frameDistance);
            }

            ReplayTransformData currentFrame = baseData as ReplayTransformData;
            ReplayTransformData nextFrame = nextData as ReplayTransformData;

            Vector3 lerpedPosition = LerpPosition(currentFrame.Position, nextFrame.Position, currentTime);
            Vector3 lerpedRotation = MathUtils.LerpRotation(currentFrame.Rotation, nextFrame.Rotation, currentTime); 

            return new ReplayTransformData(lerpedPosition, lerpedRotation);
        }

        // Private methods
        private Vector3 LerpPosition(Vector3 currentPosition, Vector3 nextPosition, float time)
        {
            // Vector3.Equals is an exact comparison, so only a position of exactly (0, 0, 0)
            // returns zero, without blending toward the next frame.
            if (currentPosition.Equals(Vector3.zero))
            {
                return Vector3.zero;
            }

            // A jump longer than Tolerance, 10 units, holds the current position: (1, 0, 0) to
            // (15, 0, 0) is 14 apart and stays at (1, 0, 0).
            if (Mathf.Abs(Vector3.Distance(currentPosition, nextPosition)) > Tolerance)
            {
                return currentPosition;
            }


            // Vector3.Lerp clamps time to 0..1, so (0, 0, 1) to (0, 0, 5) at 0.5 gives (0, 0, 3).
            return Vector3.Lerp(currentPosition, nextPosition, time);
        }

        public override void Clear()
        {
        }
    }
}
