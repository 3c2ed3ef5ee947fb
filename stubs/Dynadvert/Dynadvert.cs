// Stand-in for DynadvertDLL.Dynadvert (the maker's ad service client): a plain stand-in for the advertising
// server, in process (it connects nowhere). The server has no ads: every request is answered RETURN_CODE 0
// with no AD_SPACE_CONFIGURATION, under the request's root name with _REQUEST turned into _RESPONSE
// (ADVERTISING_RESPONSE for a request with no root, as the project's empty requests are), and with the
// request's SESSION_ID if it carries one. Requests keeps every request received.
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace DynadvertDLL
{
    public class Dynadvert
    {
        public static readonly List<string> Requests = new List<string>();

        public string sendSoapMessage(string request)
        {
            lock (Requests)
            {
                Requests.Add(request);
            }
            var root = "ADVERTISING_RESPONSE";
            string session = null;
            try
            {
                var element = XDocument.Parse(request).Root;
                root = element.Name.LocalName.Replace("_REQUEST", string.Empty) + "_RESPONSE";
                session = (string)element.Element("SESSION_ID");
            }
            catch (XmlException)
            {
            }
            var response = new XElement(root, new XElement("RETURN_CODE", 0), new XElement("RETURN_MESSAGE", "No ads"));
            if (!string.IsNullOrEmpty(session))
            {
                response.Add(new XElement("SESSION_ID", session));
            }
            return response.ToString();
        }
    }
}
