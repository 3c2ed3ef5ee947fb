/*
 * Replays rearview mirror switches by turning a recorded RearviewState value into calls on
 * IRearviewService. The left and right sides are switched separately, and a value matching none of
 * the four states changes nothing. Nothing is read from the header.
 */
using System.IO;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayRearviewsPlayer : ReplayBasePlayer<ReplayEnumData>
    {

        [Inject]
        private IRearviewService rearviewService;
        
        public override void InitPlayer()
        {

        }

        public override void LoadDefaultData(BinaryReader reader)
        {

        }

        public override void Play(int index)
        {
            ReplayEnumData playerData = RecordData.Get(index);
            // Each state is tested on its own, so the value triggers whichever of the four matches
            // it.
            if (playerData.Value == (int)RearviewState.LeftActive)
            {
                rearviewService.SwitchLeftRearviews(true);
            }

            if (playerData.Value == (int)RearviewState.LeftInactive)
            {
                rearviewService.SwitchLeftRearviews(false);
            }

            if (playerData.Value == (int)RearviewState.RightActive)
            {
                rearviewService.SwitchRightRearviews(true);
            }
            
            if (playerData.Value == (int)RearviewState.RightInactive)
            {
                rearviewService.SwitchRightRearviews(false);
            }
        }

    }
}
