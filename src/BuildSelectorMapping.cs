/*
 * Loads build selector entries from an XML file under the streaming assets folder at Awake. Each
 * Entry element becomes a BuildSelectorObject, and every tag seen is collected into an ordered
 * list that holds each tag once. Awake then registers QuerySystem resolvers so other code can
 * fetch all selectors, the selectors of one category, the tag list, or a count of selectors with a
 * given tag in a category. The static methods at the end are the caller side of those same
 * queries. Category lists are built on first request and cached in categoryMap, and OnDestroy
 * removes each resolver that Awake registered.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Common.Xml;
using System.IO;
using Common.Signal;
using Common.Query;
using Common.Utils;

namespace Game
{

	internal class BuildSelectorMapping : MonoBehaviour
	{
		public const string BUILD = "Build";
		public const string OBJECTS = "Objects";
		public const string LAYOUT = "Layout";
		public const string ZONES = "Zones";
		public const string HIRE_STAFF = "HireStaff";

		private List<BuildSelectorObject> buildSelectorObjects = new List<BuildSelectorObject>();
		/// <summary>
		/// Tags in first-seen order across all entries; AddToUniqueTags keeps each value once.
		/// </summary>
		private List<string> uniqueTags = new List<string>();
		/// <summary>
		/// Maps a category name to its selectors and is filled lazily by
		/// GetBuildSelectorsByCategory; once stored, a list is returned as is on later calls.
		/// </summary>
		private Dictionary<string, SimpleList<BuildSelectorObject>> categoryMap = new Dictionary<string, SimpleList<BuildSelectorObject>>();

		/// <summary>
		/// Subfolder under streaming assets; the mapping is read from
		/// streamingAssetsPath/streamingRoot/Data/BuildSelectorMapping.xml.
		/// </summary>
		[SerializeField]
		private string streamingRoot;
		private string rootFolder;

		void Awake()
		{
			string streamingAssets = Application.streamingAssetsPath;
			string filePath = streamingAssets + "/" + streamingRoot + "/Data/BuildSelectorMapping.xml";

			// The read is synchronous, and File.ReadAllText throws if the file is missing, which
			// ends Awake before any resolver is registered.
			string fileText = File.ReadAllText(filePath);
			Parse(fileText);

			QuerySystem.RegisterResolver("GetBuildSelector", delegate (IQueryRequest request)
			{
				string buildSelectorId = request.GetParameter("ID") as string;


				return null;

			});

			// Returns the live list that Parse fills rather than a copy.
			QuerySystem.RegisterResolver("GetBuildSelectors", delegate (IQueryRequest request)
			{

				return buildSelectorObjects;

			});
			QuerySystem.RegisterResolver("GetBuildSelectorsByCategory", delegate (IQueryRequest request)
			{

				string category = request.GetParameter("CATEGORY") as string;
				return GetBuildSelectorsByCategory(category);
			});

			QuerySystem.RegisterResolver("GetTabSelectors", delegate (IQueryRequest request)
			{
				return uniqueTags;
			});

			// The parameter keys must match the ones GetTabSelectorCountByTag adds: CATEGORY for
			// the category and Name for the tag.
			QuerySystem.RegisterResolver("GetTabSelectorCount", delegate (IQueryRequest request)
			{

				string category = request.GetParameter("CATEGORY") as string;
				string tag = request.GetParameter("Name") as string;
				return GetSelectorCountByTag(tag, category);
			});
		}

		private void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetBuildSelector");
			QuerySystem.RemoveResolver("GetBuildSelectors");
			QuerySystem.RemoveResolver("GetBuildSelectorsByCategory");
			QuerySystem.RemoveResolver("GetTabSelectors");
			QuerySystem.RemoveResolver("GetTabSelectorCount");
		}

		/// <summary>
		/// Reads only the Entry children of the first BuildSelectorMapping node. The id, inputMode
		/// and category attributes go to the constructor, and each other attribute replaces the
		/// object's default only when present, so a missing pushInputLayer leaves it true.
		/// </summary>
		private void Parse(string xmlText)
		{
			// Only this list is cleared here; uniqueTags and categoryMap keep whatever they
			// already hold.
			buildSelectorObjects.Clear();

			SimpleXmlReader simpleReader = new SimpleXmlReader();
			simpleReader.Read(xmlText);

			SimpleXmlNode rootNode = simpleReader.FindFirstNode("BuildSelectorMapping");
			for (int i = 0; i < rootNode.Children.Count; ++i)
			{
				SimpleXmlNode node = rootNode.Children[i];
				if ("Entry".Equals(node.TagName))
				{
					string selectorId = node.GetAttribute("id");
					string inputMode = node.GetAttribute("inputMode");
					string category = node.GetAttribute("category");
					BuildSelectorObject obj = new BuildSelectorObject(selectorId, inputMode, category);

					if (node.HasAttribute("name"))
					{
						obj.Name = node.GetAttribute("name");
					}
					if (node.HasAttribute("spriteId"))
					{
						obj.SpriteId = node.GetAttribute("spriteId");
					}
					if (node.HasAttribute("toggleOnSignal"))
					{
						obj.ToggleOnSignal = node.GetAttribute("toggleOnSignal");
					}
					if (node.HasAttribute("toggleOffSignal"))
					{
						obj.ToggleOffSignal = node.GetAttribute("toggleOffSignal");
					}
					if (node.HasAttribute("type"))
					{
						obj.Type = node.GetAttribute("type");
					}
					if (node.HasAttribute("pushInputLayer"))
					{
						obj.PushInputLayer = node.GetAttributeAsBool("pushInputLayer");
					}
					if (node.HasAttribute("enableSignal"))
					{
						obj.EnableSignal = node.GetAttribute("enableSignal");
					}
					if (node.HasAttribute("disableSignal"))
					{
						obj.DisableSignal = node.GetAttribute("disableSignal");
					}
					if (node.HasAttribute("tags"))
					{
						// Tags are replaced rather than merged, and each one is also recorded in
						// uniqueTags.
						obj.Tags = ConvertTags(node.GetAttribute("tags"));
						foreach (string tag in obj.Tags)
						{
							AddToUniqueTags(tag);
						}
					}
					buildSelectorObjects.Add(obj);
				}
			}

		}

		/// <summary>
		/// Splits on commas and trims each token, so "a, b" gives a and b; empty tokens are kept,
		/// so "a,,b" gives a, an empty string and b.
		/// </summary>
		private List<string> ConvertTags(string value)
		{
			string[] tokens = value.Split(',');
			List<string> result = new List<string>();
			for (int i = 0; i < tokens.Length; ++i)
			{
				result.Add(tokens[i].Trim());
			}
			return result;
		}

		private void AddToUniqueTags(string value)
		{
			if (uniqueTags.Contains(value))
			{
				return;
			}
			uniqueTags.Add(value);
		}

		/// <summary>
		/// Returns the cached list for a category if there is one. Otherwise it scans all selectors
		/// in load order, stores the result even when it is empty, and returns it, so every caller
		/// shares the same list instance.
		/// </summary>
		private SimpleList<BuildSelectorObject> GetBuildSelectorsByCategory(string category)
		{
			SimpleList<BuildSelectorObject> cached = categoryMap.Find(category);
			if (cached != null)
			{
				return cached;
			}

			cached = new SimpleList<BuildSelectorObject>();

			foreach (BuildSelectorObject sel in buildSelectorObjects)
			{
				if (sel.Category == category)
				{
					cached.Add(sel);
				}
			}
			categoryMap[category] = cached;

			return cached;
		}

		/// <summary>
		/// Counts the selectors in the category whose Tags hold the tag exactly; for example,
		/// selectors tagged [Desk], [Desk, Chair] and [Chair] give 2 for Desk.
		/// </summary>
		private int GetSelectorCountByTag(string tag, string category)
		{
			SimpleList<BuildSelectorObject> items = GetBuildSelectorsByCategory(category);

			int result = 0;

			foreach (BuildSelectorObject item in items)
			{
				if (item.Tags.Contains(tag))
				{
					++result;
				}
			}

			return result;
		}

		/// <summary>
		/// Each static wrapper starts a named request, adds the parameters its resolver reads, and
		/// completes it with the expected result type; they only resolve while an instance of this
		/// component has registered its resolvers.
		/// </summary>
		public static List<BuildSelectorObject> GetBuildSelectors()
		{
			IQueryRequest request = QuerySystem.Start("GetBuildSelectors");
			return QuerySystem.Complete<List<BuildSelectorObject>>(request);
		}
		public static SimpleList<BuildSelectorObject> GetBuildSelectors(string category)
		{
			IQueryRequest request = QuerySystem.Start("GetBuildSelectorsByCategory");
			request.AddParameter("CATEGORY", category);
			return QuerySystem.Complete<SimpleList<BuildSelectorObject>>(request);
		}

		public static List<string> GetTabSelectors()
		{
			IQueryRequest request = QuerySystem.Start("GetTabSelectors");
			return QuerySystem.Complete<List<string>>(request);
		}

		public static int GetTabSelectorCountByTag(string tag, string category)
		{
			IQueryRequest request = QuerySystem.Start("GetTabSelectorCount");
			request.AddParameter("CATEGORY", category);
			request.AddParameter("Name", tag);

			return QuerySystem.Complete<int>(request);
		}
	}

}
