/*
 * Records on the first frame only the InstanceID of the RegistrableIdentity on a piece's parent,
 * which ReplayPassengerPiecesPlayer uses to reattach the piece. Only objects with a
 * PieceDescriptor get this recorder.
 */
using TellaDor.Services.Passengers;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerPiecesRecorder : ReplayBaseRecorder
    {

        public override RecorderID ID
        {
            get
            {
                return RecorderID.PASSENGER_PIECES;
            }
        }

        #region Public_Methods

        protected override void Init()
        {

        }

        protected override void WriteDefaultData()
        {

        }

        protected override void DoRecord()
        {
            // At record time the parent must exist and hold a RegistrableIdentity; otherwise this
            // line throws.
            ReplayIntData data =
                new ReplayIntData(transform.parent.GetComponent<RegistrableIdentity>().InstanceID);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            var descriptor = GetComponent<PieceDescriptor>();
            return ObjectUtil.IsNotNull(descriptor);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
        }

        #endregion

    }
}
