using AGXUnity;
using AGXUnity.Utils;
using TellaDor.Services.Algoryx;
using UnityEngine;

namespace TellaDor.Cargo
{
    /// <summary>
    /// Moves an AGX dynamic object of the scene (a cone, a pallet ...): Translate places it and its AGX bodies, at
    /// rest, at a pose, which is its spawn pose when so told; Respawn takes it back there. While it is being placed,
    /// until the next physics step is over, IsSpawning is true (its contacts then are not collisions).
    /// </summary>
    public class PhysicsOperationBehaviour : MonoBehaviour
    {
        private Vector3 spawnPosition;
        private Quaternion spawnRotation = Quaternion.identity;
        private int stepsSinceTranslate;

        /// <summary>
        /// The collisions service of the scene the object reports its contacts to.
        /// </summary>
        public IAlgoryxCollisionsService CollisionsService { get; set; }

        public bool IsSpawning { get; private set; }

        public void Translate(Vector3 position, Quaternion rotation, bool isSpawnPose)
        {
            if (isSpawnPose)
            {
                spawnPosition = position;
                spawnRotation = rotation;
            }

            IsSpawning = true;
            stepsSinceTranslate = 0;
            transform.SetPositionAndRotation(position, rotation);
            foreach (RigidBody body in GetComponentsInChildren<RigidBody>())
            {
                if (body.Native == null)
                {
                    continue;
                }
                body.Native.setPosition(body.transform.position.ToHandedVec3());
                body.Native.setRotation(body.transform.rotation.ToHandedQuat());
                body.Native.setVelocity(Vector3.zero.ToHandedVec3());
                body.Native.setAngularVelocity(Vector3.zero.ToHandedVec3());
            }
        }

        public void Respawn()
        {
            Translate(spawnPosition, spawnRotation, false);
        }

        private void FixedUpdate()
        {
            if (!IsSpawning)
            {
                return;
            }
            stepsSinceTranslate++;
            if (stepsSinceTranslate > 1)
            {
                IsSpawning = false;
            }
        }
    }
}
