/*
 * Samples the zone's float vertex grid into integer millimetres, so comparing two grids is an
 * exact integer check. The stream header holds the zone Id and the grid's two dimensions.
 * HasToRecord builds a fresh grid and keeps it in _nextStatus; DoRecord then writes that same grid
 * and makes it the new reference. On the forced first record HasToRecord is skipped, so the grid
 * captured in Init is the one written.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the heights of a deformable mesh zone (its vertex grid, in millimetres) whenever the ground was deformed.
    /// </summary>
    public class ReplayDeformableMeshRecorder : ReplayBaseRecorder
    {
        private const float MillimetresPerUnit = 1000f;

        private DeformableMeshZone _zone;
        private ReplayMultipleArrayIntData _currentStatus;
        private ReplayMultipleArrayIntData _nextStatus;

        public override RecorderID ID => RecorderID.DEFORMABLEMESH;

        protected override void Init()
        {
            _zone = GetComponent<DeformableMeshZone>();
            _currentStatus = GetHeights();
            _nextStatus = _currentStatus;
        }

        protected override void WriteDefaultData()
        {
            Writer.Write(_zone.Id);
            // Both dimensions are written as shorts, so each must stay within short range for the
            // player to read it back.
            Writer.Write((short)_zone.VertexArray.GetLength(0));
            Writer.Write((short)_zone.VertexArray.GetLength(1));
        }

        protected override void DoRecord()
        {
            _currentStatus = _nextStatus;
            _currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            _nextStatus = GetHeights();
            return !_currentStatus.Equals(_nextStatus);
        }

        public override bool ShouldAddRecorder()
        {
            DeformableMeshZone zone = GetComponent<DeformableMeshZone>();
            return ObjectUtil.IsNotNull(zone) && ObjectUtil.IsNotNull(zone.VertexArray);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
            MemoryReservationInKiloBytes = 10000;
        }

        private ReplayMultipleArrayIntData GetHeights()
        {
            float[,] vertices = _zone.VertexArray;
            int[][] heights = new int[vertices.GetLength(0)][];

            for (int x = 0; x < heights.Length; x++)
            {
                heights[x] = new int[vertices.GetLength(1)];
                for (int y = 0; y < heights[x].Length; y++)
                {
                    // Rounds to the nearest millimetre: 0.0374 units becomes 37. Height changes
                    // that round to the same millimetre therefore do not trigger a record.
                    heights[x][y] = Mathf.RoundToInt(vertices[x, y] * MillimetresPerUnit);
                }
            }

            return new ReplayMultipleArrayIntData(heights);
        }
    }
}
