/*
 * Hooks a pallet-detecting zone into the physics contact events and forwards zone entry and exit
 * to the pallet. Injection registers the contact listeners, and `Initialize` caches the body the
 * base listener works on. On each contact, the other object is checked for a `PalletSet`. When one
 * is found, one geometry of the contact is reported with this area's id. The contact policy itself
 * is always left to the base class.
 */
using agxSDK;
using agxCollide;
using UnityEngine;
using VehicleDynamics.AGX;
using Zenject;
using TellaDor.Cargo;

namespace Tellador.DynamicObject.AGX
{
    public class LoadingAreaAGX : BaseAlgoryxImpactListener
    {
        /// <summary>
        /// Identifier of this loading area
        /// </summary>
        public string LoadingAreaId;

        /// <summary>
        /// Registers the contact listeners on injection
        /// </summary>
        [Inject]
        private void Construct()
        {
            RegisterListeners();
        }

        /// <summary>
        /// Initialize Hook
        /// </summary>
        /// <returns></returns>
        protected override bool Initialize()
        {
            // Stores this object's rigid body in the base class's `Rigidbody` and reports success.
            Rigidbody = GetComponent<AGXUnity.RigidBody>();

            return true;
        }

        /// <summary>
        /// Custom Event when entering a contact
        /// </summary>
        /// <param name="t"></param>
        /// <param name="me"></param>
        /// <param name="other"></param>
        /// <param name="geometryContact"></param>
        /// <param name="tags"></param>
        /// <returns></returns>
        protected override ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject me, GameObject other, GeometryContact geometryContact, Tags[] tags)
        {
            // Only objects carrying a `PalletSet` are of interest; anything else falls straight
            // through to the base policy.
            var pallet = other.GetComponent<PalletSet>();

            if (pallet == null)
            {
                return base.DoEnterPolicy(t, me, other, geometryContact, tags);
            }

            // Passes the first geometry of the contact. `PalletSet` ignores any geometry id that
            // is not on its own body, so only the pallet's own geometries are counted.
            pallet.NotifyEnterInZone(this.LoadingAreaId, geometryContact.geometry(0));

            return base.DoEnterPolicy(t, me, other, geometryContact, tags);
        }

        protected override bool DoExitPolicy(double t, GameObject me, GameObject other, GeometryPair geometryPair)
        {
            var pallet = other.GetComponent<PalletSet>();

            if (pallet == null)
            {
                return base.DoExitPolicy(t, me, other, geometryPair);
            }

            // Mirrors the enter case, using the first geometry of the separating pair.
            pallet.NotifyExitFromZone(this.LoadingAreaId, geometryPair.first);

            return base.DoExitPolicy(t, me, other, geometryPair);
        }
    }
}
