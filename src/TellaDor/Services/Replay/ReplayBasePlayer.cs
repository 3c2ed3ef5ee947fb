using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of the players: reads the data that a recorder wrote ([int frame, data] until -1, after the default data)
    /// into a timeline with one (interpolated) value per frame, and plays it back by frame index.
    /// </summary>
    public abstract class ReplayBasePlayer<T> : MonoBehaviour, IReplayPlayer where T : ReplayBaseData, new()
    {
        protected ReplayDataCollection<T> RecordData { get; private set; } = new ReplayDataCollection<T>();

        public abstract void InitPlayer();

        public abstract void LoadDefaultData(BinaryReader reader);

        public virtual void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                T data = new T();
                data.Read(reader);
                RecordData.Add(frame, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public virtual void FinishInitialization()
        {
        }

        public abstract void Play(int index);

        public virtual void Pause()
        {
        }

        public virtual void Unpause()
        {
        }

        protected virtual void DoDestroy()
        {
        }

        private void OnDestroy()
        {
            DoDestroy();

            if (RecordData != null)
            {
                RecordData.Destroy();
                RecordData = null;
            }
        }
    }
}
