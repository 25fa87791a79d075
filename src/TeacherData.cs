/*
 * Holds one teacher's identity, appearance ids, degree, subject abilities and salary, and writes
 * them to and reads them from XML. Gender and Degree are derived from their integer indexes inside
 * the index setters. Code must therefore set GenderIndex and DegreeIndex, and a new instance has
 * neither derived value until it does. The degree fixes the point range an ability may roll in,
 * and FixSalary turns the rolled points into a yearly salary. The sprite sets are attached at
 * display time from the ids.
 */
using System.Xml;
using UnityEngine;

namespace Game
{
	[System.Serializable]
	internal class TeacherData : IAcademiaSerializable
	{
		private bool isUnique;
		private string name;

		private Gender gender;
		private int genderIndex;
		private string headId;
		private string faceId;
		private string bodyId;

		private TeacherDegree degree;
		private int degreeIndex;

		private int yearlySalary;

		private string teachingStyle;

		private System.Collections.Generic.List<TeacherAbility> abilities
			= new System.Collections.Generic.List<TeacherAbility>();

		private const int BASE_SALARY_STAT_PER_POINT = 5;

		private static readonly Common.IntGameVariable DAYS_PER_YEAR = new Common.IntGameVariable("DaysPerYear");

		private CharacterSpriteSet headSet = null;
		private CharacterSpriteSet faceSet = null;
		private CharacterSpriteSet bodySet = null;

		private static readonly InstanceWriter TEACHER_DATA_WRITER = new InstanceWriter(typeof(TeacherData));
		private static readonly InstanceWriter TEACHER_ABILITY_WRITER = new InstanceWriter(typeof(TeacherAbility));

		private static readonly InstanceLoader TEACHER_DATA_LOADER = new InstanceLoader(typeof(TeacherData));
		private static readonly InstanceLoader TEACHER_ABILITY_LOADER = new InstanceLoader(typeof(TeacherAbility));

		[Persist(false)]
		public bool IsUnique
		{
			get
			{
				return this.isUnique;
			}
			set
			{
				this.isUnique = value;
			}
		}

		[Persist]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public Gender Gender
		{
			get
			{
				return this.gender;
			}
		}

		[Persist(0)]
        public int GenderIndex {
			get {
				return this.genderIndex;
			}
			set {
				this.genderIndex = value;
				// Keeps the derived gender in step with the index.
				this.gender = Gender.Convert(this.genderIndex);
			}
		}

		[Persist]
		public string HeadId
		{
			get
			{
				return this.headId;
			}
			set
			{
				this.headId = value;
			}
		}

		[Persist]
		public string FaceId
		{
			get
			{
				return this.faceId;
			}
			set
			{
				this.faceId = value;
			}
		}

		[Persist]
		public string BodyId
		{
			get
			{
				return this.bodyId;
			}
			set
			{
				this.bodyId = value;
			}
		}

		public TeacherDegree Degree
		{
			get
			{
				return this.degree;
			}
		}

		[Persist(1)]
		public int DegreeIndex
		{
			get
			{
				return this.degreeIndex;
			}
			set
			{
				this.degreeIndex = value;
				this.degree = TeacherDegree.Convert(this.degreeIndex);
			}
		}

		/// <summary>
		/// Expects a roll from 0 to 99. Rolls 0 to 50 give Bachelors (51 values), 51 to 80 give
		/// Masters (30 values), and 81 and up give Doctorate; for example, 80 gives Masters and 81
		/// gives Doctorate.
		/// </summary>
		public void RandomizeDegree(int randomValue)
		{
			if (randomValue <= 50)
			{
				this.DegreeIndex = TeacherDegree.BACHELORS.IntValue;
			}
			else if (randomValue <= 80)
			{
				this.DegreeIndex = TeacherDegree.MASTERS.IntValue;
			}
			else
			{
				this.DegreeIndex = TeacherDegree.DOCTORATE.IntValue;
			}
		}

		[Persist(0)]
		public int YearlySalary
		{
			get
			{
				return this.yearlySalary;
			}
			set
			{
				this.yearlySalary = value;
			}
		}

		/// <summary>
		/// Integer division truncates: 4500 a year over 365 days gives 12 a day, and a DaysPerYear
		/// of zero throws.
		/// </summary>
		public int DailySalary
		{
			get
			{
				return this.yearlySalary / DAYS_PER_YEAR.Value;
			}
		}

		/// <summary>
		/// Sums each ability's stat salary, floors the total once and multiplies it by 100. For
		/// example, six abilities at 50 points each give 7.5 apiece, 45 in all, so the salary is
		/// 4500; with no abilities it becomes 0.
		/// </summary>
		public void FixSalary()
		{
			float salary = 0;

			foreach (TeacherAbility ability in this.abilities)
			{
				salary += GetStatSalary(ability.Points);
			}

			this.yearlySalary = Mathf.FloorToInt(salary) * 100;
		}

		/// <summary>
		/// Grows exponentially with the exponent points/50: 5 at 0 points, 7.5 at 50 and 11.25 at
		/// 100.
		/// </summary>
		private static float GetStatSalary(int points)
		{
			return BASE_SALARY_STAT_PER_POINT * Mathf.Pow(1.5f, points * .02f);
		}

		[Persist]
		public string TeachingStyle
		{
			get
			{
				return this.teachingStyle;
			}
			set
			{
				this.teachingStyle = value;
			}
		}

		/// <summary>
		/// The setter swaps in a new list object, so references taken to the old list no longer see
		/// changes.
		/// </summary>
		public System.Collections.Generic.List<TeacherAbility> Abilities
		{
			get
			{
				return this.abilities;
			}
			set
			{
				this.abilities = value;
			}
		}

		/// <summary>
		/// Lowest allowed roll for the current degree: Bachelors 10, Masters 51, Doctorate 76, and
		/// 0 for anything else, including no degree set. MaxPoints below gives the matching upper
		/// ends of 50, 75 and 100.
		/// </summary>
		public int MinPoints
		{
			get
			{
				if (this.degree == TeacherDegree.BACHELORS)
				{
					return 10;
				}
				else if (this.degree == TeacherDegree.MASTERS)
				{
					return 51;
				}
				else if (this.degree == TeacherDegree.DOCTORATE)
				{
					return 76;
				}
				else
				{
					return 0;
				}
			}
		}

		public int MaxPoints
		{
			get
			{
				if (this.degree == TeacherDegree.BACHELORS)
				{
					return 50;
				}
				else if (this.degree == TeacherDegree.MASTERS)
				{
					return 75;
				}
				else if (this.degree == TeacherDegree.DOCTORATE)
				{
					return 100;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// These carry no Persist attribute; TeacherThumbnailDisplay.UpdateView looks them up again
		/// from the ids.
		/// </summary>
		public CharacterSpriteSet HeadSet {
			get {
				return this.headSet;
			}
			set {
				this.headSet = value;
			}
		}

		public CharacterSpriteSet FaceSet {
			get {
				return this.faceSet;
			}
			set {
				this.faceSet = value;
			}
		}

		public CharacterSpriteSet BodySet {
			get {
				return this.bodySet;
			}
			set {
				this.bodySet = value;
			}
		}

		#region IAcademiaSerializable implementation

		/// <summary>
		/// Writes the property values, then each ability as a nested element inside the same
		/// teacher element. Deserialize reads this shape back.
		/// </summary>
		public void Serialize(System.Xml.XmlWriter writer)
		{
			TEACHER_DATA_WRITER.Start(writer);
			TEACHER_DATA_WRITER.WriteProperties(writer, this);

			for (int i = 0; i < this.abilities.Count; ++i)
			{
				TEACHER_ABILITY_WRITER.Write(writer, this.abilities[i]);
			}

			TEACHER_DATA_WRITER.End(writer);
		}

		public void Deserialize(Common.Xml.SimpleXmlNode node)
		{
			TEACHER_DATA_LOADER.Load(node, this);

			// Clears first so that loading into an instance that already has abilities does not
			// add duplicates. Only children tagged TeacherAbility become abilities, kept in
			// document order.
			this.abilities.Clear();

			for (int i = 0; i < node.Children.Count; ++i)
			{
				Common.Xml.SimpleXmlNode abilityNode = node.Children[i];
				if (abilityNode.TagName == "TeacherAbility")
				{
					TeacherAbility ability = new TeacherAbility();
					TEACHER_ABILITY_LOADER.Load(abilityNode, ability);
					this.abilities.Add(ability);
				}
			}
		}
		#endregion

	}
}
