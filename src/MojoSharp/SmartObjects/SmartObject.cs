using UnityEngine;

namespace MojoSharp.SmartObjects
{
	/// <summary> Scene object that the Mojo scripts of an exercise can address (the Mojo context registers them) </summary>
	public class SmartObject : MonoBehaviour
	{
	}
}
