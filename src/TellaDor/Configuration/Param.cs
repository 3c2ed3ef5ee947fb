/*
 * Extends the key/value pair with an optional array of values, serialized as repeated value
 * elements. When no single value is set directly, it reads the single value from that array.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    [System.Serializable]
    public class Param : BaseParam
    {
        [SerializeField]
        protected string[] _values;
        
        public Param() { }

        public Param(string key, string value) : base(key, value) { }

        public Param(string key, string[] values)
        {
            this.key = key;
            this.values = values;
        }

        public Param(string key, string value, string[] values) : base(key, value)
        {
            this.values = values;
        }

        /// <summary>
        /// Returns the directly set value, else the first array entry, else null. Key "speed" with
        /// values ["30","50"] and no value set reads as "30".
        /// </summary>
        [XmlAttribute]
        public override string value
        {
            get
            {
                if (!string.IsNullOrEmpty(_value))
                {
                    return _value;
                }
                else if (values != null && values.Length > 0)
                {
                    return values[0];
                }

                return null;           }
            set { _value = value; }
        }

        [XmlElement("value")]
        public string[] values
        {
            get { return _values; }
            set { _values = value; }
        }
    }
}
