/*
 * Collects the scene's cone objects so a scene restart can respawn them. `InitializeScene` finds
 * every object tagged as a cone, stores the physics behaviour found on it or on a parent, and
 * reports success at once. `InitializeScene` must run before `StartRestartScene`, because the list
 * is created there.
 */
using TellaDor.Cargo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tellador.DynamicObject.Services
{
    public class AGXStaticObjectsManager : ISceneObjectsManager
    {
        List<PhysicsOperationBehaviour> _cones;

        public void InitializeScene(Action onSuccess, Action<string> onFail)
        {
            _cones = new List<PhysicsOperationBehaviour>();
            foreach (var tag in UnityEngine.Object.FindObjectsOfType<MultiTag>().ToList())
            {
                if (tag.ContainsTag(Tags.Cone))
                {
                    // Stores the behaviour from the tagged object or its nearest parent, so tags
                    // placed on child objects still resolve.
                    _cones.Add(tag.GetComponentInParent<PhysicsOperationBehaviour>());
                }
            }
            onSuccess?.Invoke();
        }

        public void StartRestartScene()
        {
            foreach (var cone in _cones)
            {
                cone.Respawn();
            }
        }

        public void EndRestartScene()
        {

        }

        public void DisposeScene()
        {
            _cones?.Clear();
            _cones = null;
        }
    }
}
