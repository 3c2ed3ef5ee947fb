// Stand-in for VLB.VolumetricLightBeam (Volumetric Light Beam): the beam component, found by
// GetComponentsInChildren; no beam is rendered here.
using UnityEngine;

namespace VLB
{
    /// <summary>
    /// Empty, unlike the real beam component and its settings.
    /// </summary>
    public class VolumetricLightBeam : MonoBehaviour
    {
    }
}
