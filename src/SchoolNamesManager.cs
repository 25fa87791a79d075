/*
 * Loads school names from an XML text asset into a list once, then returns a random entry on each
 * request.
 */
using System;
using Common.Utils;
using Common.Xml;

using UnityEngine;

namespace Game
{
	public class SchoolNamesManager : AcademiaComponent
	{
		[SerializeField] private TextAsset namesXml;
		private SimpleList<string> schoolNames = new SimpleList<string>();


		private void Awake()
		{
			Assertion.AssertNotNull(namesXml);
         
			Parse();
		}
      
      
		private void Parse()
		{
			// Once names exist, parsing is skipped, so Awake and GetRandom together parse the file
			// only once as long as it yields at least one entry.
			if (schoolNames.Count > 0)
				return;
         
			SimpleXmlReader reader = new SimpleXmlReader();
			SimpleXmlNode namesXmlNode = reader.Read(namesXml.text).FindFirstNodeInChildren("SchoolNames");

			for (int i = 0; i < namesXmlNode.Children.Count; ++i)
			{
				SimpleXmlNode entryNode = namesXmlNode.Children[i];
				// Only children tagged "Entry" contribute, each through its "name" attribute.
				if (entryNode.TagName != "Entry")
					continue;
				
				schoolNames.Add(entryNode.GetAttribute("name"));
			}
		}
      
      
		public string GetRandom()
		{
			Parse();
         
			// The integer Range excludes its upper bound, so with 3 names the index is 0, 1 or 2.
			return schoolNames[UnityEngine.Random.Range(0, schoolNames.Count)];
		}
	}
}
