/*
 * Alcohol test state kept as a string for XML, with _State parsing it to an int and writing it
 * back.
 */
using System.Xml.Serialization;

namespace TellaDor {
	public class AlcoholTest {
		public int _State { get { return int.Parse (State); } set { State = value.ToString (); } }

		[XmlElement("ALCOHOL_TEST_STATE")] public string State { get; set; }

		public virtual void Reset ()
		{
			State = "0";
			_State = 0;
		}

		public override string ToString ()
		{
			return string.Format ("[AlcoholTest: State={0}]", State);
		}
	}
}
