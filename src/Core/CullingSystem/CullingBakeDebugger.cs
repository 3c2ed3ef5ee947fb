/*
 * Collects culling spheres passed to AddSphere into a private list, alongside a debug toggle and a
 * minimum and maximum radius set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem
{
    public class CullingBakeDebugger : MonoBehaviour
    {
        public bool debug;
        public float minRadius;
        public float maxRadius;
        
        private List<CullingSphere> cullingSpheres = new List<CullingSphere>();
        
        private bool prevDebug;

        public void AddSphere(CullingSphere sphere)
        {
            cullingSpheres.Add(sphere);
        }
    }
}
