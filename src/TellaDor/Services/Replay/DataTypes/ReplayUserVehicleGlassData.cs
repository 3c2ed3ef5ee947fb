/*
 * Snapshot of twenty windshield values: two flags, seventeen floats and the mud colour. Read and
 * Write walk these values in one fixed order with no tags. Each record takes 86 bytes: 2 one-byte
 * bools, 17 four-byte floats and 16 bytes of colour. Equals tells whether two snapshots differ.
 * Floats are compared with MathUtils.AreEquals, and the flags and colour with ==. Interpolate
 * blends the numeric values between two close frames and takes the flags from the earlier frame.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    /// <summary>
    /// State of the user vehicle's windshield shader: broken and mud flags, rain, blur and wiper values, mud colour.
    /// </summary>
    public class ReplayUserVehicleGlassData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public bool Broken { get; private set; }
        /// <summary>
        /// Every property has a private setter, so values change only through the full constructor
        /// or Read.
        /// </summary>
        public bool Mud { get; private set; }
        public float RainRefractionIntensity { get; private set; }
        public float StaticRainIntensity { get; private set; }
        public float RainDropIntensity { get; private set; }
        public float WindshieldIntensity { get; private set; }
        public float TimeSpeed { get; private set; }
        public float Distortion { get; private set; }
        public float DynamicDropsGrid { get; private set; }
        public float DynamicDropSize { get; private set; }
        public float Vaho { get; private set; }
        public float StaticDropsGrid { get; private set; }
        public float StaticDropsSize { get; private set; }
        public float Blur { get; private set; }
        public float SpeedBlur { get; private set; }
        public float WiperRange { get; private set; }
        public Color MudColor { get; private set; }
        public float WiperPosition { get; private set; }
        public float WiperIntensityForward { get; private set; }
        public float WiperIntensityReverse { get; private set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayUserVehicleGlassData() { }

        /// <summary>
        /// Arguments come in the same order as the properties and as the stream layout. Interpolate
        /// relies on this positional order, so swapping two float parameters would silently cross
        /// their values.
        /// </summary>
        public ReplayUserVehicleGlassData(bool broken, bool mud, float rainRefractionIntensity, float staticRainIntensity,
            float rainDropIntensity, float windshieldIntensity, float timeSpeed, float distortion, float dynamicDropsGrid,
            float dynamicDropSize, float vaho, float staticDropsGrid, float staticDropsSize, float blur, float speedBlur,
            float wiperRange, Color mudColor, float wiperPosition, float wiperIntensityForward, float wiperIntensityReverse)
        {
            Broken = broken;
            Mud = mud;
            RainRefractionIntensity = rainRefractionIntensity;
            StaticRainIntensity = staticRainIntensity;
            RainDropIntensity = rainDropIntensity;
            WindshieldIntensity = windshieldIntensity;
            TimeSpeed = timeSpeed;
            Distortion = distortion;
            DynamicDropsGrid = dynamicDropsGrid;
            DynamicDropSize = dynamicDropSize;
            Vaho = vaho;
            StaticDropsGrid = staticDropsGrid;
            StaticDropsSize = staticDropsSize;
            Blur = blur;
            SpeedBlur = speedBlur;
            WiperRange = wiperRange;
            MudColor = mudColor;
            WiperPosition = wiperPosition;
            WiperIntensityForward = wiperIntensityForward;
            WiperIntensityReverse = wiperIntensityReverse;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            // The order here must match Write value for value. The stream has no field markers, so
            // reordering, adding or removing a value makes data written in the other layout read
            // wrongly.
            Broken = reader.ReadBoolean();
            Mud = reader.ReadBoolean();
            RainRefractionIntensity = reader.ReadSingle();
            StaticRainIntensity = reader.ReadSingle();
            RainDropIntensity = reader.ReadSingle();
            WindshieldIntensity = reader.ReadSingle();
            TimeSpeed = reader.ReadSingle();
            Distortion = reader.ReadSingle();
            DynamicDropsGrid = reader.ReadSingle();
            DynamicDropSize = reader.ReadSingle();
            Vaho = reader.ReadSingle();
            StaticDropsGrid = reader.ReadSingle();
            StaticDropsSize = reader.ReadSingle();
            Blur = reader.ReadSingle();
            SpeedBlur = reader.ReadSingle();
            WiperRange = reader.ReadSingle();
            // The colour is read as four floats (r, g, b, a), which is 16 bytes.
            MudColor = BinaryStreamUtils.ReadColor(reader);
            WiperPosition = reader.ReadSingle();
            WiperIntensityForward = reader.ReadSingle();
            WiperIntensityReverse = reader.ReadSingle();
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            // BinaryWriter writes each bool as a single byte.
            writer.Write(Broken);
            writer.Write(Mud);
            writer.Write(RainRefractionIntensity);
            writer.Write(StaticRainIntensity);
            writer.Write(RainDropIntensity);
            writer.Write(WindshieldIntensity);
            writer.Write(TimeSpeed);
            writer.Write(Distortion);
            writer.Write(DynamicDropsGrid);
            writer.Write(DynamicDropSize);
            writer.Write(Vaho);
            writer.Write(StaticDropsGrid);
            writer.Write(StaticDropsSize);
            writer.Write(Blur);
            writer.Write(SpeedBlur);
            writer.Write(WiperRange);
            // Written as four floats through BinaryStreamUtils, matching ReadColor.
            BinaryStreamUtils.Write(writer, MudColor);
            writer.Write(WiperPosition);
            writer.Write(WiperIntensityForward);
            writer.Write(WiperIntensityReverse);
        }

        public override bool Equals(object obj)
        {
            ReplayUserVehicleGlassData data = obj as ReplayUserVehicleGlassData;
            if (ObjectUtil.IsNull(data))
            {
                return false;
            }

            // The chain stops at the first difference. Floats use the tolerance of
            // MathUtils.AreEquals; the flags are compared exactly.
            return data.Broken == Broken
                && data.Mud == Mud
                && MathUtils.AreEquals(data.RainRefractionIntensity, RainRefractionIntensity)
                && MathUtils.AreEquals(data.StaticRainIntensity, StaticRainIntensity)
                && MathUtils.AreEquals(data.RainDropIntensity, RainDropIntensity)
                && MathUtils.AreEquals(data.WindshieldIntensity, WindshieldIntensity)
                && MathUtils.AreEquals(data.TimeSpeed, TimeSpeed)
                && MathUtils.AreEquals(data.Distortion, Distortion)
                && MathUtils.AreEquals(data.DynamicDropsGrid, DynamicDropsGrid)
                && MathUtils.AreEquals(data.DynamicDropSize, DynamicDropSize)
                && MathUtils.AreEquals(data.Vaho, Vaho)
                && MathUtils.AreEquals(data.StaticDropsGrid, StaticDropsGrid)
                && MathUtils.AreEquals(data.StaticDropsSize, StaticDropsSize)
                && MathUtils.AreEquals(data.Blur, Blur)
                && MathUtils.AreEquals(data.SpeedBlur, SpeedBlur)
                && MathUtils.AreEquals(data.WiperRange, WiperRange)
                && data.MudColor == MudColor
                && MathUtils.AreEquals(data.WiperPosition, WiperPosition)
                && MathUtils.AreEquals(data.WiperIntensityForward, WiperIntensityForward)
                && MathUtils.AreEquals(data.WiperIntensityReverse, WiperIntensityReverse);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            // Frames farther apart than interpolationLimit are not blended here; the base
            // implementation decides the result.
            if (frameDistance > interpolationLimit)
            {
                return base.Interpolate(baseData, nextData, time, frameDistance);
            }

            ReplayUserVehicleGlassData current = baseData as ReplayUserVehicleGlassData;
            ReplayUserVehicleGlassData next = nextData as ReplayUserVehicleGlassData;

            // Broken and Mud are taken from the current frame, so a flag changes only when the
            // next recorded frame is reached. Mathf.Lerp and Color.Lerp clamp time to 0..1. For
            // example, WiperPosition 0.2 to 0.6 at time 0.25 gives 0.3. A colour from (1,0,0,1) to
            // (0,0,1,1) at 0.5 gives (0.5,0,0.5,1).
            return new ReplayUserVehicleGlassData(current.Broken, current.Mud,
                Mathf.Lerp(current.RainRefractionIntensity, next.RainRefractionIntensity, time),
                Mathf.Lerp(current.StaticRainIntensity, next.StaticRainIntensity, time),
                Mathf.Lerp(current.RainDropIntensity, next.RainDropIntensity, time),
                Mathf.Lerp(current.WindshieldIntensity, next.WindshieldIntensity, time),
                Mathf.Lerp(current.TimeSpeed, next.TimeSpeed, time),
                Mathf.Lerp(current.Distortion, next.Distortion, time),
                Mathf.Lerp(current.DynamicDropsGrid, next.DynamicDropsGrid, time),
                Mathf.Lerp(current.DynamicDropSize, next.DynamicDropSize, time),
                Mathf.Lerp(current.Vaho, next.Vaho, time),
                Mathf.Lerp(current.StaticDropsGrid, next.StaticDropsGrid, time),
                Mathf.Lerp(current.StaticDropsSize, next.StaticDropsSize, time),
                Mathf.Lerp(current.Blur, next.Blur, time),
                Mathf.Lerp(current.SpeedBlur, next.SpeedBlur, time),
                Mathf.Lerp(current.WiperRange, next.WiperRange, time),
                Color.Lerp(current.MudColor, next.MudColor, time),
                Mathf.Lerp(current.WiperPosition, next.WiperPosition, time),
                Mathf.Lerp(current.WiperIntensityForward, next.WiperIntensityForward, time),
                Mathf.Lerp(current.WiperIntensityReverse, next.WiperIntensityReverse, time));
        }

        /// <summary>
        /// Holds only value fields, so there is nothing to release.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
