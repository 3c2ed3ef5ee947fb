/*
 * Builds one WheelStateAGX per wheel rigid body, either from a flat body array or by flattening
 * the axle lists of a WheelsAGX component in order. Axle counting and wheel indexing assume two
 * wheels per axle, left then right. Sleep queries return fixed values.
 */
using System;
using System.Collections.Generic;
using AGXUnity;
using UnityEngine;
using VehicleDynamics.AGX;
using VehicleDynamics.ComponentBasedModel;


namespace VehicleDynamics.Components
{
    public class BasicWheelsAGX : IWheels
    {
        public RigidBody[] WheelRigidbodies;
        private WheelsAGX _wheelsAgx;
        private IWheelState[] _wheelStates;

        public WheelsAGX WheelsAgx => _wheelsAgx;

        public BasicWheelsAGX(RigidBody[] wheelRigidbodies)
        {
            // The array is kept as given, and its order defines wheel indices.
            WheelRigidbodies = wheelRigidbodies;
            _wheelStates = new IWheelState[WheelRigidbodies.Length];
            for (int i = 0; i < WheelRigidbodies.Length; i++)
            {
                _wheelStates[i] = new WheelStateAGX(WheelRigidbodies[i]);
            }
        }

        public BasicWheelsAGX(WheelsAGX wheelsAgx)
        {
            // A null argument throws before any state is built.
            if (wheelsAgx != null)
                _wheelsAgx = wheelsAgx;
            else
                throw new ArgumentNullException(nameof(wheelsAgx));


            // Axles are flattened in order, so with two wheels per axle the wheel for axle a, side
            // s lands at a * 2 + s.
            List<WheelsAGX.WheelAGXComponents> wheels = new List<WheelsAGX.WheelAGXComponents>();
            for (int i = 0; i < _wheelsAgx.Axles.Count; i++)
            {
                for (int j = 0; j < _wheelsAgx.Axles[i].Wheels.Count; j++)
                {
                    wheels.Add(_wheelsAgx.Axles[i].Wheels[j]);
                }
            }

            // With no wheels, _wheelStates stays null, and WheelStates then returns null instead
            // of an empty array.
            if (wheels.Count != 0)
            {
                _wheelStates = new IWheelState[wheels.Count];
                for (int i = 0; i < wheels.Count; i++)
                {
                    _wheelStates[i] = new WheelStateAGX(wheels[i].WheelRigidbody);
                }
            }

            wheels.Clear();
            wheels = null;
        }

        public float GetWheelSleepVelocity()
        {
            return 0;
        }

        public IWheelState[] WheelStates()
        {
            return _wheelStates;
        }

        public SleepCriteria GetSleepCriteria()
        {
            return SleepCriteria.Relaxed;
        }

        public int GetNumAxis()
        {
            // Without a WheelsAGX, the axle count is the body count halved with integer division:
            // 6 bodies give 3 axles, and 5 give 2.
            return _wheelsAgx != null ? _wheelsAgx.Axles.Count : WheelRigidbodies.Length / 2;
        }

        public int GetWheelIndex(int axle, WheelPosition position = WheelPosition.Default)
        {
            // Example: axle 1 Right gives 3, while axle 1 Left or Default gives 2.
            return axle * 2 + ((position == WheelPosition.Right) ? 1 : 0);
        }

        public VehiclePhysics.TireFriction GetAdherence(int index)
        {
            return null;
        }

        public void SetAdherence(int index, VehiclePhysics.TireFriction adherence)
        {
        }

        public void ApplyBrakeTorqueToAllWheels(float torque)
        {
        }
    }
}
