/*
 * Swaps the physics material of geometries that touch this listener's rigid body. On contact, a
 * geometry carrying a configured fromMaterial gets its toMaterial; on separation, a geometry
 * carrying a toMaterial gets its fromMaterial back. Initialize turns the inspector pairs into
 * native materials once. The enter and exit policies pick out the other body's geometry and start
 * SwapMaterial. SwapMaterial tracks geometries swapped on impact in a list of indices before
 * PerformSwap changes the material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using agx;
using agxCollide;
using agxSDK;
using AGXUnity;
using AGXUnity.Utils;
using Tellador.FrameworkIntegration.Utils;
using UnityEngine;

namespace VehicleDynamics.AGX
{
	public class MaterialSwapListenerAGX : BaseAlgoryxImpactListener {

        [Serializable]
        public struct MaterialPair
        {
            public ShapeMaterial fromMaterial;
            public ShapeMaterial toMaterial;
        }

        private struct NativeMaterialPair
        {
            public agx.Material fromMaterial;
            public agx.Material toMaterial;
        }

        public bool showDetailedDebugLog;
		public List<MaterialPair> materialPairs;

        /// <summary>
        /// Indices of geometries swapped on impact, one entry per swap; separation removes entries.
        /// </summary>
        private List<uint> _geometriesRegistered = new List<uint>();
        private List<NativeMaterialPair> _nativeMaterialPairs = new List<NativeMaterialPair>();

        /// <summary>
        /// Caches the native body id on first use; 0 marks it as not yet read.
        /// </summary>
        private long _id;
        public long RigidBodyId
        {
            get
            {
                if (_id == 0)
                {
                    _id = Rigidbody.Native.getId();
                }
                return _id;
            }
        }

        protected override bool Initialize()
        {
            foreach (MaterialPair pair in materialPairs)
            {
                // Pairs with a missing side are skipped, so only complete pairs go on to native
                // conversion.
                if (pair.fromMaterial == null || pair.toMaterial == null)
                {
                    if (showDetailedDebugLog)
                    {
                        Debug.LogWarning("Some materials in the Material Swap sensor " + GameObject.name + " are not set");
                    }
                    continue;
                }

                NativeMaterialPair nPair;
                nPair.fromMaterial = pair.fromMaterial.GetInitialized<ShapeMaterial>().Native;
                nPair.toMaterial = pair.toMaterial.GetInitialized<ShapeMaterial>().Native;

                // A pair is kept only when both native materials exist.
                if (nPair.fromMaterial == null || nPair.toMaterial == null)
                {
                    if (showDetailedDebugLog)
                    {
                        Debug.LogWarning("Some native materials in the Material Swap sensor " + GameObject.name + " cannot be initialized.");
                    }
                }
                else
                {
                    _nativeMaterialPairs.Add(nPair);
                }
            }

            return base.Initialize();
        }

        protected override ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject go1, GameObject go2, GeometryContact contact, Tags[] tags)
        {
            GeometryPair geoPair = contact.getGeometryPair();
            // Only the geometry of the other body is swapped; if neither body in the contact is
            // this one, nothing changes.
            if(contact.rigidBody(0).getId() == RigidBodyId)
            {
                StartCoroutine(SwapMaterial(geoPair.second, true));
            } 
            else if (contact.rigidBody(1).getId() == RigidBodyId) 
            {
                StartCoroutine(SwapMaterial(geoPair.first, true));
            }
            // StartCoroutine runs SwapMaterial up to its first yield at once. Unless the swap is
            // deferred a frame, it has already happened when the pair goes back to the pool.
            geoPair.ReturnToPool();

            return base.DoEnterPolicy(t, go1, go2, contact, tags);
        }

        protected override bool DoExitPolicy(double t, GameObject go1, GameObject go2, GeometryPair geomPair)
        {
            if (geomPair.first.getRigidBody().getId() == RigidBodyId) 
            {
                StartCoroutine(SwapMaterial(geomPair.second, false));
            } 
            else if (geomPair.second.getRigidBody().getId() == RigidBodyId) 
            {
                StartCoroutine(SwapMaterial(geomPair.first, false));
            }
            geomPair.ReturnToPool();
            return base.DoExitPolicy(t, go1, go2, geomPair);
        }

        private IEnumerator SwapMaterial(Geometry colliderGeo, bool isImpact)
        {
            if (showDetailedDebugLog)
            {
                string otherName = colliderGeo.getName();
                Debug.Log("MaterialSwapListener " + (isImpact ? "Impact: " : "Separation: ") + gameObject.name + " <> " + otherName);
            }

            uint index = colliderGeo.getIndex();
            // Geometries are identified by index. IndexOf finds the first entry, so one separation
            // removes a single registration even if the geometry was registered more than once.
            int pos = _geometriesRegistered.IndexOf(index);
            if(pos > -1) 
            {
                // A repeated impact on an already registered geometry waits one frame before
                // swapping; the swap still runs afterwards.
                if (isImpact) 
                {
                    yield return null;
                }
                else
                {
                    _geometriesRegistered.RemoveAt(pos);

                    if (showDetailedDebugLog)
                    {
                        Debug.Log("Last piece of this rigid body. Removed from the sensor list. Geos registered count: " + _geometriesRegistered.Count);
                    }
                }
            }

            // Separation swaps back even for a geometry that was never registered, as long as it
            // currently carries a toMaterial.
            PerformSwap(ref colliderGeo, isImpact);

            yield return null;
        }

        private void PerformSwap(ref Geometry geo, bool isImpact)
        {
            if (_nativeMaterialPairs.Count == 0)
            {
                if (showDetailedDebugLog)
                {
                    Debug.LogWarning("No materials available in the agx collision listener. Nothing will be swapped.");
                }
                return;
            }

            // The loop does not stop at a match. With pairs A to B then B to C, an impact on a
            // geometry of A ends at C and is registered twice.
            foreach (NativeMaterialPair p in _nativeMaterialPairs)
            {
                agx.Material materialToCheck = isImpact ? p.fromMaterial : p.toMaterial;

                // Materials are compared by native index rather than by object reference.
                if (geo.getMaterial().getIndex() != materialToCheck.getIndex())
                {
                    continue;
                }
                else
                {

                    agx.Material swappedMaterial = isImpact ? p.toMaterial : p.fromMaterial;

                    if (swappedMaterial == null)
                    {
                        if (showDetailedDebugLog)
                        {
                            Debug.LogWarning("Material to swap is null");
                        }
                        return;
                    }
                    geo.setMaterial(swappedMaterial);
                    if (isImpact)
                    {
                        // Only impacts register the index; separations rely on SwapMaterial having
                        // already removed it.
                        _geometriesRegistered.Add(geo.getIndex());
                        if (showDetailedDebugLog)
                        {
                            Debug.Log("Registered geo " + geo.getOriginalBody().getName() + "[" + geo.getName() + "] to the material swap listener. Geos saved: " + _geometriesRegistered.Count);
                        }
                    }
                    if (showDetailedDebugLog)
                    {
                        Debug.Log("Material change! " + geo.getOriginalBody().getName() + "[" + geo.getName() + "] -> " + swappedMaterial.getName());
                    }


                }

            }


        }

        protected override void OnDestroy()
        {
            _geometriesRegistered?.Clear();
            _nativeMaterialPairs?.Clear();
        }
    }
}
