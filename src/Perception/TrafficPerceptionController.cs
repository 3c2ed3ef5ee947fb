/*
 * Wraps a single ceiling sensor and reports whether the object is under a roof. Init sets up the
 * sensor and registers it in the sensor list. Unity's enable, disable and per-frame callbacks then
 * forward to every listed sensor.
 */
using System;
using System.Collections.Generic;
using Perception.Sensor;
using RoadManager;
using UnityEngine;

namespace Perception
{
    public class TrafficPerceptionController : MonoBehaviour, ITrafficPerceptionController
    {
        [SerializeField] private CeilingSensor ceilingSensor;

        private List<SensorBase> sensors = new List<SensorBase>();

        public void Init()
        {
            // Passes this game object and the vector (0, 3, 0) to the sensor's setup.
            ceilingSensor.Init(gameObject, new Vector3(0, 3, 0));
            sensors.Add(ceilingSensor);
        }

        /// <summary>
        /// Sensors enter the list only through Init, so an enable that happens before Init reaches
        /// none of them.
        /// </summary>
        public void OnEnable()
        {
            foreach (SensorBase sensor in sensors)
            {
                sensor.OnEnable();
            }
        }

        private void OnDisable()
        {
            foreach (SensorBase sensor in sensors)
            {
                sensor.OnDisable();
            }
        }

        private void Update()
        {
            foreach (SensorBase sensor in sensors)
            {
                sensor.Update();
            }
        }

        public event Action<bool> OnCeilingChanged
        {
            // Handlers attach directly to the sensor's delegate, so the sensor itself notifies the
            // subscribers.
            add => ceilingSensor.onCeilingChanged += value;
            remove => ceilingSensor.onCeilingChanged -= value;
        }

        public bool IsRoofed => ceilingSensor.IsIn;

        public bool IsCeilingSensorEnabled
        {
            get { return ceilingSensor.enabled; }
            set { ceilingSensor.enabled = value; }
        }
    }
}
