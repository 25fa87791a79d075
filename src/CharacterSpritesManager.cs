/*
 * Builds a catalogue of character sprite sets from XML text assets and serves it through two query
 * resolvers. Awake parses every assigned file into a list kept in file and node order and into a
 * map by id, then registers the resolvers. The static helpers wrap the QuerySystem round trip, so
 * callers never touch this component. Both resolvers exist only between Awake and OnDestroy, so
 * queries made outside that window are not answered here.
 */
using System.Collections.Generic;
using Common.Query;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Reads the character sprite sets at Awake from its files, each
    /// &lt;CharacterSpriteSets&gt;&lt;SpriteSet id="" part="Head|Face|Body" type="" gender=""
    /// source="" down="" up="" right="" blinkDown="" /&gt;&lt;/CharacterSpriteSets&gt;, and hands them
    /// out by id or at random by part, type and gender.
    /// </summary>
    public class CharacterSpritesManager : MonoBehaviour
    {
        [SerializeField]
        private TextAsset[] spriteSetFiles = null;

        /// <summary>
        /// Every parsed set in file order, searched by ResolveRandomSet; unlike setMap it keeps
        /// every set that shares an id.
        /// </summary>
        private readonly List<CharacterSpriteSet> sets = new List<CharacterSpriteSet>();
        private readonly Dictionary<string, CharacterSpriteSet> setMap = new Dictionary<string, CharacterSpriteSet>();
        /// <summary>
        /// Scratch list reused by each random pick to avoid allocating, and cleared at the start of
        /// every call.
        /// </summary>
        private readonly List<CharacterSpriteSet> candidates = new List<CharacterSpriteSet>();

        private void Awake()
        {
            // Files are parsed in array order, so a later file's set replaces an earlier one with
            // the same id in setMap.
            for (int i = 0; i < spriteSetFiles.Length; ++i)
            {
                Parse(spriteSetFiles[i].text);
            }

            QuerySystem.RegisterResolver(QueryIds.GET_NEW_CHARACTER_SPRITE_SET, request => {
                return ResolveRandomSet((string)request.GetParameter("Part"),
                    (string)request.GetParameter("Type"), (string)request.GetParameter("Gender"));
            });
            QuerySystem.RegisterResolver(QueryIds.GET_CHARACTER_SPRITE_SET, request => {
                return setMap.Find((string)request.GetParameter("ID"));
            });
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver(QueryIds.GET_NEW_CHARACTER_SPRITE_SET);
            QuerySystem.RemoveResolver(QueryIds.GET_CHARACTER_SPRITE_SET);
        }

        private void Parse(string xml)
        {
            SimpleXmlNode root = new SimpleXmlReader().Read(xml).FindFirstNodeInChildren("CharacterSpriteSets");
            // Every child of the root is read as a sprite set, whatever its element name.
            for (int i = 0; i < root.Children.Count; ++i)
            {
                SimpleXmlNode node = root.Children[i];
                CharacterSpriteSet set = new CharacterSpriteSet(node.GetAttribute("id"), node.GetAttribute("part"),
                    node.GetAttribute("type"), node.GetAttribute("gender"), node.GetAttribute("source"));
                set.DownSpriteId = node.GetAttribute("down");
                set.UpSpriteId = node.GetAttribute("up");
                set.RightSpriteId = node.GetAttribute("right");
                set.BlinkDownSpriteId = node.GetAttribute("blinkDown");
                sets.Add(set);
                // A repeated id overwrites the map entry, yet both sets stay in the list and can
                // still be picked at random.
                setMap[set.Id] = set;
            }
        }

        /// <summary>
        /// Every matching set is equally likely; there must be one.
        /// </summary>
        private CharacterSpriteSet ResolveRandomSet(string part, string type, string gender)
        {
            candidates.Clear();
            for (int i = 0; i < sets.Count; ++i)
            {
                CharacterSpriteSet set = sets[i];
                // Matching is exact, case-sensitive string equality on all three fields.
                if (set.Part == part && set.Type == type && set.Gender == gender)
                {
                    candidates.Add(set);
                }
            }
            // With no match this throws before the empty list is indexed.
            Assertion.Assert(candidates.Count > 0, "No sprite set for " + part + " " + type + " " + gender);
            // Unity's integer Random.Range excludes the maximum: with 3 candidates it yields 0, 1
            // or 2, each with one chance in three.
            return candidates[Random.Range(0, candidates.Count)];
        }

        /// <summary>
        /// A random set of the part ("Head", "Face" or "Body"), character type and gender id.
        /// </summary>
        public static CharacterSpriteSet GetNewCharacterSpriteSet(string part, string type, string gender)
        {
            IQueryRequest request = QuerySystem.Start(QueryIds.GET_NEW_CHARACTER_SPRITE_SET);
            request.AddParameter("Part", part);
            request.AddParameter("Type", type);
            request.AddParameter("Gender", gender);
            return QuerySystem.Complete<CharacterSpriteSet>(request);
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public static CharacterSpriteSet GetCharacterSpriteSet(string id)
        {
            IQueryRequest request = QuerySystem.Start(QueryIds.GET_CHARACTER_SPRITE_SET);
            request.AddParameter("ID", id);
            return QuerySystem.Complete<CharacterSpriteSet>(request);
        }
    }
}
