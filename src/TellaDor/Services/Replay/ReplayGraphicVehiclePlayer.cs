using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Adds its object to the graphic vehicles of the replay (the players of the vehicle's lights, chains, snowplow ... attach to it).
    /// </summary>
    public class ReplayGraphicVehiclePlayer : ReplayBasePlayer<ReplayEmptyData>
    {
        [Inject]
        private ISceneReplayService replayService;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void FinishInitialization()
        {
            List<GameObject> graphicVehicles = replayService.GraphicVehicles ?? new List<GameObject>();
            graphicVehicles.Add(gameObject);
            replayService.GraphicVehicles = graphicVehicles;
        }

        public override void Play(int index)
        {
        }
    }
}
