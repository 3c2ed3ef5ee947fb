/*
 * Keeps a passenger piece attached to its passenger during replay. FinishInitialization reads the
 * replay ID stored at index 0 and parents this object to the replay object with that ID. Play does
 * nothing, so the piece simply follows its parent.
 */
using System.IO;
using TellaDor.Services.Passengers;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerPiecesPlayer : ReplayBasePlayer<ReplayIntData>
    {

        [Inject]
        private ISceneReplayService replayService;

        #region Public_Methods

        public override void InitPlayer()
        {
            
        }

        public override void LoadDefaultData(BinaryReader reader)
        {

        }

        private void AttachToPassenger(ReplayIntData data)
        {
            // When no replay object has the recorded ID, the ID is logged and the piece stays
            // where it is.
            if (ObjectUtil.IsNull(replayService.GetReplayObjectById(data.Value)))
            {
                Debug.Log("No se ha encontrado un pasajero con Replay ID: " + data.Value);
                return;
            }
            transform.parent =  replayService.GetReplayObjectById(data.Value).transform;
        }
        
        
        public override void FinishInitialization()
        {
            // Only the record at index 0 is used, matching the recorder's single first-frame
            // write.
            ReplayIntData data = RecordData.Get(0);
            AttachToPassenger(data);
        }
        
        protected override void DoDestroy()
        {

        }

        public override void Play(int index)
        {
            
        }

        #endregion

    }
}
