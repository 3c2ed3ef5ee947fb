/*
 * Picks rabbit or turtle mode from a button and passes it every frame to the vehicle's
 * IRabbitTurtleControl component. Init checks once whether that component also implements the
 * prioritized interface, and Update then sends the mode through that interface instead of the
 * plain one.
 */
using UnityEngine;
using TellaDor.Services;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class RabbitTurtleInput : VehicleComponentInput<IRabbitTurtleControl>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int RabbitModeInput = 301;
        [ActionIdProperty(typeof(RewiredActions))]
        public int TurtleModeInput = 302;

        private RabbitTurtleControl rabbitTurtleControl;
        private RabbitTurtleControl.Mode prevMode;
        private bool prevValue;

        bool _isPrioritized;
        IRabbitTurtleControlPrioritized _prioritizedComponent;

        public override void Update()
        {
            var mode = ChangePosition();

            if (_isPrioritized)
            {
                // The prioritized call passes false as its second argument, and the plain SetMode
                // is skipped in that case.
                _prioritizedComponent.SetMode(mode, false);
                return;
            }

            component.SetMode(mode);
        }

        private RabbitTurtleControl.Mode ChangePosition()
        {
            // Turtle while its button is held, otherwise Rabbit.
            if (inputService.GetButton(TurtleModeInput))
            {
                return RabbitTurtleControl.Mode.Turtle;
            }

            return RabbitTurtleControl.Mode.Rabbit;

        }

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // The cast yields null when the component lacks the interface, and also when no
            // component was found.
            _prioritizedComponent = component as IRabbitTurtleControlPrioritized;
            _isPrioritized = _prioritizedComponent != null;
        }
    }
}
