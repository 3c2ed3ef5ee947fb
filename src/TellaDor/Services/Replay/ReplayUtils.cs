using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public static class ReplayUtils
    {
        /// <summary>
        /// Whether the transform moved since the last ask (Transform.hasChanged, cleared here).
        /// </summary>
        public static bool HasMoved(this Transform transform)
        {
            if (!transform.hasChanged)
            {
                return false;
            }

            transform.hasChanged = false;
            return true;
        }

        /// <summary>
        /// Whether any of the transforms moved since the last ask; clears them all.
        /// </summary>
        public static bool AnyHasMoved(this List<Transform> transforms)
        {
            bool moved = false;
            foreach (Transform transform in transforms)
            {
                moved |= HasMoved(transform);
            }
            return moved;
        }

        /// <summary>
        /// Destroys the components now and returns those that could not go yet (another component
        /// still needs them), to be destroyed in a later pass.
        /// </summary>
        public static List<Component> DestroyComponents<T>(List<T> components) where T : Component
        {
            var remaining = new List<Component>();
            foreach (T component in components)
            {
                if (component == null)
                {
                    continue;
                }

                Object.DestroyImmediate(component);
                if (component != null)
                {
                    remaining.Add(component);
                }
            }
            return remaining;
        }
    }
}
