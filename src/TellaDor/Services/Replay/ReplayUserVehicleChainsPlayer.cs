/*
 * Replays whether a vehicle's snow chains are shown, and mounts the chain visuals on the replay
 * vehicle's wheels. Injection stores the replay service and subscribes this player to the
 * orchestrator's in-scene initialization. That callback parents two left and two right chain
 * visuals onto the wheels of the first two axles of the first graphic vehicle. Play then toggles
 * all four renderers together from the recorded flag.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using VehicleDynamics.ComponentBasedModel;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleChainsPlayer : ReplayBasePlayer<ReplayBoolData>, IInitializeInScene
    {
        ISceneReplayService replayService;
        Chains chains;

        ReplayBoolData data;

        /// <summary>
        /// Zenject calls this method with both dependencies, and the subscription makes
        /// InitializeInScene run later.
        /// </summary>
        [Zenject.Inject]
        void Inject(ISceneReplayService replayService, IOrchestrator orchestrator)
        {
            this.replayService = replayService;
            SubscribeToFlow(orchestrator);
        }

        public override void InitPlayer()
        {
            chains = GetComponent<Chains>();
            data = new ReplayBoolData();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            
        }

        public override void Play(int index)
        {
            data = RecordData.Get(index);

            // Uses one flag for all four visuals, so they are always shown or hidden together.
            chains.GetVisualLeft[0].enabled = data.Status;
            chains.GetVisualLeft[1].enabled = data.Status;
            chains.GetVisualRight[0].enabled = data.Status;
            chains.GetVisualRight[1].enabled = data.Status;
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            // Needs at least one graphic vehicle with a WheelsDescriptor that has two axles.
            // Visual 0 goes to axle 0 and visual 1 to axle 1 on each side.
            var desc = replayService.GraphicVehicles[0].GetComponent<WheelsDescriptor>();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(desc.axles[0].leftWheel.wheel, chains.GetVisualLeft[0].transform);
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(desc.axles[0].rightWheel.wheel, chains.GetVisualRight[0].transform);
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(desc.axles[1].leftWheel.wheel, chains.GetVisualLeft[1].transform);
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(desc.axles[1].rightWheel.wheel, chains.GetVisualRight[1].transform);
        }
    }
}
