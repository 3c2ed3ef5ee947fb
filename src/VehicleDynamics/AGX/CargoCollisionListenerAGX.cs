/*
 * Reacts to cargo contacts that happen outside of spawning. On such a contact it tells the owning
 * pallet that a package collided, logs the contact and reports the cargo as broken through the
 * cargo collision plugin. It then plays a collision sound, limited to one every two seconds. The
 * plugin is fetched from the collisions service during injection. The spawning flag is read from a
 * PhysicsOperationBehaviour found among the parents on awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using agxSDK;
using TellaDor.Audio;
using TellaDor.Cargo;
using TellaDor.Services.Algoryx.Plugins;
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using Tellador.DynamicObject.AGX;
using UnityEngine;
using Zenject;
using BaseAudioManager = TellaDor.Services.Audio.Managers.BaseAudioManager;

namespace VehicleDynamics.AGX
{
    public class CargoCollisionListenerAGX : BaseAlgoryxImpactListener
    {
        private ICargoCollisionPlugin _cargoCollisionPlugin;
        private PhysicsOperationBehaviour _physicsOperation;
        private IGlobalAudioService _globalAudioService;
        private PlayingAudioId _collisionAudioEvent;
        private float _lastSoundTime = 0;

        public List<GameObject> ExcludedShapes;

        public PalletSet Pallet { get; set; }

        protected override void OnAwake()
        {
            _physicsOperation = GetComponentInParent<PhysicsOperationBehaviour>();
        }

        [Inject]
        private void Construct(IGlobalAudioService globalAudioService)
        {
            _globalAudioService = globalAudioService;
            // Relies on CollisionsService having already been set by the base class's Construct.
            _cargoCollisionPlugin = CollisionsService.GetPlugin<ICargoCollisionPlugin>();
        }

        protected override ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject gameObject1,
            GameObject gameObject2, agxCollide.GeometryContact geometryContact, Tags[] tags)
        {
            // While spawning, the contact is kept with no pallet notification, log, break report
            // or sound.
            if (_physicsOperation.IsSpawning)
            {
                return base.DoEnterPolicy(t, gameObject1, gameObject2, geometryContact, tags);
            }

            Pallet.NotifyPackageCollision(this);
            var tagString = "";

            // Each tag gets a leading comma, so tags A and B give ",A,B" and an empty tag array
            // gives an empty string.
            for (int i = 0; i < tags.Length; i++)
            {
                tagString += "," + tags[i].ToString();
            }

            Debug.LogWarning(GetType() + " Collision between: " + gameObject1.name + "(" + gameObject1.GetInstanceID() + ")" + " and " + gameObject2.name + " with tags: " + tagString);
            _cargoCollisionPlugin.NotifyCargoBroken(gameObject1, geometryContact);
            StartCoroutine(PlayCollisionSound(gameObject1));
            return
             base.DoEnterPolicy(t, gameObject1, gameObject2, geometryContact, tags);
        }

        /// <summary>
        /// All work runs before the single yield, so the sound decision is made when the coroutine
        /// starts. For example, with the last sound at 10.0 s, a contact at 11.5 s is skipped,
        /// while a contact at 12.1 s stops any previous event and plays a new one.
        /// </summary>
        IEnumerator PlayCollisionSound(GameObject gameObject)
        {
            if (Time.time - _lastSoundTime > 2)
            {
                if (_collisionAudioEvent != null)
                {
                    _globalAudioService.StopEvent(_collisionAudioEvent);
                }

                // Object names containing "Packages" use the Box material; any other name uses
                // Can.
                string materialType = gameObject.name.Contains("Packages")
                    ? BaseAudioManager.CollisionMaterial.Box.ToString()
                    : BaseAudioManager.CollisionMaterial.Can.ToString();

                _globalAudioService.SetSwitch("Collision_Material", materialType, gameObject);
                _collisionAudioEvent =
                    _globalAudioService.PlayEvent(AudioConstants.Event.Collision.Name, gameObject);
                _lastSoundTime = Time.time;
            }

            yield return null;
        }
    }
}
