using System.Xml.Serialization;

namespace TrainingManager
{
	/// <summary> Mojo script of an exercise item: the method it implements and the file that holds its code </summary>
	[System.Serializable]
	public class TMScript
	{
		/// <summary> Method (script tab) implemented by the script </summary>
		[XmlAttribute("method")]
		public string MethodName { get; set; }

		/// <summary> Name of the script file </summary>
		[XmlAttribute("file")]
		public string FileName { get; set; }

		/// <summary> Folder of the exercise that holds the script file </summary>
		[XmlAttribute("folder")]
		public string Folder { get; set; }

		/// <summary> Two scripts are the same when they name the same method and file </summary>
		public override bool Equals(object obj)
		{
			TMScript other = obj as TMScript;
			return other != null && other.MethodName == MethodName && other.FileName == FileName && other.Folder == Folder;
		}

		public override int GetHashCode()
		{
			return (MethodName + "|" + FileName + "|" + Folder).GetHashCode();
		}
	}
}
