/*
 * Shows or hides a passenger object during replay by setting its active state to the recorded flag
 * for the current frame; no header data is read.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerActivePlayer : ReplayBasePlayer<ReplayBoolData>
    {

        private ReplayBoolData status;
        
        #region Public_Methods

        public override void InitPlayer()
        {

        }

        public override void LoadDefaultData(BinaryReader reader)
        {

        }

        public override void Play(int index)
        {
            status = RecordData.Get(index);
            gameObject.SetActive(status.Status);
        }

        #endregion

    }
}
