/*
 * Holds connection settings under the inherited key: a user name, password, IP address, port and
 * URL. They are read from and written to XML, and Unity serializes their fields.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class FoscamConfigParam : BaseParam
    {
        [SerializeField]
        private string _user;

        [XmlAttribute("user")]
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        [SerializeField]
        private string _password;

        [XmlAttribute("password")]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        [SerializeField]
        private string _ip;

        [XmlAttribute("ip")]
        public string Ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        [SerializeField]
        private string _port;

        /// <summary>
        /// The port is kept as text, so no number or range check happens here.
        /// </summary>
        [XmlAttribute("port")]
        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }

        [SerializeField]
        private string _url;

        /// <summary>
        /// Unlike the other fields, the URL is written as a child element named url rather than as
        /// an attribute.
        /// </summary>
        [XmlElement("url")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public FoscamConfigParam() { }

        /// <summary>
        /// Sets the inherited key but not the inherited value, which stays null.
        /// </summary>
        public FoscamConfigParam(string key, string user, string password, string ip, string port, string url)
        {
            this.key = key;
            this.User = user;
            this.Password = password;
            this.Ip = ip;
            this.Port = port;
            this.Url = url;
        }
    }
}
