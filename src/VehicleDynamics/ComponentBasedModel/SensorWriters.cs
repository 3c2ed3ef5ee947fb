/*
 * Bridges vehicle sensor components to the data bus. Each writer receives its bus and component
 * through the ComponentWriter base, and Write publishes the current values. AccelerometerWriter
 * reports accelerations as multiples of gravity and latches high-acceleration events until the
 * next Write. LiftAGXSensorWriter publishes the lift controller's running totals.
 */
using System;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.Bus;

namespace VehicleDynamics.ComponentBasedModel
{
    public class AccelerometerWriter :  ComponentWriter<IAccelerometer, AccelerometerWriter>, IBusWriter
    {
        private float _gravityMagnitude;
        private double _lastCollisionAccelerationAverage;
        private bool _hasWrite;
        private float _valueToWrite;

        public AccelerometerWriter()
        {
            // Gravity is read once at construction, so later changes to Physics.gravity are not
            // reflected.
            _gravityMagnitude = Physics.gravity.magnitude;
        }
        
        protected override void Inject(IDataBusService bus, IAccelerometer component)
        {
            base.Inject(bus, component);
            // Subscribes after the base injection, so component is set. Dispose removes this
            // handler.
            component.OnHighAcceleration += HandleOnHightAcceleration;
        }

        private void HandleOnHightAcceleration(float acc)
        {
            _hasWrite = true;
            // Example: 19.62 with gravity 9.81 stores 2.0. Several events before one Write keep
            // only the last.
            _valueToWrite = acc / _gravityMagnitude;
        }

        public void Write()
        {
            // Rounded to two decimals; the collision event value below is written unrounded.
            bus.Write(DataBusKey.UserAcceleration, (float)Math.Round(component.Acceleration.magnitude / _gravityMagnitude, 2));
            // Writes 0 when no high-acceleration event arrived since the previous Write.
            bus.Write(DataBusKey.CollisionAcceleration, _hasWrite ? _valueToWrite : 0);
            bus.Write(DataBusKey.CollisionAccelerationAverage, (float)Math.Round(component.CollisionAccelerationAverage / _gravityMagnitude, 2));
            // Cleared after writing, so each event is published once.
            _hasWrite = false;
        }

        public void Dispose()
        {
            component.OnHighAcceleration -= HandleOnHightAcceleration;
        }
    }
    public class LiftAGXSensorWriter : ComponentWriter<ILiftAGXSensorController, LiftAGXSensorWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.LiftDisplacement, component.LifterTotalDisplacement());

            // WheelTotalEuler is a running total, not a per-call change, even though it is written
            // under WheelDeltaAngle.
            bus.Write(DataBusKey.WheelDeltaAngle, component.WheelTotalEuler());

            bus.Write(DataBusKey.MotionWheelCurrentAngle, component.MotionWheelCurrentAngle());

            // The wheel mode enum is published as its integer value.
            bus.Write(DataBusKey.FLWheelMode, component.FLWheelMode());
            
        }

        public void Dispose()
        {
        }
    }
}
