/*
 * Writes an object's menu form into a supplied XmlWriter.
 */
using System.Xml;
namespace TellaDor
{
    public interface IXMLMenu
    {
        void ToMenuXML(XmlWriter writer);

    }
}
