/*
 * Moves a dynamic passenger between places. ReservePlace claims a place and parents the passenger
 * to it. Unboard builds a path from the graph's exit path plus a free place of the target manager
 * and walks it in a coroutine. On arrival the passenger snaps to the place, takes its pose and
 * raises OnPlaceReached. Only one walk coroutine runs at a time: Unboard, ForceArrive and
 * disabling the component each stop the current one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// The logic of a dynamic passenger: it reserves a place, stands or sits in it, and walks along the paths of the
    /// passenger graphs from its place to another one (out of the bus through its door to a free place of a bus stop).
    /// </summary>
    public class Passenger : MonoBehaviour, IPassenger
    {
        [SerializeField] private PassengerType type;
        [SerializeField] private float walkSpeed = 1.2f;

        private Place currentPlace;
        private Coroutine walking;

        public event Action<IPassenger> OnPlaceReached;

        public PassengerType Type
        {
            get { return type; }
        }

        public PassengerAnimationController AnimationController
        {
            // Looked up on every access rather than cached, so Arrive keeps the result in a local.
            get { return GetComponentInChildren<PassengerAnimationController>(); }
        }

        // The passenger goes with its place (a place of the bus moves with it).
        public void ReservePlace(Place place)
        {
            // Releases the previous place first, so the passenger holds at most one reservation;
            // passing null leaves it with none.
            ReleasePlace();
            currentPlace = place;
            if (currentPlace != null)
            {
                currentPlace.Reserve(this);
                // worldPositionStays true keeps the passenger where it is in the world while it
                // now moves with the place's transform.
                transform.SetParent(currentPlace.transform, true);
            }
        }

        public void ReleasePlace()
        {
            // Frees the place only while this passenger still owns it, so a place reserved since
            // by another passenger stays reserved.
            if (currentPlace != null && currentPlace.Owner == (IPassenger)this)
            {
                currentPlace.Release();
            }

            currentPlace = null;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }

        public void DisableCollisions()
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.enabled = false;
            }

            var body = GetComponent<Rigidbody>();
            if (body != null)
            {
                // Kinematic so physics no longer moves the body while the coroutine sets its
                // position.
                body.isKinematic = true;
            }
        }

        public void Unboard(PathFinding.GraphManager graphManager, PlaceManager placeManager)
        {
            List<Vector3> path = graphManager.FindPathToExit(transform.position);

            // With no free place GetFreePlace gives null: the passenger walks only the exit path
            // and arrives without a place.
            ReservePlace(placeManager.GetFreePlace());
            if (currentPlace != null)
            {
                path.Add(currentPlace.Postion);
            }

            StopWalking();
            walking = StartCoroutine(Walk(path));
        }

        public void ForceArrive()
        {
            StopWalking();
            Arrive();
        }

        private IEnumerator Walk(List<Vector3> path)
        {
            foreach (Vector3 point in path)
            {
                // A waypoint counts as reached within 1 cm; at walkSpeed 1.2 and 50 fps a step is
                // 0.024 m per frame.
                while (Vector3.Distance(transform.position, point) > 0.01f)
                {
                    Vector3 toPoint = point - transform.position;
                    // Only the horizontal direction is used so the passenger stays upright; the
                    // small-length check avoids LookRotation of a near-zero vector.
                    Vector3 direction = new Vector3(toPoint.x, 0, toPoint.z);
                    if (direction.sqrMagnitude > 0.0001f)
                    {
                        transform.rotation = Quaternion.LookRotation(direction);
                    }

                    float step = walkSpeed * Time.deltaTime;
                    float distance = toPoint.magnitude;
                    // The last step snaps onto the point instead of overshooting it.
                    transform.position = distance <= step ? point : transform.position + toPoint / distance * step;
                    yield return null;
                }
            }

            // Cleared so StopWalking does not try to stop a coroutine that has finished.
            walking = null;
            Arrive();
        }

        private void Arrive()
        {
            if (currentPlace != null)
            {
                // Snaps to the exact place even when ForceArrive interrupts the walk midway.
                SetPositionAndRotation(currentPlace.Postion, currentPlace.Rotation);

                var animationController = AnimationController;
                if (animationController != null)
                {
                    animationController.Set(currentPlace.Pose);
                }
            }

            if (OnPlaceReached != null)
            {
                OnPlaceReached(this);
            }
        }

        private void StopWalking()
        {
            if (walking != null)
            {
                StopCoroutine(walking);
                walking = null;
            }
        }

        private void OnDisable()
        {
            StopWalking();
        }
    }
}
