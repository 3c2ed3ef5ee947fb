/*
 * Sits on a pallet and reports when the pallet starts or stops touching an object whose MultiTag,
 * on the object or an ancestor, carries the Furniture or Ground tag. ForkPalletController attaches
 * its handlers to the two delegates when the fork touches the pallet.
 */
using System;
using UnityEngine;
using VehiclePhysics;

    //Control de estibas u otros controladores encima de las horquillas para saber si estamos en la operacion de recogida/dejada de pallets
    public class PalletController : MonoBehaviour
    {
        /// <summary>
        /// These are public delegate fields rather than events, so outside code can both replace
        /// and invoke them.
        /// </summary>
        public Action<Collision> OnPalletHitOnGroundOrFurniture;
        public Action<Collision> OnPalletNoHitOnGroundOrFurniture;

        void OnCollisionEnter(Collision collision)
        {
            // With no listener, the tag lookup is skipped entirely.
            if (OnPalletHitOnGroundOrFurniture == null) { return; }
            // GetComponentInParent checks the collided object itself first, then its ancestors.
            MultiTag multiTag = collision.gameObject.GetComponentInParent<MultiTag>();

            if (multiTag != null)
            {
                if (MultiTagUtils.HasTag(multiTag.gameObject, Tags.Furniture)
                    || MultiTagUtils.HasTag(multiTag.gameObject, Tags.Ground))
                {
                    OnPalletHitOnGroundOrFurniture?.Invoke(collision);
                }
            }
        }

        /// <summary>
        /// Same test as on enter, but it raises the no-hit delegate when contact ends.
        /// </summary>
        void OnCollisionExit(Collision collision)
        {
            if (OnPalletNoHitOnGroundOrFurniture == null) { return; }
            MultiTag multiTag = collision.gameObject.GetComponentInParent<MultiTag>();

            if (multiTag != null)
            {
                if (MultiTagUtils.HasTag(multiTag.gameObject, Tags.Furniture)
                    || MultiTagUtils.HasTag(multiTag.gameObject, Tags.Ground))
                {
                    OnPalletNoHitOnGroundOrFurniture?.Invoke(collision);
                }
            }
        }
    }
