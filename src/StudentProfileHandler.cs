/*
 * Drives the student profile panel. The open signal caches the student and fills every widget:
 * name, portrait, year, classroom, status, motivation effects, condition bars, needs and subjects.
 * While opened, Update refreshes motivation and health every three seconds on the world timeline
 * and the status label every second on the UI timeline. Portrait images use textures loaded when
 * the tiled texture pool signals it is ready, so that signal must arrive before any open. Another
 * signal closes the panel, and a clear-all signal is routed through that close signal.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Common.Signal;
using Common.Query;

namespace Game
{
	class StudentProfileHandler : AcademiaComponent
	{
		[SerializeField]
		private GuiPanelHandler panelHandler;
		[SerializeField]
		private Text nameLabel;
		[SerializeField]
		private Text statusLabel;
		[SerializeField]
		private RawImage faceImage;
		[SerializeField]
		private RawImage headImage;
		[SerializeField]
		private RawImage bodyImage;
		[SerializeField]
		private Text yearLabel;
		[SerializeField]
		private Text classroomNameLabel;
		[SerializeField]
		private GridContainer motivationGrid;
		[SerializeField]
		private PrefabManager pool;
		[SerializeField]
		private ColoredValueBar motivationDisplay;
		[SerializeField]
		private ChangeIndicator motivationChangeIndicator;
		[SerializeField]
		private ColoredValueBar healthDisplay;
		[SerializeField]
		private ChangeIndicator healthChangeIndicator;
		[SerializeField]
		private ColoredValueBar disciplineDisplay;
		/// <summary>
		/// Every need name here must resolve on the student, or PrepareNeedsDisplay fails its
		/// assertion.
		/// </summary>
		[SerializeField]
		private StudentProfileNeedDisplayData[] needDisplays;
		/// <summary>
		/// There must be at least as many bars as the student has subjects; extra bars are not
		/// re-initialized on open.
		/// </summary>
		[SerializeField]
		private SubjectBarDisplay[] subjectDisplays;
		[SerializeField]
		private GameObject selectionIndicator;

		private Student student;
		private TiledTexture bodyTiledTexture;
		private TiledTexture faceHeadTiledTexture;
		/// <summary>
		/// Gates the periodic refresh in Update; it is set by OnOpen and cleared by OnClose.
		/// </summary>
		private bool opened;

		/// <summary>
		/// The status label uses the UI timeline at 1 s; motivation and health use the world
		/// timeline at 3 s.
		/// </summary>
		private CountdownTimer updateStatusTimer;
		private CountdownTimer updateDisplayTimer;

		private const string GRID_ENTRY_PREFAB = "MotivationEffectEntry";

		/// <summary>
		/// A scratch list is reused for sorting and emptied after each use, so it keeps no subject
		/// references between opens.
		/// </summary>
		private List<SubjectLearningData> subjectList = new List<SubjectLearningData>();

		void Awake()
		{
			Assertion.AssertNotNull(panelHandler);
			Assertion.AssertNotNull(nameLabel);
			Assertion.AssertNotNull(statusLabel);
			Assertion.AssertNotNull(faceImage);
			Assertion.AssertNotNull(headImage);
			Assertion.AssertNotNull(bodyImage);
			Assertion.AssertNotNull(yearLabel);
			Assertion.AssertNotNull(classroomNameLabel);
			Assertion.AssertNotNull(motivationGrid);
			Assertion.AssertNotNull(pool);
			Assertion.AssertNotNull(motivationDisplay);
			Assertion.AssertNotNull(motivationChangeIndicator);
			Assertion.AssertNotNull(healthDisplay);
			Assertion.AssertNotNull(healthChangeIndicator);
			Assertion.AssertNotNull(disciplineDisplay);
			Assertion.Assert(needDisplays.Length > 0);
			Assertion.Assert(subjectDisplays.Length > 0);
			Assertion.AssertNotNull(selectionIndicator);

			// Stays hidden until a student is opened, when it is attached to that student's
			// character.
			selectionIndicator.gameObject.Deactivate();

			updateStatusTimer = new CountdownTimer(1.0f, "UiTimeline");
			updateDisplayTimer = new CountdownTimer(3.0f, "WorldTimeline");

			// UpdatePortrait reads the tiled textures set in Load, so an open before this signal
			// would find them null.
			GameSignals.TILED_TEXTURE_POOL_LOADED.AddListener(Load);

			GameSignals.OPEN_STUDENT_PROFILE.AddListener(OnOpen);
			GameSignals.CLOSE_STUDENT_PROFILE.AddListener(OnClose);
			GameSignals.CLEAR_ALL.AddListener(Close);

			QuerySystem.RegisterResolver("IsStudentProfileOpened", request =>
			{
				return panelHandler.Opened;
			});
		}

		void OnDestroy()
		{
			GameSignals.TILED_TEXTURE_POOL_LOADED.RemoveListener(Load);

			GameSignals.OPEN_STUDENT_PROFILE.RemoveListener(OnOpen);
			GameSignals.CLOSE_STUDENT_PROFILE.RemoveListener(OnClose);
			GameSignals.CLEAR_ALL.RemoveListener(Close);

			QuerySystem.RemoveResolver("IsStudentProfileOpened");
		}

		private void Load(ISignalParameters parameters)
		{
			Load();
		}

		private void Load()
		{
			bodyTiledTexture = TiledTexturePool.GetTiledTexture("Bodies");
			bodyImage.texture = bodyTiledTexture.Texture;

			faceHeadTiledTexture = TiledTexturePool.GetTiledTexture("FaceHair");
			faceImage.texture = faceHeadTiledTexture.Texture;
			headImage.texture = faceHeadTiledTexture.Texture;
		}

		private void OnOpen(ISignalParameters parameters)
		{
			opened = true;
			student = parameters.GetParameter("Student") as Student;
			Assertion.AssertNotNull(student);

			UpdateDisplay();
		}

		/// <summary>
		/// Rebuilds the whole panel for the current student and attaches the selection indicator at
		/// the character's center; OnClose detaches it again by clearing its parent.
		/// </summary>
		private void UpdateDisplay()
		{
			selectionIndicator.gameObject.Activate();
			student.Character.AddToCenter(selectionIndicator.transform);

			nameLabel.text = student.Character.CharacterName;
			UpdatePortrait();
			UpdateYearLevel();
			UpdateClassroomName();
			UpdateStatus();
			UpdateMotivationDisplay();
			PrepareConditionsDisplay();
			PrepareNeedsDisplay();
			PrepareSubjectsDisplay();
		}

		private void UpdateYearLevel()
		{
			// The student's year is clamped by Convert, so an unexpected value still shows a label.
			yearLabel.text = YearLevel.Convert(student.YearLevel).LocalizedDescription;
		}

		private void UpdateStatus()
		{
			// Null or empty action descriptions clear the label instead of looking up a bare
			// "Actions/" key.
			if (string.IsNullOrEmpty(student.Character.ActionDescription))
			{
				statusLabel.text = string.Empty;
				return;
			}

			statusLabel.text = LocalizationCenter.GetTranslation("Actions/" + student.Character.ActionDescription);
		}

		private void UpdateClassroomName()
		{
			// A negative zone id means no classroom is assigned; an id with no matching classroom
			// shows the same none label.
			if (student.ClassroomZoneId < 0)
			{
				classroomNameLabel.text = LocalizationCenter.GetTranslation("ParenthesisNone");
				return;
			}

			Classroom classroom = ClassroomManager.GetClassroomWithZoneId(student.ClassroomZoneId);
			if (classroom == null)
			{
				classroomNameLabel.text = LocalizationCenter.GetTranslation("ParenthesisNone");
				return;
			}

			classroomNameLabel.text = classroom.Name;
		}

		private void PrepareConditionsDisplay()
		{
			// Discipline is set only here on open, while motivation and health are also refreshed
			// periodically.
			motivationDisplay.Value = student.Motivation.Value;
			motivationChangeIndicator.UpdateDisplay(student.Motivation.Increasing);

			UpdateHealthDisplay();
			disciplineDisplay.Value = student.Discipline.ComputedValue;
		}

		private void UpdateHealthDisplay()
		{
			healthDisplay.Value = student.Health.ConditionValue;
			healthChangeIndicator.UpdateDisplay(student.Health.Increasing);
		}

		private void PrepareNeedsDisplay()
		{
			for (int i = 0; i < needDisplays.Length; i++)
			{
				StudentProfileNeedDisplayData data = needDisplays[i];

				Need need = student.Needs.GetNeed(data.NeedName);
				Assertion.AssertNotNull(need);

				data.Display.Init(need);
			}
		}

		private void PrepareSubjectsDisplay()
		{
			subjectList.Clear();

			IEnumerable<SubjectLearningData> subjects = student.SubjectLearning.Subjects;
			foreach (SubjectLearningData subject in subjects)
			{
				subjectList.Add(subject);
			}

			// Sorting by subject id puts the bars in the same order for every student, whatever
			// order the dictionary enumerates.
			subjectList.Sort(CompareSubjectAscendingOrder);

			Assertion.Assert(subjectDisplays.Length >= subjectList.Count);
			for (int i = 0; i < subjectList.Count; i++)
			{
				subjectDisplays[i].Init(subjectList[i]);
			}

			subjectList.Clear();
		}

		private static int CompareSubjectAscendingOrder(SubjectLearningData a, SubjectLearningData b)
		{
			return a.Subject.CompareTo(b.Subject);
		}

		private void UpdatePortrait()
		{
			// The width from the first two UV corners is reused as the height, so each image crops
			// a square starting at the first corner. Corners at x 0.25 and 0.5 with y 0.75 give
			// the rect (0.25, 0.75, 0.25, 0.25).
			Vector2[] faceUv = faceHeadTiledTexture.GetUvs(student.View.FaceSet.DownSpriteId);
			float faceWidth = faceUv[1].x - faceUv[0].x;
			Rect faceRect = new Rect(faceUv[0].x, faceUv[0].y, faceWidth, faceWidth);
			faceImage.uvRect = faceRect;

			Vector2[] headUv = faceHeadTiledTexture.GetUvs(student.View.HeadSet.DownSpriteId);
			float headWidth = headUv[1].x - headUv[0].x;
			Rect headRect = new Rect(headUv[0].x, headUv[0].y, headWidth, headWidth);
			headImage.uvRect = headRect;

			Vector2[] bodyUv = bodyTiledTexture.GetUvs(student.View.BodySet.DownSpriteId);
			float bodyWidth = bodyUv[1].x - bodyUv[0].x;
			Rect bodyRect = new Rect(bodyUv[0].x, bodyUv[0].y, bodyWidth, bodyWidth);
			bodyImage.uvRect = bodyRect;
		}

		private void UpdateMotivationDisplay()
		{
			// The grid is cleared and rebuilt from pooled entries on each refresh, so its rows
			// follow the current effect list.
			motivationGrid.Clear();
			IEnumerable<MotivationEffect> effects = student.Motivation.Effects;
			foreach (MotivationEffect effect in effects)
			{
				GameObject obj = pool.Request(GRID_ENTRY_PREFAB);
				MotivationEffectEntry entry = obj.GetComponent<MotivationEffectEntry>();
				entry.SetText(string.Format("{0} ({1})", effect.TranslatedDesciption, effect.Effect.AsSignedText()));

				GridRow row = obj.GetComponent<GridRow>();
				motivationGrid.AddRow(row);
			}

			motivationDisplay.Value = student.Motivation.Value;
			motivationChangeIndicator.UpdateDisplay(student.Motivation.Increasing);
		}

		private void OnClose(ISignalParameters parameters)
		{
			// Detaching before hiding keeps the indicator from staying parented to the character,
			// and from being destroyed with it.
			selectionIndicator.transform.parent = null;
			selectionIndicator.gameObject.Deactivate();

			for (int i = 0; i < needDisplays.Length; i++)
			{
				StudentProfileNeedDisplayData data = needDisplays[i];
				data.Display.Clear();
			}

			opened = false;
		}

		private void Close(ISignalParameters parameters)
		{
			// Dispatching the close signal instead of calling OnClose lets every listener of that
			// signal react.
			GameSignals.CLOSE_STUDENT_PROFILE.Dispatch();
		}

		private void Update()
		{
			if (opened)
			{
				// Timers advance only while the panel is open and are not reset on open, so after
				// reopening they continue from where they paused.
				updateDisplayTimer.Update();
				if (updateDisplayTimer.HasElapsed())
				{
					UpdateMotivationDisplay();
					UpdateHealthDisplay();

					updateDisplayTimer.Reset();
				}

				updateStatusTimer.Update();
				if (updateStatusTimer.HasElapsed())
				{
					UpdateStatus();

					updateStatusTimer.Reset();
				}
			}
		}
	}
}
