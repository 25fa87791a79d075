/*
 * Maps tile item ids to image path entries read from XML. Awake reads TileSpriteMapping.xml under
 * the configured streaming root and resolves entry paths against the streaming assets folder. Each
 * PARSE_TILE_SPRITE_MAPPING signal parses another file against its own base folder. The map is
 * cleared only in Awake, so later entries with an existing id replace earlier ones. Lookups go
 * through the "GetTileStreamingPath" query or GetStreamingPath.
 */
using Common;
using Common.Signal;
using Common.Xml;
using System.Collections.Generic;
using System.IO;
using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Immutable record of one mapping entry: its id, the combined file path, and the pack flag.
    /// </summary>
    public class TexturePathEntry
    {
        private readonly string id;
        private readonly string path;
        private readonly bool pack;

        public TexturePathEntry(string id, string path, bool pack)
        {
            this.id = id;
            this.path = path;
            this.pack = pack;
        }

        public string Id => id;
        public string Path => path;
        public bool Pack => pack;
    }

    internal class TileSpriteMapping : MonoBehaviour
    {
        [SerializeField]
        private string streamingRoot = null;

        private string rootFolder;
    
        private const string PACK = "pack";
        private readonly Dictionary<string, TexturePathEntry> map = new Dictionary<string, TexturePathEntry>();

        private void Awake()
        {
            string xmlFilePath = Application.streamingAssetsPath + "/" + streamingRoot + "/Data/TileSpriteMapping.xml";
            string xmlText = File.ReadAllText(xmlFilePath);
            map.Clear();
            Parse(xmlText, Application.streamingAssetsPath);

            QuerySystem.RegisterResolver("GetTileStreamingPath", request => {
                string id = request.GetParameter("ID") as string;
                // The Dictionary indexer throws KeyNotFoundException for an unknown id, whereas
                // GetStreamingPath returns null.
                return map[id];
            });

            GameSignals.PARSE_TILE_SPRITE_MAPPING.AddListener(Parse);
        }

        private void OnDestroy()
        {
            GameSignals.PARSE_TILE_SPRITE_MAPPING.RemoveListener(Parse);
            QuerySystem.RemoveResolver("GetTileStreamingPath");
        }

        public string GetStreamingPath(string id)
        {
            TexturePathEntry entry = map.Find(id);
            if(entry == null)
            {
                return null;
            }
            return entry.Path;
        }

        private void Parse(ISignalParameters parameters)
        {
            string xmlPath = parameters.GetParameter("XmlPath") as string;
            Assertion.AssertNotEmpty(xmlPath);
            string xmlText = File.ReadAllText(xmlPath);

            string baseFolder = parameters.GetParameter("BaseFolder") as string;
            Assertion.AssertNotEmpty(baseFolder);
            Parse(xmlText, baseFolder);
        }

        private void Parse(string xmlText, string baseFolder)
        {
            SimpleXmlReader reader = new SimpleXmlReader();
            SimpleXmlNode mapNode = reader.Read(xmlText).FindFirstNodeInChildren("TileSpriteMapping");

            for(int i = 0; i < mapNode.Children.Count; i++)
            {
                SimpleXmlNode tileNode = mapNode.Children[i];
                if("Entry".Equals(tileNode.TagName))
                { 
                    string id = tileNode.GetAttribute("id");

                    string value = tileNode.GetAttribute("streamingPath");
                    // Entry paths are relative to the base folder. For example, base "/data" and
                    // "Tiles/desk.png" combine to "/data/Tiles/desk.png".
                    string path = Path.Combine(baseFolder, value);
                
                    // The image file must exist when the mapping is parsed, not only when it is
                    // first rendered.
                    Assertion.Assert(File.Exists(path), string.Concat("File does not exist: ", path));

                    // An entry without a pack attribute counts as pack = true.
                    bool pack = true;
                    if(tileNode.ContainsAttribute(PACK))
                    {
                        pack = tileNode.GetAttributeAsBool(PACK);
                    }

                    // Assigning by id makes a duplicate id override the earlier entry instead of
                    // throwing.
                    map[id] = new TexturePathEntry(id, path, pack);
                }
            }
        }
        
        public IEnumerable<KeyValuePair<string, TexturePathEntry>> Entries => map;
    }
}
