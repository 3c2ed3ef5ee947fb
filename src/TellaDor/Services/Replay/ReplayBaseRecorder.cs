using System;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of the recorders: each records one aspect of its GameObject into its own stream.
    /// Stream layout: short ID, the default data, then [int frame, data] for every recorded frame; the record controller
    /// closes it with int -1 when it writes the stream to the replay file.
    /// </summary>
    public abstract class ReplayBaseRecorder : MonoBehaviour, IReplayRecorder
    {
        public event Action<IReplayRecorder> OnDispose;

        public abstract RecorderID ID { get; }

        /// <summary>
        /// Frames between two records (the record controller calls Record when the frame index is a multiple of it).
        /// </summary>
        public int Rate { get; protected set; }

        public MemoryStream RecordStream { get; private set; }

        protected BinaryWriter Writer { get; private set; }

        protected int MemoryReservationInKiloBytes { get; set; }

        protected RecordStatus Status { get; set; }

        /// <summary>
        /// True until the first frame has been recorded (the first Record call always records one, so that the player has data from frame 0).
        /// </summary>
        protected bool FirstFrame { get; private set; }

        /// <summary>
        /// Frame of the last record.
        /// </summary>
        protected int lastIndex;

        /// <summary>
        /// Where the scenery keeps the assets out of use (BasicScenerySetting); a recorder that writes its object there sets it.
        /// </summary>
        protected Vector3 unusedAssetsPosition;

        /// <summary>
        /// Adds a recorder of type T to the GameObject when the recorder applies to it, and starts its stream.
        /// </summary>
        public static void AddRecorder<T>(GameObject go, DiContainer container) where T : ReplayBaseRecorder
        {
            T recorder = container.InstantiateComponent(typeof(T), go) as T;

            if (!recorder.ShouldAddRecorder())
            {
                DestroyImmediate(recorder);
                return;
            }

            recorder.DefaultConfiguration();
            recorder.StartRecord();
        }

        public abstract bool ShouldAddRecorder();

        public virtual void DefaultConfiguration()
        {
            Rate = 1;
            MemoryReservationInKiloBytes = 100;
        }

        public void Record(int index)
        {
            if (Status != RecordStatus.Ready)
                return;

            if (FirstFrame || HasToRecord())
            {
                Writer.Write(index);
                DoRecord();
                lastIndex = index;
                FirstFrame = false;
            }
        }

        protected abstract void Init();

        protected abstract void WriteDefaultData();

        protected abstract bool HasToRecord();

        protected abstract void DoRecord();

        /// <summary>
        /// Called when the recorder goes away while recording; a recorder may write a last frame here.
        /// </summary>
        protected virtual void Dispose()
        {
        }

        private void StartRecord()
        {
            RecordStream = new MemoryStream(MemoryReservationInKiloBytes * 1024);
            Writer = new BinaryWriter(RecordStream);
            Status = RecordStatus.Ready;
            FirstFrame = true;
            lastIndex = 0;

            Writer.Write((short)ID);
            Init();
            WriteDefaultData();
        }

        private void OnDestroy()
        {
            if (RecordStream == null)
                return;

            Dispose();

            if (OnDispose != null)
                OnDispose(this);
        }
    }
}
