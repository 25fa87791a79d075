using Common.Query;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The school seal editor of the new-school screen: holds the school data being made and
	/// shows it on its seal.
	/// </summary>
	public class CustomLogoDisplay : MonoBehaviour
	{
		[SerializeField]
		private SealDisplay sealDisplay;
		[SerializeField]
		private SchoolNamesManager namesManager;

		private readonly SchoolData schoolData = new SchoolData();

		private void Awake()
		{
			Assertion.AssertNotNull(sealDisplay);
			Assertion.AssertNotNull(namesManager);
		}

		public SchoolData SchoolData
		{
			get { return schoolData; }
		}

		public string SchoolName
		{
			get { return schoolData.Name; }
		}

		/// <summary>
		/// A random name, random colours and random icons; the motto is kept.
		/// </summary>
		public void Randomize()
		{
			schoolData.Name = namesManager.GetRandom();
			schoolData.PrimaryColor = RandomColor();
			schoolData.PrimaryHighlightColor = RandomColor();
			schoolData.SecondaryColor = RandomColor();
			schoolData.SecondaryHighlightColor = RandomColor();

			int iconCount = QuerySystem.Query<int>("GetSealIconCount");
			for (int i = 0; i < schoolData.Icons.Length; ++i)
			{
				schoolData.Icons[i] = Random.Range(0, iconCount);
			}

			sealDisplay.UpdateDisplay(schoolData);
		}

		/// <summary>
		/// For the name field's edit event.
		/// </summary>
		public void SetName(string name)
		{
			schoolData.Name = name;
			sealDisplay.SetName(name);
		}

		/// <summary>
		/// For the motto field's edit event.
		/// </summary>
		public void SetMotto(string motto)
		{
			schoolData.Motto = motto;
			sealDisplay.SetMotto(motto);
		}

		private static Color RandomColor()
		{
			return new Color(Random.value, Random.value, Random.value, 1.0f);
		}
	}
}
