/*
 * One replay frame for a list of transforms, made of one ReplayTransformData per transform. The
 * binary form is the elements written back to back with no count, so a reader must build an
 * instance that already holds the right number of elements (the count constructor) before calling
 * Read. Equals compares element by element in order. Interpolate builds a new instance element by
 * element when the two frames are close. Clear drops the list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleTransformData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public List<ReplayTransformData> Transforms { get; private set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayMultipleTransformData()
        {
            // Starts with an empty list, so Read on this instance consumes nothing from the
            // stream.
            Transforms = new List<ReplayTransformData>();
        }

        public ReplayMultipleTransformData(int count)
        {
            // Fills the list with default elements so that Read has exactly count slots to fill.
            // Players build it this way from the count they read from the stream.
            Transforms = new List<ReplayTransformData>(count);

            for (int i = 0; i < count; i++)
            {
                Transforms.Add(new ReplayTransformData());
            }
        }

        public ReplayMultipleTransformData(List<Transform> transforms)
        {
            // Takes a snapshot of each transform's current state, in list order.
            Transforms = new List<ReplayTransformData>(transforms.Count);

            foreach (Transform transform in transforms)
            {
                Transforms.Add(new ReplayTransformData(transform));
            }
        }

        public ReplayMultipleTransformData(Vector3 position, Vector3 rotation, int count)
        {
            Transforms = new List<ReplayTransformData>(count);

            for (int i = 0; i < count; i++)
            {
                Transforms.Add(new ReplayTransformData(position, rotation));
            }
        }

        public ReplayMultipleTransformData(List<ReplayTransformData> transforms)
        {
            // Keeps the caller's list itself, so later changes to that list are seen here.
            Transforms = transforms;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            // Reads exactly Transforms.Count elements. If this count differs from the writer's,
            // every later read in the stream is misaligned.
            for (int i = 0; i < Transforms.Count; i++)
            {
                Transforms[i].Read(reader);
            }
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < Transforms.Count; i++)
            {
                Transforms[i].Write(writer);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleTransformData replayMultipleTransformData = obj as ReplayMultipleTransformData;
            if (ObjectUtil.IsNull(replayMultipleTransformData))
            {
                return false;
            }

            // Lists of different lengths are unequal before any element is compared.
            if (replayMultipleTransformData.Transforms.Count != Transforms.Count)
            {
                return false;
            }

            for (int i = 0; i < Transforms.Count; i++)
            {
                if (!replayMultipleTransformData.Transforms[i].Equals(Transforms[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            // When the frames are more than interpolationLimit frames apart, the base
            // implementation decides the result instead of blending.
            if (frameDistance > interpolationLimit)
            {
                return base.Interpolate(baseData, nextData, time, frameDistance);
            }

            ReplayMultipleTransformData currentFrame = baseData as ReplayMultipleTransformData;
            ReplayMultipleTransformData nextFrame = nextData as ReplayMultipleTransformData;

            // Sized from the current frame, so nextFrame must hold at least as many elements. With
            // 3 transforms and time 0.5, the result holds 3 elements, each halfway between its two
            // frames.
            List<ReplayTransformData> transforms = new List<ReplayTransformData>(currentFrame.Transforms.Count);
            for (int i = 0; i < currentFrame.Transforms.Count; i++)
            {
                transforms.Add(currentFrame.Transforms[i].Interpolate(currentFrame.Transforms[i], nextFrame.Transforms[i], time, frameDistance) as ReplayTransformData);
            }

            return new ReplayMultipleTransformData(transforms);
        }

        public override void Clear()
        {
            if (ObjectUtil.IsNull(Transforms))
                return;

            Transforms.Clear();
            // Leaves Transforms null, so Read, Write, Equals and Interpolate on this instance
            // would dereference a null list afterwards.
            Transforms = null;
        }
    }
}
