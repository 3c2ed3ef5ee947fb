using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace TellaDor.Services
{
	/// <summary>
	/// Interface for all services or classes that should be affected by the reboot operation
	/// </summary>
	public interface IRebootable{
		/// <summary>
		/// Returns an IEnumerator, so a reboot can run as a coroutine across several frames.
		/// </summary>
		IEnumerator Reboot();
	}
}
