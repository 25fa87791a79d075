/*
 * Loads name lists from an XML file in streaming assets and hands out random full names that are
 * not repeated. Awake parses the file into lists keyed by first, last and full name. It also
 * registers a query resolver, which other code reaches through the static GetRandomNameByGender.
 * Each issued name goes into usedNames, which is saved and loaded with the game and emptied on the
 * clear-all signal.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

using Common;
using Common.Query;
using Common.Xml;
using Common.Signal;
using Common.Utils;

using UnityEngine;

namespace Game{

	/// <summary>
	/// One entry from the names file: its text, the list it came from, and its gender, which is
	/// "None" when the entry has no gender attribute.
	/// </summary>
	class NameData{

		string name;
		string type;
		string gender;

		public string Name{
			get{
				return name;
			}
			set{
				name = value;
			}
		}

		public string Type{
			get{
				return type;
			}
			set{
				type = value;
			}
		}

		public string Gender{
			get{
				return gender;
			}
			set{
				gender = value;
			}
		}
	}

	class NamesPool : AcademiaComponent{

		/// <summary>
		/// Folder under streaming assets that holds Data/NamesPool.xml.
		/// </summary>
		[SerializeField] string streamingRoot;
		string rootFolder;

		const string FIRST_NAMES = "FirstNames";
		const string LAST_NAMES = "LastNames";
		const string FULL_NAMES = "FullNames";

		const string FIRST_NAME = "FirstName";
		const string LAST_NAME = "LastName";
		const string FULL_NAME = "FullName";

		const string USED_NAMES = "UsedNames";
		const string ENTRY = "Entry";
		const string NAME = "Name";

		/// <summary>
		/// Every name handed out so far; IsUnique searches it linearly.
		/// </summary>
		List<string> usedNames = new List<string>();
		/// <summary>
		/// Parsed names keyed by FIRST_NAME, LAST_NAME or FULL_NAME.
		/// </summary>
		Dictionary<string, SimpleList<NameData>> nameMap = new Dictionary<string, SimpleList<NameData>>();

		void Awake(){
			// The file is read synchronously here, so the name lists are ready before any query is
			// answered.
			string path = Application.streamingAssetsPath + "/" + streamingRoot + "/Data/NamesPool.xml";
			string xmlText = File.ReadAllText(path);

			Parse(xmlText);

			GameSignals.CLEAR_ALL.AddListener(OnClearAll);

			// Requests go through the query system, so callers need no reference to this
			// component.
			QuerySystem.RegisterResolver("GetRandomNameByGender", (request) => {
				string gender = (string)request.GetParameter("Gender");
				return GetFullNameByGender(gender);
			});
		}

		void OnDestroy(){
			GameSignals.CLEAR_ALL.RemoveListener(OnClearAll);
			QuerySystem.RemoveResolver("GetRandomNameByGender");
		}

		bool IsUnique(string name){
			return !usedNames.Contains(name);
		}

		string GetFullName(){
			string fullName = string.Empty;
			bool unique = false;
			// Each pass draws a fresh name, and a name is returned only when it is absent from
			// usedNames.
			while(!unique){
				// Range(0, 100) yields 0 to 99, so values below 50 pick the first-plus-last form
				// about half the time, and the rest pick a ready-made full name.
				int rand = UnityEngine.Random.Range(0, 100);
				if(rand < 50){
					string first = ResolveName(FIRST_NAME);
					string last = ResolveName(LAST_NAME);
					fullName = string.Format("{0} {1}", first, last);
				}
				else{
					fullName = ResolveName(FULL_NAME);
				}
				unique = IsUnique(fullName);
			}
			usedNames.Add(fullName);
			return fullName;
		}

		string GetFullNameByGender(string gender){
			string fullName = string.Empty;
			bool unique = false;
			while(!unique){
				int rand = UnityEngine.Random.Range(0, 100);
				if(rand < 50){
					string first = ResolveNameByGender(FIRST_NAME, gender);
					// Last names are drawn without regard to gender.
					string last = ResolveName(LAST_NAME);
					// The parts are trimmed here, unlike in GetFullName, so stray spaces from the
					// file do not end up inside the name.
					fullName = first.Trim() + " " + last.Trim();
				}
				else{
					fullName = ResolveNameByGender(FULL_NAME, gender);
				}
				unique = IsUnique(fullName);
			}
			usedNames.Add(fullName);
			return fullName;
		}

		/// <summary>
		/// Returns the name of a uniformly random entry in the list for type; that list must
		/// already have been parsed.
		/// </summary>
		string ResolveName(string type){
			var nameList = DictionaryExtensions.Find(nameMap, type);
			Assertion.AssertNotNull(nameList);
			int index =  UnityEngine.Random.Range(0, nameList.Count);
			return nameList[index].Name;
		}

		string ResolveNameByGender(string type, string gender){
			string name = string.Empty;
			var nameList = DictionaryExtensions.Find(nameMap, type);
			Assertion.AssertNotNull(nameList);

			// Draws up to 1000 random entries and returns the first whose gender matches exactly.
			// Entries without a gender carry "None" and match only that value.
			for(int i = 0; i < 1000; ++i){
				int index = UnityEngine.Random.Range(0, nameList.Count);
				NameData data = nameList[index];
				if(gender == data.Gender){
					return data.Name;
				}
			}

			Assertion.Assert(false, "Can't find a name to use");
			return null;
		}

		/// <summary>
		/// Expects a NamesPool root with FirstNames, LastNames and FullNames children; each child
		/// becomes one list in nameMap.
		/// </summary>
		void Parse(string xmlText){
			SimpleXmlReader reader = new SimpleXmlReader();
			SimpleXmlNode rootNode = reader.Read(xmlText).FindFirstNodeInChildren("NamesPool");

			SimpleXmlNode firstNamesNode = rootNode.FindFirstNodeInChildren(FIRST_NAMES);
			TraverseNames(firstNamesNode, FIRST_NAME);

			SimpleXmlNode lastNamesNode = rootNode.FindFirstNodeInChildren(LAST_NAMES);
			TraverseNames(lastNamesNode, LAST_NAME);

			SimpleXmlNode fullNamesNode = rootNode.FindFirstNodeInChildren(FULL_NAMES);
			TraverseNames(fullNamesNode, FULL_NAME);
		}

		void TraverseNames(SimpleXmlNode node, string type){
			SimpleList<NameData> list = new SimpleList<NameData>();
			for(int i = 0; i < node.Children.Count; ++i){
				SimpleXmlNode child = node.Children[i];
				// Only Entry children are read; any other tags are skipped.
				if(ENTRY.Equals(child.TagName)){
					string name = child.GetAttribute("name");
					NameData data = new NameData();
					data.Name = name;
					data.Type = type;
					if(child.HasAttribute("gender")){
						string gender = child.GetAttribute("gender");
						data.Gender = gender;
					}
					else{
						data.Gender = "None";
					}
					list.Add(data);
				}
			}
			// Assigning by key replaces any earlier list of the same type.
			nameMap[type] = list;
		}

		/// <summary>
		/// Sends a GetRandomNameByGender query carrying the gender and returns the string the
		/// resolver gives back.
		/// </summary>
		public static string GetRandomNameByGender(string gender){
			var request = QuerySystem.Start("GetRandomNameByGender");
			request.AddParameter("Gender", gender);
			return QuerySystem.Complete<string>(request);
		}

		/// <summary>
		/// Forgets every issued name, so names can repeat after a clear-all.
		/// </summary>
		public void OnClearAll(ISignalParameters parameters){
			usedNames.Clear();
		}

		/// <summary>
		/// After the base data, writes a UsedNames element with one Entry per issued name, the text
		/// in its Name attribute.
		/// </summary>
		public override void Serialize(XmlWriter writer){
			base.Serialize(writer);
			writer.WriteStartElement(USED_NAMES);
			for(int i = 0; i < usedNames.Count; ++i){
				writer.WriteStartElement(ENTRY);
				writer.WriteAttributeString(NAME, usedNames[i]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		public override void Deserialize(SimpleXmlNode node){
			base.Deserialize(node);
			SimpleXmlNode usedNamesNode = node.FindFirstNodeInChildren(USED_NAMES);
			// A save without UsedNames leaves the list unchanged.
			if(usedNamesNode != null){
				LoadUsedNames(usedNamesNode);
			}
		}

		/// <summary>
		/// Appends to usedNames without clearing it first, so names already issued in this session
		/// are kept.
		/// </summary>
		void LoadUsedNames(SimpleXmlNode node){
			for(int i = 0; i < node.Children.Count; ++i){
				SimpleXmlNode child = node.Children[i];
				if(ENTRY == child.TagName){
					usedNames.Add(child.GetAttribute(NAME));
				}
			}
		}
	}
}
