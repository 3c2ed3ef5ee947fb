using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
	/// <summary> Trigger zone of the exercise, that runs its scripts when the vehicle goes through it </summary>
	[System.Serializable]
	public class TMTrigger : TMObject
	{
		/// <summary> Unique ID </summary>
		[XmlAttribute("id")]
		public int Id { get; set; }

		/// <summary> Name of the trigger </summary>
		[XmlAttribute("name")]
		public string Name { get; set; }

		/// <summary> Position of the trigger </summary>
		[XmlElement("position")]
		public Vector3 Position { get; set; }

		/// <summary> Angle of the trigger </summary>
		[XmlElement("angle")]
		public Vector3 Angle { get; set; }

		/// <summary> Size of the trigger </summary>
		[XmlElement("size")]
		public Vector3 Size { get; set; }

		/// <summary> Is the trigger enabled </summary>
		[XmlAttribute("enabled")]
		public bool Enabled { get; set; }

		/// <summary> Is the halo of the trigger shown </summary>
		[XmlAttribute("visible")]
		public bool Visible { get; set; }

		/// <summary> Halo shown in the trigger zone </summary>
		[XmlAttribute("haloType")]
		public int HaloType { get; set; }

		/// <summary> Exercise scripts linked to this trigger </summary>
		[XmlArray("scripts")]
		[XmlArrayItem("script", typeof(TMScript))]
		public List<TMScript> Scripts { get; set; } = new List<TMScript>();
	}
}
