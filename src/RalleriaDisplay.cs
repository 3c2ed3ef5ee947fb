/*
 * Creates a RalleriaDiagnosticsChart and, in Start, gives it to the sibling VPPerformanceDisplay
 * as its custom chart. Awake only gathers the references.
 */
using UnityEngine;
using VehiclePhysics;

[RequireComponent(typeof(VPPerformanceDisplay))]
public class RalleriaDisplay : MonoBehaviour
{

    VPPerformanceDisplay display;
    RalleriaDiagnosticsChart ralleriaDiagnostics;

    void Awake()
    {
        ralleriaDiagnostics = new RalleriaDiagnosticsChart();
        display = GetComponent<VPPerformanceDisplay>();
    }

    void Start()
    {
        display.customChart = ralleriaDiagnostics;
    }
}
