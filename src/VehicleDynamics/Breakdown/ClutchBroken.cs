/*
 * Models a clutch failure by blocking the gearbox until repair, and also the gear preselector when
 * the vehicle has one. Setup disables the breakdown for vehicles without a gearbox. Break refuses
 * automatic gearboxes by sending a breakdown error instead of breaking.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class ClutchBroken : global::VehicleDynamics.Breakdown.Breakdown
    {
        [Inject]
        private INetworkMessageService netService;

        private MotorVehicle motorVehicle;
        private IGearbox gearbox;
        private IGearPreselector gearPreselector;


        public override Id Id => Id.ClutchBroken;
        public override string Locution => "Locution_0049";

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            gearPreselector = vehicle.GetInteriorComponent<IGearPreselector>();

            if (gearbox == null)
                enabled = false;
        }

        public override void Break()
        {
            // On an automatic gearbox the breakdown is rejected: the error goes out over the
            // network and base.Break is skipped, so the state stays unbroken.
            if (gearbox.IsAutomatic())
            {
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
                return;
            }
			Block(true);
            base.Break();
        }

        public override void Repair()
        {
            // Unblocks only when a break actually took effect, so a repair without a prior break
            // leaves the gearbox alone.
            if (!isBrokenDown) return;
			Block(false);
            base.Repair();
        }

        private void Block(bool isBlocked)
        {
            gearbox.SetBlocked(isBlocked);
            if (gearPreselector != null)
                gearPreselector.SetBlocked(isBlocked);
        }
    }
}
