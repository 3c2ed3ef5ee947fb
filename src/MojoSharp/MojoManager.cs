/*
 * Creates a scripting Context on Awake, shares it with the required MainThreadHelper, and
 * registers every SmartObject found in the scene with it; RunScript parses script text and hands
 * the result to the helper, and StopScripts clears the helper.
 */
using UnityEngine;
using MojoSharp.Machine;
using MojoSharp.Parseator;
using MojoSharp.SmartObjects;
using Sprache;

namespace MojoSharp
{
	[RequireComponent(typeof(MainThreadHelper))]
	public class MojoManager : MonoBehaviour
	{
		public MainThreadHelper mainThreadHelper;

		public MojoSharp.Context.Context Context { get; private set;}

		public void Awake()
		{
			this.Context = new MojoSharp.Context.Context();
			this.Context.Init();

			this.mainThreadHelper = GetComponent<MainThreadHelper>();
			this.mainThreadHelper.Context = this.Context;

			// FindObjectsOfType returns only active objects loaded at Awake, so smart objects
			// spawned or enabled later are not registered here.
			var smartObjs = FindObjectsOfType<MojoSharp.SmartObjects.SmartObject>();
			foreach (var smartObj in smartObjs)
			{
				this.Context.AddSmartObject(smartObj);
			}
		}

		/// <summary>
		/// Parses the script and has the machine run it each frame; a script with a syntax error does not run.
		/// </summary>
		public void RunScript(string name, string scriptCode)
		{
			try
			{
				this.mainThreadHelper.Add(new Parser().Parse(scriptCode));
				Debug.Log("[MojoManager] Running script " + name);
			}
			catch (ParseException e)
			{
				Debug.LogError("[MojoManager] Script " + name + " not run: line " + e.Position.Line + ", column " + e.Position.Column + ": " + e.Message);
			}
		}

		public void StopScripts()
		{
			this.mainThreadHelper.Clear();
		}
	}
}
