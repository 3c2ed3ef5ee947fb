/*
 * Represents one selectable option of a ConfigurationParam: an id, display text, the stored value,
 * a display label, an icon, an atlas and a button action, all serialized as XML attributes and
 * Unity fields. The constructors chain from the eight-argument form down to the six-argument one,
 * and each step adds one field.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    [System.Serializable]
    public class ConfigurationParamValue
    {
        [SerializeField]
        private string _id;
        [XmlAttribute("id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [SerializeField]
        private string _title;
        [XmlAttribute("title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [SerializeField]
        private string _description;
        [XmlAttribute("description")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [SerializeField]
        protected string _val;
        [XmlAttribute("value")]
        public string Value
        {
            get { return _val; }
            set { _val = value; }
        }

        [SerializeField]
        private string _showValueAs;
        [XmlAttribute("showValueAs")]
        public string ShowValueAs
        {
            // Falls back to the title while no label is stored, and recomputes this on each read.
            // With Title "Night" and an empty or null label, reading gives "Night".
            get { return string.IsNullOrEmpty(_showValueAs) ? _title : _showValueAs; }
            set { _showValueAs = value; }
        }

        [SerializeField]
        private string _icon;
        [XmlAttribute("icon")]
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
        [SerializeField]
        private string _atlas;
        [XmlAttribute("atlas")]
        public string Atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        [SerializeField]
        private string _buttonAction;
        [XmlAttribute("buttonAction")]
        public string ButtonAction
        {
            get { return _buttonAction; }
            set { _buttonAction = value; }
        }

        /// <summary>
        /// Parameterless constructor that XmlSerializer needs to create instances when reading.
        /// </summary>
        public ConfigurationParamValue() { }

        /// <summary>
        /// Adds ButtonAction on top of the seven-argument form; ConfigurationParam.ClonedValues
        /// sets ButtonAction separately instead of using this overload.
        /// </summary>
        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, string buttonAction)
            : this(id, title, description, value, showValueAs, icon, atlas)
        {
            this.ButtonAction = buttonAction;
        }

        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas)
            : this(id, title, description, value, showValueAs, icon)
        {
            this.Atlas = atlas;
        }
        
        
        /// <summary>
        /// End of the constructor chain; Atlas and ButtonAction stay null unless a longer overload
        /// sets them. Passing a null or empty showValueAs leaves the label following Title.
        /// </summary>
        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            this.ID = id;
            this.Title = title;
            this.Description = description;
            this.Value = value;
            this.ShowValueAs = showValueAs;
            this.Icon = icon;
        }
    }
}
