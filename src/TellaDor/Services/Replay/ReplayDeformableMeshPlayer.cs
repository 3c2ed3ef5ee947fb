/*
 * The header gives the zone Id, the row count and the row length, and each later frame is read as
 * one ReplayMultipleArrayIntData sized from that header. InitPlayer must run before LoadData,
 * because reading the header writes into the zone.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Plays back the heights of a deformable mesh zone as ReplayDeformableMeshRecorder recorded them (its vertex grid,
    /// in millimetres) and has the zone update its tiles.
    /// </summary>
    public class ReplayDeformableMeshPlayer : ReplayBasePlayer<ReplayMultipleArrayIntData>
    {
        private const float MillimetresPerUnit = 1000f;

        private DeformableMeshZone _zone;
        private int[] _lengths;

        public override void InitPlayer()
        {
            _zone = GetComponent<DeformableMeshZone>();
        }

        public override void Play(int index)
        {
            int[][] heights = RecordData.Get(index).Status;

            for (int x = 0; x < heights.Length; x++)
            {
                for (int y = 0; y < heights[x].Length; y++)
                {
                    // Turns millimetres back into units: a stored 37 becomes 0.037.
                    _zone.VertexArray[x, y] = heights[x][y] / MillimetresPerUnit;
                }
            }

            foreach (MeshController tile in _zone.ArrayMesh)
            {
                // Every tile is flagged before UpdateTerrain, since the heights in any tile may
                // have changed.
                tile.Set_Dirty(true);
            }
            _zone.UpdateTerrain();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _zone.Id = reader.ReadInt32();
            // Every row gets the same length, which matches the rectangular grid whose two
            // dimensions the recorder wrote as shorts.
            _lengths = new int[reader.ReadInt16()];
            short side = reader.ReadInt16();
            for (int x = 0; x < _lengths.Length; x++)
            {
                _lengths[x] = side;
            }
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int position = reader.ReadInt32(); position != -1; position = reader.ReadInt32())
            {
                // Each frame's data is sized from _lengths, so LoadDefaultData must have read the
                // header first.
                ReplayMultipleArrayIntData data = new ReplayMultipleArrayIntData(_lengths);
                data.Read(reader);
                RecordData.Add(position, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            _zone = null;
        }
    }
}
