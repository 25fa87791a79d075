using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// The store of game variables: name and value pairs read once, on the first lookup, from
    /// StreamingAssets/BaseGame/Data/GameVariables.xml, written as
    /// &lt;GameVariables&gt;&lt;Entry name="DaysPerYear" value="365"/&gt;...&lt;/GameVariables&gt;.
    /// </summary>
    public static class GameVariables
    {
        /// <summary>
        /// The data file, relative to the streaming assets folder.
        /// </summary>
        public const string DATA_FILE = "BaseGame/Data/GameVariables.xml";

        private static Dictionary<string, string> values;

        /// <summary>
        /// The text value of the variable; a name missing from the data file asserts.
        /// </summary>
        public static string Get(string name)
        {
            if (values == null)
            {
                values = Load(Application.streamingAssetsPath + "/" + DATA_FILE);
            }

            string value;
            Assertion.Assert(values.TryGetValue(name, out value), "Game variable not found: " + name);
            return value;
        }

        private static Dictionary<string, string> Load(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);

            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node.Name == "Entry")
                {
                    loaded[node.Attributes["name"].Value] = node.Attributes["value"].Value;
                }
            }
            return loaded;
        }
    }
}
