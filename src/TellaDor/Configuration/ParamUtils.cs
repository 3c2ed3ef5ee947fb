using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    public static class ParamUtils
    {
        /// <summary>
        /// Reads a plain XML file of Param elements under the root rootTag
        /// (&lt;rootTag&gt;&lt;Param key="K" value="V"&gt;&lt;value&gt;V1&lt;/value&gt;...&lt;/Param&gt;...&lt;/rootTag&gt;),
        /// the format that Configuration and ProductModelFromFile save. Keyed by param key; a key given
        /// twice keeps its last Param.
        /// </summary>
        public static Dictionary<string, Param> LoadParamFile(string file, string rootTag)
        {
            var serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute { ElementName = rootTag });
            Param[] parameters;
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                parameters = (Param[])serializer.Deserialize(stream);
            }

            var result = new Dictionary<string, Param>(parameters.Length);
            foreach (Param param in parameters)
            {
                result[param.key] = param;
            }
            return result;
        }
    }
}
