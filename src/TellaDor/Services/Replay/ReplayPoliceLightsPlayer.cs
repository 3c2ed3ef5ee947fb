/*
 * Replays a police light bar from two recorded flags per frame: whether the lights blink, and
 * whether the left light is on. Zenject injection stores the replay service and subscribes this
 * object to the orchestrator's scene initialization. InitializeInScene then parents it to the
 * first graphic vehicle and positions the handlebar lights. Play turns the lights off when
 * blinking is false and otherwise sets them from the left-light flag.
 */
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;


namespace TellaDor.Services.Replay
{
    public class ReplayPoliceLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>, IInitializeInScene
    {
        
        private ISceneReplayService replayService;
        private PoliceLightHandler lights;
        /// <summary>
        /// The value count from the header; Play reads only indices 0 and 1.
        /// </summary>
        private int length;

        [Inject]
        private void Inject(ISceneReplayService replayService,
            IOrchestrator orchestrator)
        {
            this.replayService = replayService;
            SubscribeToFlow(orchestrator);
        }
        
        public override void InitPlayer()
        {
            lights = GetComponent<PoliceLightHandler>();
        }
        
        public override void LoadDefaultData(System.IO.BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(System.IO.BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            int frame = -1;
            while ((frame = reader.ReadInt32()) != -1)
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }
        
        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            // Index 0 is the blinking flag and index 1 the left-light flag, as built by
            // ReplayPoliceLightsRecorder.CurrentStatus.
            if (!data.Status[0])
            {
                lights.TurnOff();
                return;   
            }
            lights.SetLights(data.Status[1]);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            // At least one graphic vehicle must exist when scene initialization runs.
            var go = replayService.GraphicVehicles[0];
            
            TransformUtils.AddChild(go.transform, transform);
            // The GetComponent calls are passed as method groups, not results, so
            // PositionHandlebarLights decides when to call them.
            VehicleLightsUtils.PositionHandlebarLights(go.GetComponent<HandlebarDescriptor>,
                GetComponent<HandlebarElementsDescriptor>);
        }

    }
}
