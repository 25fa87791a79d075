/*
 * Reads TileItemTaskMapping.xml from the configured streaming-assets folder on Awake. It copies
 * price, effort per tile and optional water and electricity costs onto matching definitions in the
 * pool. Entries whose id the pool lacks are skipped.
 */
using System.IO;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
	class TileItemTaskMapping : MonoBehaviour
	{
		[SerializeField]
		private TileItemStaticDataPool dataPool;

		[SerializeField]
		private string streamingRoot;
		private string rootFolder;

		private const string WATER_COST = "waterCost";
		private const string ELECTRICITY_COST = "electricityCost";

		void Awake()
		{
			string path = Application.streamingAssetsPath + "/" + streamingRoot + "/Data/TileItemTaskMapping.xml";

			// The file is read synchronously; if it is missing, File.ReadAllText throws.
			string text = File.ReadAllText(path);
			Parse(text);
		}

		private void Parse(string xmlText)
		{
			var reader = new SimpleXmlReader();

			var xml = reader.Read(xmlText);
 			var root = xml.FindFirstNodeInChildren("TileItemTaskMapping");

			int childrenCount = root.Children.Count;
			for(int i = 0; i < childrenCount; ++i)
			{
				var child = root.Children[i];
				if("Entry" == (child.TagName))
				{
					string id = child.GetAttribute("id");
					if(dataPool.Contains(id))
					{
						TileItemStaticData data = dataPool.Find(id);
						SetData(data, child);
					}
				}
			}
		}

		private void SetData(TileItemStaticData data, SimpleXmlNode node)
		{
			// price and effortPerTile are read on every entry, while the two cost attributes leave
			// earlier values untouched when absent.
			data.SetPrice(node.GetAttributeAsInt("price"));
			data.EffortPerTile = node.GetAttributeAsFloat("effortPerTile");
			if (node.HasAttribute(WATER_COST)) 
			{
				data.SetWaterCost(node.GetAttributeAsInt(WATER_COST));
			}
			if (node.HasAttribute(ELECTRICITY_COST)) 
			{
				data.SetElectricityCost(node.GetAttributeAsInt(ELECTRICITY_COST));
			}
		}


	}
}
