/*
 * XML-serializable record of one monitor's id, position and scale. The four layout values are kept
 * as strings and written as the attributes posX, posY, scaleX and scaleY.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class HMonitor
    {
        [SerializeField]
        [XmlAttribute("id")]
        public string id;

        /// <summary>
        /// XmlSerializer reads and writes only the public properties below. These private fields
        /// are marked for Unity's serializer.
        /// </summary>
        [SerializeField]
        string _posX;
        [SerializeField]
        string _posY;
        [SerializeField]
        string _scaleX;
        [SerializeField]
        string _scaleY;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It leaves every field null until
        /// attributes are read.
        /// </summary>
        public HMonitor()
        {
        }

        public HMonitor(string id)
        {
            this.id = id;
            // The layout values start as the string "0" rather than null.
            _posX = "0";
            _posY = "0";
            _scaleX = "0";
            _scaleY = "0";
        }

        public HMonitor(string id, string posX, string posY, string scaleX, string scaleY)
        {
            this.id = id;
            _posX = posX;
            _posY = posY;
            _scaleX = scaleX;
            _scaleY = scaleY;
        }

        [XmlAttribute("posX")]
        public string posX
        {
            get { return _posX; }
            set { _posX = value; }
        }

        [XmlAttribute("posY")]
        public string posY
        {
            get { return _posY; }
            set { _posY = value; }
        }

        [XmlAttribute("scaleX")]
        public string scaleX
        {
            get { return _scaleX; }
            set { _scaleX = value; }
        }

        [XmlAttribute("scaleY")]
        public string scaleY
        {
            get { return _scaleY; }
            set { _scaleY = value; }
        }
    }
}
