/*
 * Splits cargo bodies out of merged groups while they touch this listener's rigid body, and lets
 * them merge again once they have left every such sensor. Enter and exit contacts start coroutines
 * that adjust a counter kept in the other body's native property container under a fixed key. A
 * split happens on every enter, and a merge only when the counter reaches zero. Pallet sets can
 * also be marked split and shown guide lines.
 */
using System.Collections;
using AGXUnity;
using AGXUnity.Utils;
using Tellador.DynamicObject.AGX;
using TellaDor.Cargo;
using UnityEngine;

using agx;
using agxCollide;
using agxSDK;
using RigidBody = agx.RigidBody;

namespace VehicleDynamics.AGX
{
    public class MergeSplitListenerAGX : BaseAlgoryxImpactListener
    {
        public bool showDetailedDebugLog = false;

        public bool NotifyMergeSplit = false;
        private uint _id;
        public uint RigidBodyId
        {
            get
            {
                if (_id == 0)
                {
                    // Caches the native body id on first use; 0 marks it as not yet read.
                    _id = Rigidbody.Native.getId();
                }
                return _id;
            }
        }

        /// <summary>
        /// The same key is used by every instance, so the count covers all sensors of this type
        /// that a body is inside.
        /// </summary>
        private string geomsInsideMSSensors = "geomsInsideMSSensors";

        protected override ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject gameObject1, GameObject gameObject2,
            GeometryContact geometryContact, Tags[] tags)
        {
            if (gameObject2 != null)
            {
                // Picks the geometry and rigid body at the contact index that is not this
                // listener's body; contacts with a null second object are ignored.
                var geo = geometryContact.rigidBody(0).getId() != RigidBodyId ? geometryContact.geometry(0) : geometryContact.geometry(1);
                StartCoroutine(SetSplit(gameObject2, geometryContact.rigidBody(0).getId() != RigidBodyId ? geometryContact.rigidBody(0) : geometryContact.rigidBody(1), geo));
            }

            return base.DoEnterPolicy(t, gameObject1, gameObject2, geometryContact, tags);
        }

        protected override bool DoExitPolicy(double t, GameObject gameObject1, GameObject gameObject2, GeometryPair geometryPair)
        {
            if (gameObject2 != null)
            {
                Geometry geo = geometryPair.first.getRigidBody().getId() != RigidBodyId ? geometryPair.first : geometryPair.second;
                StartCoroutine(SetMerge(gameObject2, geo));
            }


            return base.DoExitPolicy(t, gameObject1, gameObject2, geometryPair);
        }

        /// <summary>
        /// No yield comes before the work, so StartCoroutine runs it in full during the contact
        /// callback.
        /// </summary>
        private IEnumerator SetMerge(GameObject go, Geometry geo)
        {


            // A body with no stored count starts at 1, so this first exit brings it to 0 and
            // allows a merge.
            var userData = geo.getOriginalBody().getPropertyContainer();

            int v = 1;
            if (!userData.hasPropertyInt(geomsInsideMSSensors))
            {
                userData.addPropertyInt(geomsInsideMSSensors, v);
            }
            else
            {
                v = userData.getPropertyInt(geomsInsideMSSensors);
            }

            v--;
            userData.setPropertyInt(geomsInsideMSSensors, v);
            if (showDetailedDebugLog)
            {
                Debug.LogWarning(name + " MS Geometries of " + go.name + " inside sensors: " + v);
            }

            // Merges only when the last sensor contact has gone: a body inside two sensors counts
            // 2, leaving one gives 1 and no merge, and leaving the other gives 0 and a merge. A
            // negative count is reset to 0 before merging.
            if (v <= 0)
            {
                if (v < 0)
                {
                    userData.setPropertyInt(geomsInsideMSSensors, 0);
                }

                Merge(go);
            }

            yield return null;
        }

        private IEnumerator SetSplit(GameObject rb, RigidBody rbAgx, Geometry geometry)
        {


            var userData = geometry.getOriginalBody().getPropertyContainer();

            // A missing count starts at 0, so the first enter stores 1.
            int v = 0;
            if (!userData.hasPropertyInt(geomsInsideMSSensors))
            {
                userData.addPropertyInt(geomsInsideMSSensors, v);
            }
            else
            {
                v = userData.getPropertyInt(geomsInsideMSSensors);
            }

            v++;
            userData.setPropertyInt(geomsInsideMSSensors, v);
            if (showDetailedDebugLog)
            {
                Debug.LogWarning(name + " MS Geometries of " + rb.name + " inside sensors: " + v);
            }

            // Split runs on every enter, even when the body is already inside another sensor.
            Split(rb, rbAgx);

            yield return null;
        }

        private void Split(GameObject go, RigidBody rbAgx)
        {
            var msProp = go.GetComponent<MergeSplitProperties>();
            if (msProp != null)
            {
                if (showDetailedDebugLog)
                {
                    Debug.Log(base.name + " Disabling merge of " + rbAgx.getName());
                }
                // Merging is switched off on the properties before the body is split out, and
                // stays off until Merge turns it back on.
                msProp.EnableMerge = false;

                MergeSplitHandler.split(rbAgx);
            }

            var palletSet = go.GetComponent<PalletSet>();
            if (palletSet != null)
            {
                if (NotifyMergeSplit)
                {
                    palletSet.SetSplit(true);
                    palletSet.ActivateGuideLines(true);
                }
            }
        }

        private void Merge(GameObject go)
        {
            var msProp = go.GetComponent<MergeSplitProperties>();
            if (msProp != null)
            {
                msProp.EnableMerge = true;
                if (showDetailedDebugLog)
                {
                    Debug.Log(base.name + " Enabling merge of " + go.name);
                }
            }

            var palletSet = go.GetComponent<PalletSet>();
            if (palletSet != null)
            {
                // Unlike Split, clearing the pallet's split state also happens in distance
                // notification mode, not only when NotifyMergeSplit is set.
                if (palletSet.NotificationMode == CargoMovedNotificationMode.DISTANCE_MODE || NotifyMergeSplit)
                {
                    palletSet.SetSplit(false);
                    palletSet.ActivateGuideLines(false);
                }
            }
        }

        protected override void OnDestroy()
        {
        }
    }
}
