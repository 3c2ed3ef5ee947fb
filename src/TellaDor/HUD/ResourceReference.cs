using System;
using UnityEngine;

namespace TellaDor.HUD
{
	[Serializable]
	public class ResourceReference
	{
        [SerializeField] public string id;
        [SerializeField] public string prefabPath;

        public ResourceReference()
        {
        }
	}
}
