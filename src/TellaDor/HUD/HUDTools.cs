/*
 * Static helpers for Unity objects. They create child objects with a reset local pose, test and
 * set activity, and destroy objects or children. Destruction is immediate or deferred depending on
 * whether the game is playing. Activation can optionally cascade into children that are all
 * inactive.
 */
using UnityEngine;
using System;
using System.Diagnostics;

namespace TellaDor.HUD
{
    public static class HUDTools
    {
        static public GameObject AddChild(GameObject parent)
        {
            return AddChild(parent, true);
        }

        /// <summary>
        /// With no parent, the new object stays at the scene root. With a parent, it is attached
        /// without keeping its world pose; its local position, rotation and scale are then reset
        /// and it takes the parent's layer, so it sits at the parent's origin.
        /// </summary>
        static public GameObject AddChild(GameObject parent, bool undo)
        {
            GameObject go = new GameObject();
            if (parent != null)
            {
                Transform t = go.transform;
                t.SetParent(parent.transform, false);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                go.layer = parent.layer;
            }
            return go;
        }

        /// <summary>
        /// Applies the same placement as the other overload to a fresh instance of the prefab, so
        /// the prefab's own transform values are replaced by the reset.
        /// </summary>
        static public GameObject AddChild(GameObject parent, GameObject prefab)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab);

            if (go != null && parent != null)
            {
                Transform t = go.transform;
                t.SetParent(parent.transform, false);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                go.layer = parent.layer;
            }
            return go;
        }

        [DebuggerHidden]
        [DebuggerStepThrough]
        static public bool GetActive(Behaviour mb)
        {
            // The bool cast uses Unity's object check, so a destroyed component counts as
            // inactive. The component must also be enabled and its object active in the whole
            // hierarchy, not just itself.
            return (bool)mb && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        [DebuggerHidden]
        [DebuggerStepThrough]
        static public bool GetActive(GameObject go)
        {
            return (bool)go && go.activeInHierarchy;
        }

        [DebuggerHidden]
        [DebuggerStepThrough]
        static public void SetActiveSelf(GameObject go, bool state)
        {
            go.SetActive(state);
        }


        static public void Destroy(UnityEngine.Object obj)
        {
            if (obj)
            {
                if (obj is Transform)
                {
                    Transform trans = obj as Transform;
                    GameObject go = trans.gameObject;

                    // In play mode Destroy only takes effect at the end of the frame, so the
                    // object is detached first to leave its parent's children at once. Outside
                    // play mode it is destroyed immediately.
                    if (Application.isPlaying)
                    {
                        trans.SetParent(null, false);
                        UnityEngine.Object.Destroy(go);
                    }
                    else UnityEngine.Object.DestroyImmediate(go);
                }
                else if (obj is GameObject)
                {
                    GameObject go = obj as GameObject;
                    Transform trans = go.transform;

                    if (Application.isPlaying)
                    {
                        trans.SetParent(null, false);
                        UnityEngine.Object.Destroy(go);
                    }
                    else UnityEngine.Object.DestroyImmediate(go);
                }
                else
                {
                    if (Application.isPlaying) UnityEngine.Object.Destroy(obj);
                    else UnityEngine.Object.DestroyImmediate(obj);
                }
            }
        }

        static public void DestroyChildren(Transform t)
        {
            bool isInPlayingMode = Application.isPlaying;
            // Always removes child 0 until none remain. The loop ends only because each step
            // lowers childCount right away: by detaching in play mode, or by immediate destruction
            // otherwise.
            while (t.childCount != 0)
            {
                Transform child = t.GetChild(0);
                {
                    if (isInPlayingMode)
                    {
                        child.SetParent(null, false);
                        UnityEngine.Object.Destroy(child.gameObject);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(child.gameObject);
                    }
                }
            }
        }

        static public void DestroyImmediate(UnityEngine.Object obj)
        {
            // Destroys immediately only when running in the editor; in a player build it uses
            // deferred Destroy instead.
            if (obj != null)
            {
                if (Application.isEditor) UnityEngine.Object.DestroyImmediate(obj);
                else UnityEngine.Object.Destroy(obj);
            }
        }

        static void Deactivate(Transform t)
        {
            SetActiveSelf(t.gameObject, false);
        }

        static public void SetActive(GameObject go, bool state)
        {
            SetActive(go, state, true);
        }

        /// <summary>
        /// A destroyed or null object is ignored. Deactivating clears only the object's own flag
        /// and leaves the children's flags as they are.
        /// </summary>
        static public void SetActive(GameObject go, bool state, bool compatibilityMode)
        {
            if (go)
            {
                if (state)
                {
                    Activate(go.transform, compatibilityMode);
                }
                else Deactivate(go.transform);
            }
        }

        static void Activate(Transform t) { Activate(t, false); }

        static void Activate(Transform t, bool compatibilityMode)
        {
            SetActiveSelf(t.gameObject, true);

            // In compatibility mode, if any child is already active the children are left alone;
            // otherwise every child is activated with the same rule applied recursively. Example:
            // a parent with two inactive children A and B activates both, then checks the children
            // of A and B.
            if (compatibilityMode)
            {
                int i = 0, imax = t.childCount;

                for (; i < imax; ++i)
                {
                    if (t.GetChild(i).gameObject.activeSelf)
                    {
                        return;
                    }
                }

                i = 0;
                imax = t.childCount;

                for (; i < imax; ++i)
                {
                    Activate(t.GetChild(i), true);
                }
            }
        }        
    }
}
