/*
 * Instructor profile that XML serialization writes under the BASE_INSTRUCTOR root. Only Name, ID
 * and Photo are written; the fingerprint, CPF, Email and CIP values are marked to be skipped, so
 * they exist only in memory. Reset clears every one of them to an empty string.
 */
using TellaDor.Services.Infraction;
using System.Xml.Serialization;
using UnityEngine;
using IO;
using TellaDor;
using TellaDor.Enumerates.Products;
namespace TellaDor
{
    [XmlRootAttribute("BASE_INSTRUCTOR")]
    public class BaseInstructor : IInstructor, IFingerPrintInfo
    {

        const int pictureSize = 300 * 1024;

        [XmlElement("INSTRUCTOR_NAME")]
        public string Name { get; set; }

        [XmlElement("INSTRUCTOR_ID")]
        public string ID { get; set; }

        /// <summary>
        /// The getter returns null and the setter discards its value, so no texture is ever stored
        /// here, and assigning it in Reset changes nothing.
        /// </summary>
        [XmlIgnore]
        public Texture2D _Photo { get { return null; } set { } }
        [XmlElement("STUDENT_PHOTO")]
        public string Photo { get; set; }

        [XmlIgnore]
        public string FingerprintTextFIR { get; set; }

        [XmlIgnore]
        public string FingerprintBase64JPG { get; set; }

        [XmlIgnore]
        public string FingerprintBase64WSQ { get; set; }

        [XmlIgnore]
        public string CPF { get; set; }

        [XmlIgnore]
        public string Email { get; set; }

        [XmlIgnore]
        public string CIP { get; set; }


        public BaseInstructor() : base()
        {
        }
        public virtual void Reset()
        {
            FingerprintTextFIR = string.Empty;
            FingerprintBase64WSQ = string.Empty;
            FingerprintBase64JPG = string.Empty;
            // An empty string here, whereas BaseStudent.Reset sets its ID to "-1".
            ID = string.Empty;
            _Photo = null;
            Photo = string.Empty;
            Name = string.Empty;
            CPF = string.Empty;
            Email = string.Empty;
            CIP = string.Empty;
        }
    }


}
