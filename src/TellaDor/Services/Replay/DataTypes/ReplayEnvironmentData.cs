/*
 * Snapshots the environment state so it can be stored per frame and compared: daytime, weather,
 * intensity, wind intensity, wind direction and on/off flags for modifier events. A snapshot is
 * filled either from another snapshot or from an IEnvironmentConfiguration, and both paths copy
 * the modifier flags into a dictionary of its own. On the stream the five enums come first as
 * int16 values, followed by an int16 entry count and then one int16 key and one bool per entry.
 * Read and Write must keep this exact order.
 */
using TellaDor.Services.EnvironmentService;

using System.Collections.Generic;
using System.IO;

using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnvironmentData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        // States

        public TDaytime Daytime { get; private set; }

        public TWeather Weather { get; private set; }

        public TIntensity Intensity { get; private set; }

        public TIntensity IntensityWind { get; private set; }

        public TDirection DirectionWind { get; private set; }

        /// <summary>
        /// Getter-only, yet the constructors replace it with a new dictionary; Read and Clear only
        /// empty it, so the same instance is kept across reuse.
        /// </summary>
        public Dictionary<TModifier, bool> CurrentModifierEventsState { get; } = new Dictionary<TModifier, bool>();

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayEnvironmentData() { }

        // Copy data
        public ReplayEnvironmentData(ReplayEnvironmentData replayEnvironmentData)
        {
            Daytime = replayEnvironmentData.Daytime;
            Weather = replayEnvironmentData.Weather;
            Intensity = replayEnvironmentData.Intensity;
            IntensityWind = replayEnvironmentData.IntensityWind;
            DirectionWind = replayEnvironmentData.DirectionWind;
            // A fresh dictionary, filled entry by entry below, keeps this snapshot independent of
            // later changes to the source snapshot's flags.
            CurrentModifierEventsState = new Dictionary<TModifier, bool>();

            foreach (var modifiers in replayEnvironmentData.CurrentModifierEventsState)
            {
                CurrentModifierEventsState.Add(modifiers.Key, modifiers.Value);
            }
        }

        public ReplayEnvironmentData(IEnvironmentConfiguration envConfig)
        {
            Daytime = envConfig.CurrentDaytime;
            Weather = envConfig.CurrentWeather;
            Intensity = envConfig.CurrentIntensity;
            IntensityWind = envConfig.CurrentIntensityWind;
            DirectionWind = envConfig.CurrentDirectionWind;
            // Entries are copied into a dictionary owned by this snapshot, so later changes to the
            // configuration's flags do not reach it; Add throws if the source yields the same key
            // twice.
            CurrentModifierEventsState = new Dictionary<TModifier, bool>();

            foreach (var modifiers in envConfig.CurrentModifierEventsState)
            {
                CurrentModifierEventsState.Add(modifiers.Key, modifiers.Value);
            }
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            Daytime = (TDaytime)reader.ReadInt16();
            Weather = (TWeather)reader.ReadInt16();
            Intensity = (TIntensity)reader.ReadInt16();
            IntensityWind = (TIntensity)reader.ReadInt16();
            DirectionWind = (TDirection)reader.ReadInt16();
            // Emptied first so a reused instance does not keep modifier flags from an earlier
            // frame.
            CurrentModifierEventsState.Clear();
            short modifierListCount = reader.ReadInt16();

            for (int i = 0; i < modifierListCount; i++)
            {
                // C# evaluates arguments left to right, so the key's int16 is read before its
                // bool, matching the order Write uses; a repeated key in the stream makes Add
                // throw.
                CurrentModifierEventsState.Add((TModifier)reader.ReadInt16(), reader.ReadBoolean());
            }
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)Daytime);
            writer.Write((short)Weather);
            writer.Write((short)Intensity);
            writer.Write((short)IntensityWind);
            writer.Write((short)DirectionWind);

            // The count is narrowed to short, so the dictionary must hold at most 32767 entries
            // for Read to loop the right number of times.
            writer.Write((short)CurrentModifierEventsState.Count);

            foreach (var modifier in CurrentModifierEventsState)
            {
                writer.Write((short)modifier.Key);
                writer.Write(modifier.Value);
            }
        }

        public override bool Equals(object obj)
        {
            // obj must be a non-null ReplayEnvironmentData, because the cast result is used
            // unchecked.
            ReplayEnvironmentData replayEnvironmentData = obj as ReplayEnvironmentData;
            if (replayEnvironmentData.Daytime != this.Daytime)
            {
                return false;
            }

            if (replayEnvironmentData.Weather != this.Weather)
            {
                return false;
            }

            if (replayEnvironmentData.Intensity != this.Intensity)
            {
                return false;
            }

            if (replayEnvironmentData.IntensityWind != this.IntensityWind)
            {
                return false;
            }

            if (replayEnvironmentData.DirectionWind != this.DirectionWind)
            {
                return false;
            }

            // Equal counts are required before the per-key loop, which then only needs to walk
            // this instance's keys.
            if (replayEnvironmentData.CurrentModifierEventsState.Count != this.CurrentModifierEventsState.Count)
            {
                return false;
            }

            foreach (var oldItem in CurrentModifierEventsState)
            {
                // The indexer requires every key here to exist in the other dictionary; a key
                // missing there throws KeyNotFoundException.
                if (replayEnvironmentData.CurrentModifierEventsState[oldItem.Key] != this.CurrentModifierEventsState[oldItem.Key])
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

        /// <summary>
        /// Only the modifier dictionary is emptied; the five enum fields keep their values.
        /// </summary>
        public override void Clear()
        {
            if (ObjectUtil.IsNull(CurrentModifierEventsState))
            {
                return;
            }

            CurrentModifierEventsState.Clear();
        }
    }
}
