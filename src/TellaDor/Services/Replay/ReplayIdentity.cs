/*
 * An obsolete component that gives a GameObject a serialized replay id. Two identities are equal
 * when their ids match, and each instance stores its hash code as InstanceID when it wakes, in
 * edit mode as well as at runtime.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [System.Obsolete]
    public class ReplayIdentity : MonoBehaviour, IEquatable<ReplayIdentity>
    {
        [SerializeField]
        private string m_GUID;

        private int _intanceID;

        public int InstanceID
        {
            get
            {
                return _intanceID;
            }
            set
            {
                _intanceID = value;
            }
        }

        public string ReplayID
        {
            get { return m_GUID; }
        }

        public bool cleanOnReplay = false;
        public bool CleanOnReplay { get { return cleanOnReplay; } set { cleanOnReplay = value; } }

        /// <summary>
        /// Compares only ReplayID, not InstanceID, so separate objects that share a GUID count as
        /// equal.
        /// </summary>
        public bool Equals(ReplayIdentity other)
        {
            if (other == null) return false;
            return (this.ReplayID == other.ReplayID);
        }

        void Awake()
        {
            InstanceID = this.GetHashCode();
        }

    }
}
