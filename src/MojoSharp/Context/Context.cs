using System.Collections.Generic;
using MojoSharp.SmartObjects;
using UnityEngine;

namespace MojoSharp.Context
{
	/// <summary>
	/// Run context of the Mojo scripts of an exercise: the smart objects of the scene that the scripts address,
	/// each under its class name (the name the scripts call it by, see AvaliableClassMethods).
	/// </summary>
	public class Context
	{
		private Dictionary<string, SmartObject> smartObjects;

		public void Init()
		{
			this.smartObjects = new Dictionary<string, SmartObject>();
		}

		public void AddSmartObject(SmartObject smartObject)
		{
			string name = smartObject.GetType().Name;
			if (this.smartObjects.ContainsKey(name))
			{
				Debug.LogWarning("[MojoContext] " + name + " already added, " + smartObject.name + " replaces " + this.smartObjects[name].name);
			}
			this.smartObjects[name] = smartObject;
		}
	}
}
