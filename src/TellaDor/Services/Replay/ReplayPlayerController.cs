/*
 * Turns one cloned GameObject into a playback object: the constructor strips its physics and
 * AttachToVehicleGraphicSync components, then reads the object's recorder sections from the replay
 * stream and attaches one player per section. Afterwards each call (FinishInitialization, Play,
 * Pause, Unpause) is passed on to all of those players in load order.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayPlayerController
    {
        public GameObject ReplayGo { get; private set; }

        private List<IReplayPlayer> players = new List<IReplayPlayer>();

        public ReplayPlayerController(GameObject replayGo, DiContainer container, BinaryReader file, int lastIndex)
        {
            ReplayGo = replayGo;

            // Rigidbodies and colliders, including colliders on inactive children, are removed
            // before any player is attached, so the clone is not moved by simulation while
            // recorded data is applied.
            RemovePhysics();
            RemoveNet();

            LoadGameObject(file, container, lastIndex);
        }

        private void RemovePhysics()
        {
            List<Component> list = new List<Component>();
            list.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<Rigidbody>().ToList()));
            list.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponentsInChildren<Rigidbody>().ToList()));
            list.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<Collider>().ToList()));
            list.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponentsInChildren<Collider>(true).ToList()));

            ReplayUtils.DestroyComponents(list);
        }

        private void RemoveNet()
        {
            List<Component> list = new List<Component>();
            list.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<AttachToVehicleGraphicSync>().ToList()));

            ReplayUtils.DestroyComponents(list);
        }

        private void LoadGameObject(BinaryReader file, DiContainer container, int lastIndex)
        {
            RecorderID id;
            // The stream holds a sequence of Int16 recorder IDs, each followed by that recorder's
            // data, and ends with END_GAMEOBJECT; each LoadData must consume exactly its own
            // section, or the next Int16 read is misaligned.
            while ((id = (RecorderID)file.ReadInt16()) != RecorderID.END_GAMEOBJECT)
            {
                IReplayPlayer player = ReplayResolver.PlayerResolve(ReplayGo, id, container);
                player.InitPlayer();
                player.LoadData(file, lastIndex);
                players.Add(player);
            }
        }

        public void FinishInitialization()
        {
            foreach (IReplayPlayer player in players)
                player.FinishInitialization();
        }

        public void Play(int index)
        {
            foreach (IReplayPlayer player in players)
                player.Play(index);
        }

        public void Pause()
        {
            foreach (IReplayPlayer player in players)
                player.Pause();
        }

        public void Unpause()
        {
            foreach (IReplayPlayer player in players)
                player.Unpause();
        }

        /// <summary>
        /// After Destroy the player list is null, so this must be the last call made on the
        /// controller.
        /// </summary>
        public void Destroy()
        {
            players.Clear();
            players = null;
        }
    }
}
