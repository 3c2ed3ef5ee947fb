/*
 * Casts a ray straight up, 10 units long, from origin plus offset against the chosen layers, and
 * counts a hit as a ceiling only if the hit object carries the tunnel tag. Each raw result feeds a
 * FilteredSignalEdge, and its high and low edges both raise onCeilingChanged with the current
 * IsIn. Update re-checks once per refresh interval rather than every call. Init must run first.
 */
using System;
using UnityEngine;

namespace Perception.Sensor
{
    [System.Serializable]
    public class CeilingSensor : SensorBase
    {
        private GameObject origin;
        private Vector3 offset;

        [SerializeField]
        public LayerMask layers = ~0; // Everything

        private FilteredSignalEdge flankedHasCeiling;
        public event Action<bool> onCeilingChanged;

        private bool hasCeiling = false;
        private float refresh = 1f;     // in seconds

        private const string CEILING_ZONE_TAG = "T_Tunel";

        private float elapsedTime = 0;


        public void Init(GameObject i_origin, Vector3 i_offset)
        {
            origin = i_origin;
            offset = i_offset;

            flankedHasCeiling = new FilteredSignalEdge(0.1f, 0.1f);
            // Both edges share one handler, so listeners get the current state instead of the edge
            // direction.
            flankedHasCeiling.OnHigh += CeilingChanged;
            flankedHasCeiling.OnLow += CeilingChanged;
        }

        public override void OnEnable()
        {
            // Checks and notifies at once so listeners learn the state without waiting for a
            // filtered edge.
            CheckCeiling();
            CeilingChanged();
        }

        public override void OnDisable()
        {
            // Resetting the timer makes the first Update after re-enabling check immediately.
            elapsedTime = 0;
        }

        private void CeilingChanged()
        {
            if (onCeilingChanged != null)
                onCeilingChanged(IsIn);
        }

        public bool IsIn
        {
            get { return hasCeiling; }
        }

        public bool IsOut
        {
            get { return (!hasCeiling); }
        }

        public override void Update()
        {
            // A check happens only when the timer has just been reset. At 0.02 s per frame and
            // refresh 1, the timer passes 1 after about 51 frames and resets, and the following
            // Update checks.
            if (elapsedTime == 0)
            {
                CheckCeiling();
            }

            elapsedTime += Time.deltaTime;

            if (elapsedTime > refresh)
            {
                elapsedTime = 0;
            }
        }


        private void CheckCeiling()
        {
            RaycastHit hit;
            hasCeiling = Physics.Raycast(origin.transform.position + offset, Vector3.up, out hit, 10f, (int)layers);
            if (hasCeiling)
            {
                // IsIn reports this unfiltered result, while the event timing follows the filter.
                hasCeiling = hit.collider.gameObject.CompareTag(CEILING_ZONE_TAG);
            }
            flankedHasCeiling.Update(hasCeiling);
        }

        public override void FinalizeInScene()
        {
            flankedHasCeiling.OnHigh -= CeilingChanged;
            flankedHasCeiling.OnLow -= CeilingChanged;
        }
    }
}
