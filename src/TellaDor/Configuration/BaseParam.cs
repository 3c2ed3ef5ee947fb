/*
 * Holds the key/value string pair that the derived parameter types share, exposed as XML
 * attributes and kept in protected fields that Unity can serialize.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class BaseParam
    {
        [SerializeField]
        protected string _key;
        [SerializeField] 
        protected string _value;

        public BaseParam() { }

        public BaseParam(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        [XmlAttribute]
        public virtual string key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Virtual so a subclass can take the value from another source when it is read, as Param
        /// does.
        /// </summary>
        [XmlAttribute]
        public virtual string value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
