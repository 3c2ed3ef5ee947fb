using System.Collections.Generic;
using MojoSharp.SmartObjects;
using UnityEngine;

namespace MojoSharp.Context
{
	/// <summary>
	/// Run context of the Mojo scripts of an exercise: the smart objects of the scene that the scripts address,
	/// each under its class name (the name the scripts call it by, see AvaliableClassMethods), and the global
	/// variables (gvar) that keep their values from one run of the scripts to the next.
	/// </summary>
	public class Context
	{
		private Dictionary<string, SmartObject> smartObjects;

		public Dictionary<string, object> GlobalVariables { get; private set; }

		public void Init()
		{
			this.smartObjects = new Dictionary<string, SmartObject>();
			this.GlobalVariables = new Dictionary<string, object>();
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

		public SmartObject GetSmartObject(string name)
		{
			SmartObject smartObject;
			return this.smartObjects.TryGetValue(name, out smartObject) ? smartObject : null;
		}
	}
}
