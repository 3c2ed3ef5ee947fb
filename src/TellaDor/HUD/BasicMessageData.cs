/*
 * Holds the text, icon name, atlas name and hide time of a HUD message. Each constructor sets a
 * leading subset of these, in that order, and leaves the rest null or 0. The setters are public,
 * so fields can also be filled in after construction.
 */
using UnityEngine;

namespace TellaDor.HUD
{	
	public class BasicMessageData : IHUDMessage
	{
		public string message { get; set; }
		public string icon { get; set; }
		public string atlas { get; set; }
		public float hideAt  { get; set; }

		//constructor basico
		public BasicMessageData () { }

		//constructor pasándole sólo un mensaje
		public BasicMessageData (string message)
		{
			this.message = message;
		}

		//constructor pasándole un mensaje
		public BasicMessageData (string message, string icon)
		{
			this.message = message;
			this.icon = icon;
		}

		//constructor pasándole mensaje + atlas + icono
		public BasicMessageData (string message, string icon, string atlas)
		{
			this.message = message;
			this.icon = icon;
			this.atlas = atlas;
		}

		public BasicMessageData (string message, string icon, string atlas, float hideAt)
		{
			this.message = message;
			this.icon = icon;
			this.atlas = atlas;
			this.hideAt = hideAt;
		}
	}
}
