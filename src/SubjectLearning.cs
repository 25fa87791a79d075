/*
 * Per-character store of learning points keyed by subject id. Subjects are added once and
 * duplicates are ignored, points accumulate through AddPoints, and ResetStates zeroes every
 * subject's points but keeps the subjects. State is saved as a SubjectLearning element with one
 * SubjectLearningData child per subject, and loaded back by keying each child by its subject.
 */
using Common;
using Common.Xml;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game
{
	public class SubjectLearning : AcademiaComponent
	{
		private Dictionary<string, SubjectLearningData> dataMap =
			new Dictionary<string, SubjectLearningData>();

		private InstanceWriter learningWriter = new InstanceWriter(typeof(SubjectLearning));
		private InstanceWriter learningDataWriter = new InstanceWriter(typeof(SubjectLearningData));
		private InstanceLoader learningLoader = new InstanceLoader(typeof(SubjectLearning));
		private InstanceLoader learningDataLoader = new InstanceLoader(typeof(SubjectLearningData));

		public override void ResetStates()
		{
			base.ResetStates();
			ResetLearning();
		}

		public void AddSubject(string subjectId)
		{
			if (dataMap.ContainsKey(subjectId))
			{
				return;
			}

			dataMap[subjectId] = new SubjectLearningData(subjectId);
		}

		public void AddPoints(string subjectId, float pointAmount)
		{
			// The id must have been registered by AddSubject, otherwise the assertion fails.
			SubjectLearningData data = dataMap.Find(subjectId);
			Assertion.AssertNotNull(data);

			data.Add(pointAmount);
		}

		public string GetRandomSubject()
		{
			// Picks uniformly among registered subjects; integer Range excludes its upper bound,
			// so indexes run from 0 to Count-1. With no subjects, ElementAt(0) throws.
			return dataMap.Keys.ElementAt(UnityEngine.Random.Range(0, dataMap.Count));
		}

		public SubjectLearningData GetLearningData(string subjectName)
		{
			return dataMap.Find(subjectName);
		}

		public IEnumerable<SubjectLearningData> Subjects
		{
			get
			{
				return dataMap.Values;
			}
		}

		public int Count
		{
			get
			{
				return dataMap.Count;
			}
		}

		public void ResetLearning()
		{
			foreach (KeyValuePair<string, SubjectLearningData> pair in dataMap)
			{
				pair.Value.Points = 0;
			}
		}

		public override void Serialize(XmlWriter writer)
		{
			learningWriter.Start(writer);
			learningWriter.WriteProperties(writer, this);

			foreach (KeyValuePair<string, SubjectLearningData> pair in dataMap)
			{
				learningDataWriter.Write(writer, pair.Value);
			}

			learningWriter.End(writer);
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			Assertion.Assert(node.TagName.Equals("SubjectLearning"));
			learningLoader.Load(node, this);

			foreach (SimpleXmlNode childNode in node.Children)
			{
				if ("SubjectLearningData".EqualsString(childNode.TagName))
				{
					SubjectLearningData data = new SubjectLearningData();
					learningDataLoader.Load(childNode, data);

					// A loaded child adds or replaces its subject's entry, and subjects already
					// present but absent from the save are kept.
					dataMap[data.Subject] = data;
				}
			}
		}
	}
}
