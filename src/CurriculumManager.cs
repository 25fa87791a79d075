/*
 * Loads a curriculum XML file from streaming assets when the component wakes, turns each entry
 * element into a SubjectData record kept in a list, and lets Find search that list by id. Parsing
 * runs only in Awake, so a lookup made before Awake sees an empty list.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using Common.Xml;
using System;

namespace Game {
	[RequireComponent(typeof(Common.Signal.SignalIntegrityHandler))]
	internal class CurriculumManager : AcademiaComponent {
		[SerializeField]
		private string streamingRoot;

		private string rootFolder;

		private List<SubjectData> subjects = new List<SubjectData>();

		public CurriculumManager() {
		}

		void Awake() {
			// The path is built from the serialized streamingRoot. File.ReadAllText throws if the
			// file is missing, which ends Awake before any parsing.
			string filePath = Application.streamingAssetsPath + "/" + this.streamingRoot + "/Data/Curriculum.xml";
			string xmlText = File.ReadAllText(filePath);
			Parse(xmlText);
		}

		private void Parse(string xmlText) {
			// Clearing first means a second parse replaces the list instead of appending duplicate
			// subjects.
			subjects.Clear();

			SimpleXmlReader xmlReader = new SimpleXmlReader();
			SimpleXmlNode rootNode = xmlReader.Read(xmlText);
			SimpleXmlNode curriculumNode = rootNode.FindFirstNodeInChildren(Game.NodeName.CURRICULUM);
			for (int nodeIndex = 0; nodeIndex < curriculumNode.Children.Count; ++nodeIndex) {
				SimpleXmlNode childNode = curriculumNode.Children[nodeIndex];
				// Children with any other tag are skipped, so only entry elements become subjects.
				if (!Game.NodeName.ENTRY.Equals(childNode.TagName)) {
					continue;
				}

				string subjectId = childNode.GetAttribute(Game.NodeName.ID);
				int level = childNode.GetAttributeAsInt(Game.NodeName.LEVEL);
				bool freeTime = childNode.GetAttributeAsBool(Game.NodeName.FREE_TIME);
				bool mealTime = childNode.GetAttributeAsBool(Game.NodeName.MEAL_TIME);
				bool outdoor = childNode.GetAttributeAsBool(Game.NodeName.OUTDOOR);

				SubjectData subjectData = new SubjectData();
				subjectData.Id = subjectId;
				subjectData.Level = level;
				subjectData.FreeTime = freeTime;
				subjectData.MealTime = mealTime;
				subjectData.Outdoor = outdoor;

				this.subjects.Add(subjectData);
			}
		}

		/// <summary>
		/// The first subject with the id, or null when the curriculum has none.
		/// </summary>
		public SubjectData Find(string subjectId) {
			return subjects.Find(subject => subject.Id == subjectId);
		}
	}
}
