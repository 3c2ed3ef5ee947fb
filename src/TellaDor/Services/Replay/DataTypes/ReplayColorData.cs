/*
 * Records one Color per frame for replay. Serialization goes through the BinaryStreamUtils
 * ReadColor and Write pair. Equality checks the r, g, b and a channels one at a time through
 * MathUtils.AreEquals and returns false at the first channel that differs.
 */
using System.IO;

using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public partial class ReplayColorData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public Color Value { get; private set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayColorData() { }

        public ReplayColorData(Color value)
        {
            Value = value;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            // Read must consume exactly what Write produced, so both sides stay on the matching
            // BinaryStreamUtils helpers.
            Value = BinaryStreamUtils.ReadColor(reader);
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            BinaryStreamUtils.Write(writer, Value);
        }

        public override bool Equals(object obj)
        {
            // obj must be a non-null ReplayColorData, because the as-cast result is dereferenced
            // without a check.
            ReplayColorData replayColorData = obj as ReplayColorData;
            if (!MathUtils.AreEquals(replayColorData.Value.r, this.Value.r))
            {
                return false;
            }

            if (!MathUtils.AreEquals(replayColorData.Value.g, this.Value.g))
            {
                return false;
            }

            if (!MathUtils.AreEquals(replayColorData.Value.b, this.Value.b))
            {
                return false;
            }

            if (!MathUtils.AreEquals(replayColorData.Value.a, this.Value.a))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Nothing to release: Color is a value type held directly in Value.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
