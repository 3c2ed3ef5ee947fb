/*
 * Records one GameObject into an in-memory buffer: the constructor writes the object's GUID and
 * instance ID, attaches recorder components and groups the enabled ones by Rate. Record is called
 * with a running frame index; ToFile then appends every remaining recorder's bytes, each followed
 * by an int -1, closes with an END_GAMEOBJECT short and copies the whole buffer into the replay
 * file.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System.IO;
using TellaDor.Services.Registry;

namespace TellaDor.Services.Replay
{
    public class ReplayRecordController
    {
        private GameObject replayGo;
        private MemoryStream memoryStream;
        private BinaryWriter writer;

        /// <summary>
        /// Parallel lists: recorders[i] holds the recorders whose Rate equals recorderKeys[i], with
        /// one group per distinct rate.
        /// </summary>
        private readonly List<int> recorderKeys = new List<int>();
        private readonly List<List<IReplayRecorder>> recorders = new List<List<IReplayRecorder>>();

        public ReplayRecordController(GameObject replayGo, DiContainer container, bool PI = false)
        {
            this.replayGo = replayGo;
            InitWriter();
            WriteGoBaseInfo();


            // PI selects the shorter list of six recorder types instead of the full list.
            if (PI)
            {
                ReplayResolver.RecordResolvePI(replayGo, container);
            }
            else
            {
                ReplayResolver.RecordResolve(replayGo, container);
            }


            LoadRecorders(replayGo);
        }

        /// <summary>
        /// Each group runs only on the indices that MathUtils.IsMultipleOf accepts for its rate, so
        /// recorders with different rates are called on different frames.
        /// </summary>
        public void Record(int index)
        {
            int val = 0;
            for (int i = 0; i < recorderKeys.Count; i++)
            {
                val = recorderKeys[i];
                if (MathUtils.IsMultipleOf(index, val))
                {
                    for (int j = 0; j < recorders[i].Count; j++)
                    {
                        recorders[i][j].Record(index);
                    }
                }
            }
        }

        public void ToFile(BinaryWriter file, bool close = true)
        {
            FinishStream();
            // Write(byte[]) copies raw bytes with no length prefix, so the object's layout
            // continues without a break in the file.
            file.Write(memoryStream.ToArray());
            if (close) Close();
        }

        private void LoadRecorders(GameObject replayGo)
        {
            ReplayBaseRecorder[] gos = replayGo.GetComponents<ReplayBaseRecorder>();
            for (int i = 0; i < gos.Length; i++)
            {
                if (gos[i].enabled)
                {
                    if (!recorderKeys.Contains(gos[i].Rate))
                    {
                        recorderKeys.Add(gos[i].Rate);
                        recorders.Add(new List<IReplayRecorder>());
                    }
                    // A recorder that is disposed before ToFile is flushed at that moment through
                    // OnDisposeRecorder.
                    gos[i].OnDispose += OnDisposeRecorder;
                    recorders[recorderKeys.IndexOf(gos[i].Rate)].Add(gos[i]);
                }
            }
        }

        private void InitWriter()
        {
            memoryStream = new MemoryStream();
            writer = new BinaryWriter(memoryStream);
        }

        private void WriteGoBaseInfo()
        {
            RegistrableIdentity registrableIdentity = replayGo.GetComponent<RegistrableIdentity>();

            writer.Write(registrableIdentity.GUID);
            writer.Write(registrableIdentity.InstanceID);
        }

        private void OnDisposeRecorder(IReplayRecorder recorder)
        {
            FinishRecorder(recorder.RecordStream);
            // Removing the recorder from its group keeps FinishStream from writing its stream a
            // second time; the lookup relies on Rate being unchanged since LoadRecorders.
            recorders[recorderKeys.IndexOf(recorder.Rate)].Remove(recorder);
        }

        private void FinishRecorder(MemoryStream stream)
        {
            writer.Write(stream.ToArray());
            writer.Write(-1);
        }

        private void FinishStream()
        {
            foreach (List<IReplayRecorder> recorder in recorders)
            {
                foreach (IReplayRecorder rec in recorder)
                {
                    rec.OnDispose -= OnDisposeRecorder;
                    FinishRecorder(rec.RecordStream);
                }
            }
            // This short is the marker that ReplayPlayerController's loader stops on.
            writer.Write((short)RecorderID.END_GAMEOBJECT);
        }

        private void Close()
        {
            replayGo = null;
            writer.Flush();
            writer.Close();
            memoryStream.Flush();
            memoryStream.Close();
            writer = null;
            memoryStream = null;
        }
    }
}
