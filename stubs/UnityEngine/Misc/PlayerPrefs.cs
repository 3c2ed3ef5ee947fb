// Stand-in for UnityEngine.PlayerPrefs (Unity engine): the preferences are read from the file
// <Application.dataPath>/PlayerPrefs.txt, one "key<TAB>value" a line (with \t, \n and \\ escaped),
// loaded when first read and again if the data folder changes.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                var path = Path.Combine(Application.dataPath, "PlayerPrefs.txt");
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        foreach (var line in File.ReadAllLines(path))
                        {
                            var tab = line.IndexOf('\t');
                            // Lines with no tab, or with the tab first (an empty key), are
                            // skipped; when a key appears on several lines of the file, the last
                            // one wins.
                            if (tab > 0)
                            {
                                values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        private static string Unescape(string text)
        {
            var result = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    i++;
                    c = text[i] == 't' ? '\t' : text[i] == 'n' ? '\n' : text[i];
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
