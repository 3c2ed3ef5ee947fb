using UnityEngine;
using MojoSharp.Machine;
using MojoSharp.SmartObjects;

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

			var smartObjs = FindObjectsOfType<MojoSharp.SmartObjects.SmartObject>();
			foreach (var smartObj in smartObjs)
			{
				this.Context.AddSmartObject(smartObj);
			}
		}
	}
}
