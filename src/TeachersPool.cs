/*
 * Owns the list of teachers offered for hire and serves it through the GetAvailableTeachers query,
 * whose resolver returns this same list object. Signals drive every change. A new game or a top-up
 * request fills the list toward MAX_TEACHERS, and a reroll replaces every offer. A hire removes
 * the hired teacher and appends a replacement of the same kind. generatedUniqueCharacters records
 * each unique name already produced so that character is not drawn again while recorded. Both
 * collections are saved and loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Query;

namespace Game
{
	internal class TeachersPool : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private UniqueTeachersPool uniquePool;

		private List<TeacherData> availableTeachers = new List<TeacherData>();
		/// <summary>
		/// Full names of unique characters already generated, whether still offered or hired. A
		/// name leaves the set only through GenerateNewTeachers, CLEAR_ALL or loading a save that
		/// contains the set.
		/// </summary>
		private HashSet<string> generatedUniqueCharacters = new HashSet<string>();

		private const int MAX_TEACHERS = 16;

		private static readonly Common.IntGameVariable MAX_UNIQUE_TEACHER = new Common.IntGameVariable("MaxUniqueTeachers");

		private const string GENERATED_UNIQUE_CHARACTERS = "GeneratedUniqueCharacters";

		protected override void Awake()
		{
			base.Awake();
			this.AddSignalListener(GameSignals.CLEAR_ALL, this.OnClearAll);
			this.AddSignalListener(GameSignals.NEW_GAME_LOADED, this.GenerateTeachers);
			this.AddSignalListener(GameSignals.GENERATE_TEACHERS_FOR_HIRE, this.GenerateTeachers);
			this.AddSignalListener(GameSignals.GENERATE_NEW_TEACHERS_FOR_HIRE, this.GenerateNewTeachers);

			this.AddSignalListener(GameSignals.TEACHER_HIRED, this.OnTeacherHired);

			QuerySystem.RegisterResolver("GetAvailableTeachers", this.ResolveAvailableTeachers);
		}

		private object ResolveAvailableTeachers(IQueryRequest request)
        {
			return this.availableTeachers;
        }

		protected override void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetAvailableTeachers");
		}

		private void OnClearAll(Common.Signal.ISignalParameters parameters)
		{
			this.availableTeachers.Clear();
			this.generatedUniqueCharacters.Clear();
		}

		/// <summary>
		/// Tops the list up to MAX_TEACHERS, asking for MaxUniqueTeachers of the new slots to be
		/// unique. For example, from an empty list with MaxUniqueTeachers at 2, it makes 14 generic
		/// teachers and 2 unique ones.
		/// </summary>
		private void GenerateTeachers(Common.Signal.ISignalParameters parameters)
		{
			if (this.availableTeachers.Count >= MAX_TEACHERS)
			{
				return;
			}

			int generateCount = MAX_TEACHERS - this.availableTeachers.Count;
			this.GenerateTeachers(generateCount - MAX_UNIQUE_TEACHER.Value, MAX_UNIQUE_TEACHER.Value);
		}

		/// <summary>
		/// A reroll releases the names of unique teachers still on offer so they can be drawn
		/// again. Names of unique teachers already hired stay recorded.
		/// </summary>
		private void GenerateNewTeachers(Common.Signal.ISignalParameters parameters)
		{
			for (int i = 0; i < this.availableTeachers.Count; ++i)
			{
				TeacherData data = this.availableTeachers[i];
				if (data.IsUnique)
				{
					this.generatedUniqueCharacters.Remove(data.Name);
				}
			}

			this.availableTeachers.Clear();

			this.GenerateTeachers(MAX_TEACHERS - MAX_UNIQUE_TEACHER.Value, MAX_UNIQUE_TEACHER.Value);
		}

		/// <summary>
		/// Appends the generic teachers, then the unique ones, then mixes the whole list with 100
		/// random pair swaps so the unique teachers do not stay at the end. A swap may pick the
		/// same slot twice.
		/// </summary>
		private void GenerateTeachers(int genericCount, int uniqueCount)
		{
			for (int i = 0; i < genericCount; ++i)
			{
				this.availableTeachers.Add(GenerateGeneric());
			}

			for (int i = 0; i < uniqueCount; ++i)
			{
				this.availableTeachers.Add(GenerateUnique());
			}

			// shuffles them
			for (int i = 0; i < 100; ++i )
			{
				int pos1 = UnityEngine.Random.Range(0, this.availableTeachers.Count);
				int pos2 = UnityEngine.Random.Range(0, this.availableTeachers.Count);

				TeacherData temp = this.availableTeachers[pos1];
				this.availableTeachers[pos1] = this.availableTeachers[pos2];
				this.availableTeachers[pos2] = temp;
			}
		}

		/// <summary>
		/// Falls back to a generic teacher once the recorded names reach the pool's size. Otherwise
		/// it redraws at random until it gets a name not yet recorded, then records that name.
		/// </summary>
		private TeacherData GenerateUnique()
		{
			if (this.generatedUniqueCharacters.Count >= this.uniquePool.Count)
			{
				return GenerateGeneric();
			}

			UniqueTeacherData uniqueData = null;

			while (uniqueData == null)
			{
				uniqueData = this.uniquePool.GetRandom();
				if (this.generatedUniqueCharacters.Contains(uniqueData.FullName))
				{
					uniqueData = null;
				}
			}

			this.generatedUniqueCharacters.Add(uniqueData.FullName);
			return GenerateUniqueTeacher(uniqueData);
		}

		/// <summary>
		/// Builds a random teacher in a set order. Gender comes first because the name is picked by
		/// gender. Degree comes before abilities because it sets their point range, and salary
		/// comes last because it depends on the rolled points.
		/// </summary>
		public static TeacherData GenerateGeneric()
		{
			TeacherData randomTeacher = new TeacherData();

			randomTeacher.GenderIndex = Gender.ResolveRandomGender().Index;
			randomTeacher.Name = NamesPool.GetRandomNameByGender(randomTeacher.Gender.Id);

			randomTeacher.RandomizeDegree(UnityEngine.Random.Range(0, 100));

			PrepareSubjects(randomTeacher);
			foreach (TeacherAbility ability in randomTeacher.Abilities)
			{
				ability.Prepare(randomTeacher.MinPoints, randomTeacher.MaxPoints);
			}
			randomTeacher.FixSalary();
			return randomTeacher;
		}

		/// <summary>
		/// Works like GenerateGeneric, but the name, gender, face and body come from the unique
		/// data. HeadId is left unset, and unique portraits show no head or face.
		/// </summary>
		private TeacherData GenerateUniqueTeacher(UniqueTeacherData uniqueData)
		{
			TeacherData randomTeacher = new TeacherData();

			randomTeacher.IsUnique = true;
			randomTeacher.GenderIndex = Gender.Convert(uniqueData.Gender).Index;
			randomTeacher.Name = uniqueData.FullName;
			randomTeacher.FaceId = uniqueData.FaceId ;
			randomTeacher.BodyId = uniqueData.BodyId;

			randomTeacher.RandomizeDegree(UnityEngine.Random.Range(0, 100));

			PrepareSubjects(randomTeacher);
			foreach (TeacherAbility ability in randomTeacher.Abilities)
			{
				ability.Prepare(randomTeacher.MinPoints, randomTeacher.MaxPoints);
			}
			randomTeacher.FixSalary();

			return randomTeacher;
		}

		/// <summary>
		/// Subjects are added in a fixed order, and display widgets pair with abilities by this
		/// order.
		/// </summary>
		private static void PrepareSubjects(TeacherData teacher)
		{
			teacher.Abilities.Add(new TeacherAbility("Language"));

			teacher.Abilities.Add(new TeacherAbility("Math"));
			teacher.Abilities.Add(new TeacherAbility("Science"));

			teacher.Abilities.Add(new TeacherAbility("Art"));
			teacher.Abilities.Add(new TeacherAbility("History"));
			teacher.Abilities.Add(new TeacherAbility("PE"));
		}

		public static List<TeacherData> GetAvailableTeachers()
		{
			IQueryRequest request = QuerySystem.Start("GetAvailableTeachers");
			return QuerySystem.Complete<List<TeacherData>>(request);
		}

		/// <summary>
		/// Finds the offer whose Name matches the hired character's name and asserts it exists. The
		/// replacement is appended at the end without shuffling, and it is unique only when the
		/// hired teacher's view is marked unique.
		/// </summary>
		private void OnTeacherHired(Common.Signal.ISignalParameters parameters)
		{
			Teacher hiredTeacher = parameters.GetParameter("Teacher") as Teacher;
			Character teacherCharacter = hiredTeacher.GetComponent<Character>();
			int index = this.availableTeachers.FindIndex( x => {
				return x.Name == teacherCharacter.CharacterName;
			});

			Assertion.Assert(index >= 0, teacherCharacter.CharacterName);

			this.availableTeachers.RemoveAt(index);

			CharacterView view = hiredTeacher.GetComponent<CharacterView>();

			if (view.Unique)
            {
				this.availableTeachers.Add(this.GenerateUnique());
            }
            else
            {
				this.availableTeachers.Add(GenerateGeneric());
            }
		}

		/// <summary>
		/// Writes each offered teacher as its own element, followed by the unique-name set under
		/// GENERATED_UNIQUE_CHARACTERS.
		/// </summary>
		public override void Serialize(System.Xml.XmlWriter writer)
		{
			for (int i = 0; i < this.availableTeachers.Count; ++i)
			{
				this.availableTeachers[i].Serialize(writer);
			}

			PersistenceUtils.WriteStringHashSet(writer, this.generatedUniqueCharacters, GENERATED_UNIQUE_CHARACTERS);
		}

		public override void Deserialize(Common.Xml.SimpleXmlNode node)
		{
			this.availableTeachers.Clear();
			for (int i = 0; i < node.Children.Count; ++i)
			{
				Common.Xml.SimpleXmlNode teacherNode = node.Children[i];
				if (teacherNode.TagName == "TeacherData")
				{
					TeacherData data = new TeacherData();
					data.Deserialize(teacherNode);
					this.availableTeachers.Add(data);
				}
			}

			// A save without this node leaves the current in-memory set untouched.
			Common.Xml.SimpleXmlNode uniqueCharactersNode = node.FindFirstNodeInChildren(GENERATED_UNIQUE_CHARACTERS);

			if (uniqueCharactersNode != null)
			{
				this.generatedUniqueCharacters.Clear();
				PersistenceUtils.LoadStringHashSet(uniqueCharactersNode, this.generatedUniqueCharacters, GENERATED_UNIQUE_CHARACTERS);
			}
		}
	}
}
