using System;
using System.Collections.Generic;
using MojoSharp.Syntax;
using UnityEngine;

namespace MojoSharp.Machine
{
	/// <summary>
	/// Component that MojoManager requires beside it, the Unity main-thread side of the Mojo script machine: it runs
	/// the scripts it was given once a frame, in the order given, in their context. A script that fails stops.
	/// </summary>
	public class MainThreadHelper : MonoBehaviour
	{
		private readonly List<Script> scripts = new List<Script>();

		public MojoSharp.Context.Context Context { get; set; }

		public void Add(Script script)
		{
			scripts.Add(script);
		}

		public void Clear()
		{
			scripts.Clear();
		}

		private void Update()
		{
			foreach (Script script in scripts.ToArray())
			{
				try
				{
					Interpreter.Run(script, Context);
				}
				catch (Exception e)
				{
					Debug.LogError("[MojoMachine] Script stopped: " + e.Message);
					scripts.Remove(script);
				}
			}
		}
	}
}
