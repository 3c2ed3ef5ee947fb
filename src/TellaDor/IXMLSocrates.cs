/*
 * Writes an object's Socrates XML form into a supplied XmlWriter.
 */
using System.Xml;

namespace TellaDor
{
	public interface IXMLSocrates {
		void ToSocratesXML (XmlWriter writer);
	}
}
