/*
 * At start, activates secondary displays 1, 2 and 3, each only when Unity reports that many
 * displays connected.
 */
using UnityEngine;

public class SMKMultidisplay : MonoBehaviour
{
	private void Start()
	{
		if (Display.displays.Length > 1)
		{
			Display.displays[1].Activate();
		}

		if (Display.displays.Length > 2)
		{
			Display.displays[2].Activate();
		}

		if (Display.displays.Length > 3)
		{
			Display.displays[3].Activate();
		}
	}
}
