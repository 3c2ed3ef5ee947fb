/*
 * Tracks fork contacts with the ground and with pallets and turns them into lifter notifications.
 * Ground contacts are passed straight through on enter and exit. Pallet contacts are counted, and
 * the first one subscribes to the loaded-mass value on the data bus. While any pallet contact
 * lasts, a mass above the threshold marks the pallet as loaded, once. When the last pallet contact
 * ends, the subscription is dropped and a loaded pallet is reported as unloaded, and a completed
 * spawn clears all of this state.
 */
using agxSDK;
using AGXUnity.Collide;
using ALE.Services.Vehicle;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics.Components;
using Zenject;

namespace VehicleDynamics.AGX
{
    public class ForkTouchListenerAGX : BaseAlgoryxImpactListener
    {
        [Inject] private IDataBusService db;

        private IVehicleService _vehicleService;
        private ILifterAGX _lifter;

        private bool _isPalletLoaded;

        /// <summary>
        /// Number of open pallet contacts; it is decremented only while positive, so it never goes
        /// below zero.
        /// </summary>
        private int _palletTouchCounter;
        /// <summary>
        /// The threshold is strict: a loaded mass of 20 does not count as loaded, while 20.5 does.
        /// </summary>
        private const int _loadedNotifyMin = 20;
        private float _massLoaded;
        private GameObject _touchedPalletGO;


        private bool IsTouchingPallet => _palletTouchCounter > 0;

        private bool IsMassLoaded => _massLoaded > _loadedNotifyMin;

        [Inject]
        private void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            _lifter = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ILifterAGX>();
            // The spawn reset handler is attached only once the vehicle is ready.
            _vehicleService.OnCompletedSpawn += OnCompletedSpawn;
        }

        private void OnCompletedSpawn()
        {
            db.UnsubscribeOnChangeValue(DataBusKey.MassLoaded, OnMassLoadedChange);
            _isPalletLoaded = false;
            _palletTouchCounter = 0;
            _touchedPalletGO = null;
        }

        private void OnPalletFirstTouch(GameObject touched)
        {
            db.SubscribeOnChangeValue(DataBusKey.MassLoaded, OnMassLoadedChange);
            _touchedPalletGO = touched;
        }

        private void OnPalletDetach()
        {
            db.UnsubscribeOnChangeValue(DataBusKey.MassLoaded, OnMassLoadedChange);
            if (_isPalletLoaded)
            {
                _lifter.NotifyIsPalletUnloaded(_touchedPalletGO);
                _isPalletLoaded = false;
                _touchedPalletGO = null;
            }
        }

        private void OnMassLoadedChange(DataBusObject dataBusObject)
        {
            if (IsTouchingPallet)
            {
                // Unboxing requires the bus value to be a boxed float; a boxed value of any other
                // numeric type throws.
                _massLoaded = (float) dataBusObject.Value;

                // Reports loaded only on the first crossing, so later mass updates while already
                // loaded send nothing.
                if (IsMassLoaded && ! _isPalletLoaded)
                {
                    _lifter.NotifyIsPalletLoaded(_touchedPalletGO);
                    _isPalletLoaded = true;
                }
            }
        }

        protected override ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject me,
            GameObject other, agxCollide.GeometryContact geometryContact, Tags[] tags)
        {
            if (_lifter == null)
            {
                return base.DoEnterPolicy(t, me, other, geometryContact, tags);
            }

            if (MultiTagUtils.HasTag(other, Tags.Ground))
            {
                _lifter.NotifyTouchingGround(me);
            }
            else if (MultiTagUtils.HasTag(other, Tags.Pallet))
            {
                // Example: two pallet contacts raise the counter to 2 and subscribe once; a mass
                // of 25 then reports loaded; one exit leaves 1 and nothing happens; the second
                // exit reaches 0 and reports unloaded.
                if (!IsTouchingPallet)
                {
                    OnPalletFirstTouch(other);
                }

                _palletTouchCounter++;
            }

            return base.DoEnterPolicy(t, me, other, geometryContact, tags);
        }

        protected override bool DoExitPolicy(double t, GameObject me, GameObject other, agxCollide.GeometryPair geometryPair)
        {
            if (_lifter == null)
            {
                return base.DoExitPolicy(t, me, other, geometryPair);
            }

            if (MultiTagUtils.HasTag(other, Tags.Ground))
            {
                _lifter.NotifyIsNotTouchingGround();
            }
            else if (MultiTagUtils.HasTag(other, Tags.Pallet) && IsTouchingPallet)
            {
                _palletTouchCounter--;
                if (!IsTouchingPallet)
                {
                    OnPalletDetach();
                }
            }

            return base.DoExitPolicy(t, me, other, geometryPair);
        }

        protected override void OnDestroy()
        {
            db.UnsubscribeOnChangeValue(DataBusKey.MassLoaded, OnMassLoadedChange);
            base.OnDestroy();
        }

    }
}
