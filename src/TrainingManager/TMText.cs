using System.Xml.Serialization;

namespace TrainingManager
{
	/// <summary> Locution of an exercise: a text under an alias </summary>
	[System.Serializable]
	public class TMText
	{
		/// <summary> Alias in the language nomenclature </summary>
		[XmlAttribute("alias")]
		public string Alias { get; set; }

		/// <summary> "True" when the locution is used by the exercise itself (title, description) and cannot be edited </summary>
		[XmlAttribute("locked")]
		public string Locked { get; set; }

		/// <summary> Text of the locution </summary>
		[XmlText]
		public string Text { get; set; }
	}
}
