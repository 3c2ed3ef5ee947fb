using UnityEngine;

namespace MojoSharp.Machine
{
	/// <summary>
	/// Component that MojoManager requires beside it, the Unity main-thread side of the Mojo script machine.
	/// </summary>
	public class MainThreadHelper : MonoBehaviour
	{
	}
}
