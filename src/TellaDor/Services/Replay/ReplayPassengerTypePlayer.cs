/*
 * Applies the recorded passenger type for each frame: true sets the descriptor to Handicapped and
 * false sets it to Normal. Handicapped passengers also get SetHandicapped on their
 * PassengerAnimationController. For Normal, only the type field changes.
 */
using System.IO;
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.AnimationNamespace;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.StaticParams;
using TellaDor.Utils;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerTypePlayer : ReplayBasePlayer<ReplayBoolData>
    {

        private PassengerDescriptor descriptor;
        private ReplayBoolData status;

        public override void InitPlayer()
        {
            descriptor = GetComponent<PassengerDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {

        }
        
        public override void Play(int index)
        {
            status = RecordData.Get(index);
            
            // The flag comes from ReplayPassengerTypeRecorder, where true means Handicapped.
            descriptor._passengerType = status.Status ? PassengerType.Handicapped : PassengerType.Normal;

            if (descriptor._passengerType == PassengerType.Handicapped)
            {
                var passengerDescriptor =
                    GetComponent<PassengerAnimationController>();
                passengerDescriptor.SetHandicapped();
            }
            
        }

    }
}
