/*
 * Plain data describing a parameter category: an id, a title, an icon name and an atlas. Each is a
 * string stored as an XML attribute and a Unity serialized field, with no logic or validation.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    [System.Serializable]
    public class ParamCategory
    {
        [SerializeField]
        private string _id;
        [XmlAttribute("id")]
        public string Id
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
    }
}
