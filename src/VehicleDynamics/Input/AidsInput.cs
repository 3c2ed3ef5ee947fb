/*
 * Binds four input actions to the vehicle's driver aids: ABS, ESP, ASR and differential lock. Init
 * resolves the aids component from the vehicle and subscribes one handler per action to both press
 * and release. Each handler therefore re-reads the held state of its button and writes it to the
 * aids on every edge. Once the vehicle service reports the vehicle ready, the aids can be synced
 * to the buttons already held. Dispose removes the same button subscriptions.
 */
namespace VehicleDynamics.Input
{
    using System;
    using Rewired;
    using TellaDor.Services;
    using UnityEngine;
    using VehiclePhysics;
    using Zenject;

    [Serializable]
    public class AidsInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int abs = 64;
        [ActionIdProperty(typeof(RewiredActions))]
        public int differentialLock = 67;
        [ActionIdProperty(typeof(RewiredActions))]
        public int esp = 66;
        [ActionIdProperty(typeof(RewiredActions))]
        public int asr = 65;
        public bool overrideWithFirstInput = true;

        private IAids aids;

        /// <summary>
        /// Field-injected; it must be set before Init, which registers the ready callback on it.
        /// </summary>
        [Inject]
        private IVehicleService vehicleService;
        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            aids = v.GetInteriorComponent<IAids>();

            inputService.SubscribeButtonPressed(AbsPressed, abs);
            inputService.SubscribeButtonReleased(AbsPressed, abs);
            inputService.SubscribeButtonPressed(DifferentialLockPressed, differentialLock);
            inputService.SubscribeButtonReleased(DifferentialLockPressed, differentialLock);
            inputService.SubscribeButtonPressed(EspPressed, esp);
            inputService.SubscribeButtonReleased(EspPressed, esp);
            inputService.SubscribeButtonPressed(AsrPressed, asr);
            inputService.SubscribeButtonReleased(AsrPressed, asr);
            vehicleService.SubscribeVehicleReady(OverrideWithFirstInput);
        }

        /// <summary>
        /// Syncs ABS, ASR and differential lock to the buttons held when the vehicle becomes ready.
        /// ESP keeps its state until its button changes.
        /// </summary>
        private void OverrideWithFirstInput()
        {
            if (CheckIfOverrideWithFirstInput())
            {
                aids.SetAbsActive(!inputService.GetButton(abs));
                aids.SetAsrActive(!inputService.GetButton(asr));
                aids.SetDifferentialLockActive(inputService.GetButton(differentialLock));
            }
        }

        private bool CheckIfOverrideWithFirstInput()
        {
            return overrideWithFirstInput;
        }

        private void AbsPressed(InputEventData obj)
        {
            // Inverted: holding the ABS button turns ABS off and releasing it turns ABS on. ASR
            // works the same way, while ESP and differential lock are on only while held.
            bool isPressed = !inputService.GetButton(abs);
            aids.SetAbsActive(isPressed);
        }

        private void DifferentialLockPressed(InputEventData obj)
        {
            bool isPressed = inputService.GetButton(differentialLock);
            aids.SetDifferentialLockActive(isPressed);
        }

        private void EspPressed(InputEventData obj)
        {
            bool isPressed = inputService.GetButton(esp);
            aids.SetEspActive(isPressed);
        }

        private void AsrPressed(InputEventData obj)
        {
            bool isPressed = !inputService.GetButton(asr);
            aids.SetAsrActive(isPressed);
        }

        public override void Dispose()
        {
            // Returns early when Dispose runs before Init, since no subscriptions were made then.
            if (inputService == null)
            {
                return;
            }
            inputService.UnsubscribeButtonPressed(AbsPressed, abs);
            inputService.UnsubscribeButtonReleased(AbsPressed, abs);
            inputService.UnsubscribeButtonPressed(DifferentialLockPressed, differentialLock);
            inputService.UnsubscribeButtonReleased(DifferentialLockPressed, differentialLock);
            inputService.UnsubscribeButtonPressed(EspPressed, esp);
            inputService.UnsubscribeButtonReleased(EspPressed, esp);
            inputService.UnsubscribeButtonPressed(AsrPressed, asr);
            inputService.UnsubscribeButtonReleased(AsrPressed, asr);
        }
    }
}
