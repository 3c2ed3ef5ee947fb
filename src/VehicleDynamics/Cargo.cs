using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A load carried by a vehicle: its payload, how full it is and where it sits in its cargo space, along the
    /// lateral, vertical and longitudinal directions (centered by default). Its settings come from the vehicle's
    /// serialized settings. OnLoadChanged fires when a change of the load has completed.
    /// </summary>
    public abstract class Cargo : MonoBehaviour
    {
        /// <summary>
        /// The payload, and the cargo space: its middle (local position of the centered load) and, per direction,
        /// the offsets from the middle of the lower (x) and upper (y) positions.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public float payload;
            public Vector3 middle;
            public Vector2 length;
            public Vector2 width;
            public Vector2 height;
        }

        [SerializeField] protected Vector3 middle;

        public event Action OnLoadChanged;

        public abstract float Payload { get; }
        public abstract float SetPayload { set; }
        public abstract float Mass { get; }

        public LoadPosition LateralPosition { get; protected set; } = LoadPosition.Medium;
        public LoadPosition VerticalPosition { get; protected set; } = LoadPosition.Medium;
        public LoadPosition LongitudinalPosition { get; protected set; } = LoadPosition.Medium;

        /// <summary>
        /// Whether the load is moving to a new fill level or position.
        /// </summary>
        public bool IsLoadChanging { get; protected set; }

        public Vector3 LocalPosition => transform.localPosition;

        public void SetLocalPosition(Vector3 localPosition)
        {
            transform.localPosition = localPosition;
        }

        public abstract void ApplySettings(Settings settings);
        public abstract float GetFillLevel();
        public abstract void SetFillLevel(float newFillLevel);
        public abstract void SetLoad(float fillLevel, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal);
        public abstract void EmptySuddenly();
        public abstract void SetLateralPosition(LoadPosition newPos);
        public abstract void SetVerticalPosition(LoadPosition newPos);
        public abstract void SetLongitudinalPosition(LoadPosition newPos);

        protected void FireOnLoadChanged()
        {
            OnLoadChanged?.Invoke();
        }
    }
}
