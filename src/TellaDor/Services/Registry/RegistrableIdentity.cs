/*
 * Component that identifies a GameObject by a GUID string and records which RegistryType
 * categories it belongs to. Equality compares GUIDs only. AddRegistryType removes repeated entries
 * after each addition. HasAll reports whether every type except None is present. The component
 * also runs in edit mode, and only one may be added per object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Registry
{
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class RegistrableIdentity : MonoBehaviour, IEquatable<RegistrableIdentity>
    {
        /// <summary>
        /// Alias for GUID. Equals compares through it, so two components with the same GUID are
        /// equal even on different objects.
        /// </summary>
        public string RegistrableID => GUID;

        [SerializeField]
        public string GUID;
        [SerializeField]
        public int InstanceID;
        
        [SerializeField]
        public List<RegistryType> Types = new List<RegistryType>();
        

        public bool Equals(RegistrableIdentity other)
        {
            if (other == null) return false;

            return RegistrableID == other.RegistrableID;
        }
        
        public bool IsRegistredOnType(RegistryType type)
        {
            return Types.Contains(type);
        }

        /// <summary>
        /// Adds first and then removes repeats, so adding a type already in the list keeps a single
        /// copy, which ends up at the end of the list.
        /// </summary>
        public void AddRegistryType(RegistryType type, bool checkNet = true)
        {
            Types.Add(type);
            RemoveRepeated();
        }

        public void RemoveRegistryType(RegistryType type)
        {
            Types.Remove(type);
        }

		void Awake()
		{
            // Recomputed on every Awake, which with ExecuteInEditMode also happens in the editor.
            InstanceID = this.GetHashCode();
		}
        
        private void RemoveRepeated()
        {
            foreach (RegistryType type in Enum.GetValues(typeof(RegistryType)))
            {
                // Any type found more than once has all its copies removed and one copy appended,
                // so [A, B, A] becomes [B, A].
                if (Types.Count(v => v == type) > 1)
                {
                    Types.RemoveAll(v => v == type);
                    Types.Add(type);
                }
            }
        }

	    /// <summary>
	    /// None is excluded from the check, so the result is true when every other type is present,
	    /// whether or not None is listed.
	    /// </summary>
	    public bool HasAll()
	    {
	        List<RegistryType> list = EnumUtils.GetValues<RegistryType>().ToList();
	        list.Remove(RegistryType.None);
	
	        foreach (var t in list)
	        {
	            bool finded = false;
	            foreach (var r in Types)
	            {
	                if (r == t)
	                {
	                    finded = true;
	                }
	            }
	
	            if (!finded)
	            {
	                return false;
	            }
	        }
	
	        return true;
	    }
    }
}
