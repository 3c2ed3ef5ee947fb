/*
 * Holds one error entry: group number, error code, user message, technical message and flags for
 * logging, interrupting execution and hiding. The properties map to XML attributes, with the
 * technical text as a child element, so an XmlSerializer can read an array of entries from an
 * errors file.
 */
using System.Xml.Serialization;

namespace TellaDor.Exceptions
{
    public class ErrorDescriptor
    {
        public ErrorDescriptor()
        {
        }

        public ErrorDescriptor(int groupCode, string errorCode, string errorMessage, string techMessage, bool mustLog, bool mustInterrupExecution)
        {
            GroupCode = groupCode;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            TechMessage = techMessage;
            MustLog = mustLog;
            MustInterrupExecution = mustInterrupExecution;
            // This constructor always starts with HiddenError false, so a caller that needs it set
            // has to assign it afterwards.
            HiddenError = false;
        }

        [XmlAttribute("group")]
        public int GroupCode { get; set; }

        [XmlAttribute("error")]
        public string ErrorCode { get; set; }

        [XmlAttribute("message")]
        public string ErrorMessage { get; set; }

        [XmlElement("technical")]
        public string TechMessage { get; set; }

        [XmlAttribute("log")]
        public bool MustLog { get; set; }

        [XmlAttribute("interrupt")]
        public bool MustInterrupExecution { get; set; }

        [XmlAttribute("hidden")]
        public bool HiddenError { get; set; }
    }
}
