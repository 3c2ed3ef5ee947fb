/*
 * Turns the ESP aid off while broken and restores it on repair. Break refuses vehicles whose ESP
 * is already disabled by sending a breakdown error, so the base state is not changed.
 */
using TellaDor.Services;
using TellaDor.Vehicles;
using Zenject;
using TellaDor.Services.Network.Messages;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class ESPFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        private IAids aids;
        private bool activeStateBackup;
        
        [Inject]
        private INetworkMessageService netService;

        public override Id Id => Id.EspBroken;
        public override string Locution => "Locution_1980";

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            aids = vehicle.GetInteriorComponent<IAids>();
        }

        public override void Break()
        {
            if (!aids.IsEspEnabled)
            {
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
                return;
            }
            // The active flag is saved before switching off so Repair can bring back the exact
            // prior state; for example, ESP that was enabled but inactive comes back inactive.
            activeStateBackup = aids.IsEspActive;
            aids.SetEspEnabled(false);
            aids.SetEspActive(false);
            base.Break();
        }

        public override void Repair()
        {
            if (IsBrokenDown)
            {
                aids.SetEspEnabled(true);
                aids.SetEspActive(activeStateBackup);
                base.Repair();
            }
        }
    }
}
