using System;
using UnityEngine;

namespace TellaDor.HUD
{
	[Serializable]
	public class ScreenReference
	{
		[SerializeField] public string id;
		[SerializeField] public string[] prefabPath;

		public ScreenReference ()
		{			                
		}
	}
}
