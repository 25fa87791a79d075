/*
 * Tracks a character's health condition and the sickness cycle built on it. When the condition
 * value drops, a once-per-day roll can make a healthy character sick, which loads SicknessData and
 * adds a negative motivation effect. A sick character either requests treatment in the clinic zone
 * it stands in, which queues a task for nurses, or recovers at home, where day-change signals are
 * counted until HealingDayCount plus one is reached. Assigning SicknessId is the hub: it refreshes
 * motivation and clears the recovery, diagnosis and medication flags. Persisted properties go
 * through the static XML writer and loader.
 */
using System;
using System.Xml;
using UnityEngine;
using Common;
using Common.Signal;
using Common.Xml;
using Common.Query;

namespace Game
{
	public class Health : CharacterCondition
	{
		/// <summary>
		/// Game variables looked up by name. HEALTH_RECOVERY is the step passed on by
		/// UpdateInternalValue(), the two SICKNESS_CHECK values gate when a roll may happen, the
		/// motivation effect must be negative, and the medication bonus is added to computed
		/// condition values.
		/// </summary>
		private static readonly IntGameVariable HEALTH_RECOVERY = new IntGameVariable("HealthRecovery");
		private static readonly IntGameVariable SICKNESS_CHECK_HEALTH_TRESHOLD = new IntGameVariable("SicknessCheckHealthTreshold");
		private static readonly IntGameVariable SICKNESS_CHECK_LAST_HOUR = new IntGameVariable("SicknessCheckLastHour");
		private static readonly IntGameVariable SICKNESS_MOTIVATION_EFFECT = new IntGameVariable("SicknessMotivationEffect");
		private static readonly IntGameVariable MEDICATION_HEALTH_BONUS = new IntGameVariable("MedicationHealthBonus");

		/// <summary>
		/// Limits sickness rolls to at most one per day; OnDayChanged and ResetStates clear it.
		/// </summary>
		[SerializeField] private bool sicknessChecked = false;
		[SerializeField] private string sicknessId = null;
		/// <summary>
		/// Resolved from sicknessId through the GetSickness query whenever a sickness is set;
		/// clearing the sickness does not null it.
		/// </summary>
		private SicknessData sicknessData = null;
		private const string MOTIVATION_EFFECT_KEY = "Sickness";
		private Motivation motivation;
		private ThoughtBubbleHandler thoughtHandler;
		private Character character;
		private CharacterNeeds needs;
		private TaskManager nursesTaskManager;
		private Task treatmentTask;
		/// <summary>
		/// The id is the persisted half of the clinic zone; -1 means none, and the
		/// CurrentClinicZone getter rebuilds the zone from it when the cache is empty.
		/// </summary>
		private int currentClinicZoneId;
		private Zone currentClinicZone;
		[SerializeField] private bool recoverAtHomeStarted = false;
		[SerializeField] private int recoveryDayCount = 0;
		[SerializeField] private bool diagnosed;
		[SerializeField] private bool medicated;

		private static InstanceWriter WRITER = new InstanceWriter(typeof(Health));
		private static InstanceLoader LOADER = new InstanceLoader(typeof(Health));

		protected override void Awake()
		{
			base.Awake();

			motivation = GetComponent<Motivation>();
			Assertion.AssertNotNull(motivation);
			thoughtHandler = GetComponent<ThoughtBubbleHandler>();
			Assertion.AssertNotNull(thoughtHandler);
			character = GetComponent<Character>();
			Assertion.AssertNotNull(character);
			needs = GetComponent<CharacterNeeds>();
			Assertion.AssertNotNull(needs);

			// Subscribed here and removed in OnDestroy, so daily recovery counting lasts exactly
			// as long as the component.
			GameSignals.DAY_CHANGED.AddListener(OnDayChanged);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			GameSignals.DAY_CHANGED.RemoveListener(OnDayChanged);
		}

		protected override void Start()
		{
			base.Start();

			AddConditionValueObserver(OnConditionValueChanged);
		}

		private void OnConditionValueChanged(int healthValue)
		{
			if(IsSick)
			{
				thoughtHandler.ForceShow("Sick");
				return; // No need to check for sickness while sick
			}

			// For example, with a threshold of 40, a drop to 35 at an allowed hour rolls once, and
			// further drops that day do not roll again.
			if(!sicknessChecked && healthValue <= SICKNESS_CHECK_HEALTH_TRESHOLD.Value
				&& QuerySystem.Query<int>("GetHour") <= SICKNESS_CHECK_LAST_HOUR.Value)
			{
				DoSicknessCheck(healthValue);
				// Marked even when the roll passes, so a healthy outcome still uses up the day's
				// check.
				sicknessChecked = true;
			}
		}

		public bool IsSick
		{
			get { return !string.IsNullOrEmpty(sicknessId); }
		}

		/// <summary>
		/// Rolls an integer from 1 to 100 inclusive and passes when the roll is at or below the
		/// condition value. With a value of 70, rolls 1 to 70 pass, a 70 percent chance. A value of
		/// 100 or more always passes, and 0 or less always fails.
		/// </summary>
		public bool HealthCheck()
		{
			int roll = UnityEngine.Random.Range(1,101);
			return roll <= ConditionValue;
		}

		private void DoSicknessCheck(int healthValue)
		{
			if(HealthCheck())
			{
				return; // Didn't get sick
			}

			// Assigned through the property, not the field, so the sickness data, thought bubble
			// and motivation effect are applied.
			SicknessId = "Fever";
		}

		private void OnDayChanged(ISignalParameters parameters)
		{
			sicknessChecked = false;

			if(recoverAtHomeStarted)
			{
				// With HealingDayCount 2 the threshold is 3, so the third day change after
				// recovery starts cures the character.
				recoveryDayCount++;
				if(recoveryDayCount >= sicknessData.HealingDayCount+1)
				{
					// RecoverFromSickness clears SicknessId, which resets recoverAtHomeStarted and
					// the day count, so counting stops here.
					RecoverFromSickness();
					needs.ResetAll();
				}
			}
		}

		public void UpdateInternalValue()
		{
			UpdateInternalValue(HEALTH_RECOVERY.Value);
		}

		/// <summary>
		/// Persisted; the setter does more than store the id, so restoring or clearing a sickness
		/// also updates motivation and resets treatment progress.
		/// </summary>
		[Persist]
		public string SicknessId
		{
			get { return sicknessId; }
			set
			{
				sicknessId = value;
				CheckSicknessStates();
			}
		}

		/// <summary>
		/// A null or empty id removes the sickness motivation effect and drops the cached clinic
		/// zone. Otherwise it loads SicknessData, forces the Sick bubble and adds the negative
		/// effect. Both paths end by clearing the recovery, diagnosis and medication flags.
		/// </summary>
		private void CheckSicknessStates()
		{
			if(string.IsNullOrEmpty(sicknessId))
			{
				motivation.RemoveEffect(MOTIVATION_EFFECT_KEY);
				currentClinicZone = null;
			}
			else
			{
				IQueryRequest request = QuerySystem.Start("GetSickness");
				request.AddParameter("ID", sicknessId);
				sicknessData = QuerySystem.Complete<SicknessData>(request);
				Assertion.AssertNotNull(sicknessData);

				thoughtHandler.ForceShow("Sick");
				Assertion.Assert(SICKNESS_MOTIVATION_EFFECT.Value < 0);
				motivation.AddEffect(MOTIVATION_EFFECT_KEY, sicknessData.ThoughtDescription, SICKNESS_MOTIVATION_EFFECT.Value, null);
			}

			// Runs on every assignment, even of the same id, so any SicknessId write restarts
			// treatment progress.
			ResetSicknessStates();
		}

		private void ResetSicknessStates()
		{
			recoverAtHomeStarted = false;
			recoveryDayCount = 0;
			diagnosed = false;
			medicated = false;
		}

		/// <summary>
		/// Returns the character to a healthy, unchecked state with no clinic zone, in both its id
		/// and its cached form.
		/// </summary>
		public override void ResetStates()
		{
			base.ResetStates();

			sicknessChecked = false;
			SicknessId = null;
			currentClinicZoneId = -1;
			currentClinicZone = null;
			ResetSicknessStates();
		}

		/// <summary>
		/// Clears the sickness through the property, with its side effects, and then resets the
		/// internal condition value.
		/// </summary>
		public void RecoverFromSickness()
		{
			SicknessId = null;
			ResetInternalValue();
		}

		[Persist(false)]
		public bool SicknessChecked
		{
			get { return sicknessChecked; }
			set { sicknessChecked = value; }
		}

		/// <summary>
		/// Succeeds only when the character stands on a clinic-type zone. That zone becomes
		/// CurrentClinicZone, and a TREAT_SICKNESS task for this object is added to the nurses'
		/// task manager, which is fetched once by query and cached. It must not be called while a
		/// request is pending.
		/// </summary>
		public bool RequestTreatment()
		{
			Assertion.Assert(treatmentTask == null);

			Tile tile = TileUtils.ResolveTile(character.WorldPosition);
			Zone zone = ZoneManager.GetZoneAtTilePosition(tile.Position);
			if(zone == null)
			{
				return false;
			}

			if(!ZoneType.CLINIC.Id.EqualsString(zone.Type))
			{
				return false;
			}

			CurrentClinicZone = zone;

			if(nursesTaskManager == null)
			{
				nursesTaskManager = QuerySystem.Query<TaskManager>("GetNursesTaskManager");
				Assertion.AssertNotNull(nursesTaskManager);
			}

			treatmentTask = new Task(gameObject, TaskType.TREAT_SICKNESS);
			nursesTaskManager.Add(treatmentTask);

			return true;
		}

		/// <summary>
		/// Marks the pending task done and forgets it, so HasRequestedTreatment turns false; a
		/// request must exist.
		/// </summary>
		public void CancelRequestedTreatment()
		{
			Assertion.AssertNotNull(treatmentTask);

			treatmentTask.MarkAsDone();
			treatmentTask = null;

			Assertion.Assert(!HasRequestedTreatment);
		}

		public bool HasRequestedTreatment
		{
			get { return treatmentTask != null; }
		}

		/// <summary>
		/// True only when a usable clinic zone is set and the character's current tile lies inside
		/// it; a tile that cannot be resolved counts as outside.
		/// </summary>
		public bool IsInClinic
		{
			get
			{
				if(CurrentClinicZone == null || !CurrentClinicZone.IsUsable)
				{
					return false;
				}
				Tile tile = TileUtils.ResolveTile(character.WorldPosition);
				if(tile != null)
				{
					return CurrentClinicZone.Contains(tile.Position);
				}
				return false;
			}
		}

		[Persist]
		public bool RecoverAtHomeStarted
		{
			get { return recoverAtHomeStarted; }
			set { recoverAtHomeStarted = value; }
		}

		[Persist]
		public int RecoveryDayCount
		{
			get { return recoveryDayCount; }
			set { recoveryDayCount = value; }
		}

		/// <summary>
		/// Lazily resolves the zone from the persisted id, so only the id needs saving; assigning a
		/// zone or null keeps the id in step.
		/// </summary>
		public Zone CurrentClinicZone
		{
			get
			{
				if(currentClinicZone == null && currentClinicZoneId >= 0)
				{
					currentClinicZone = ZoneManager.GetZoneWithId(ZoneType.CLINIC.Id, currentClinicZoneId);
				}
				return currentClinicZone;
			}
			set
			{
				currentClinicZone = value;
				if(currentClinicZone == null)
				{
					currentClinicZoneId = -1;
				}
				else
				{
					currentClinicZoneId = currentClinicZone.Id;
				}
			}
		}

		[Persist]
		public bool Diagnosed
		{
			get { return diagnosed; }
			set { diagnosed = value; }
		}

		[Persist(false)]
		public bool Medicated
		{
			get { return medicated; }
			set { medicated = value; }
		}

		[Persist(-1)]
		public int CurrentClinicZoneId
		{
			get { return currentClinicZoneId; }
			set { currentClinicZoneId = value; }
		}

		/// <summary>
		/// Medication adds MEDICATION_HEALTH_BONUS to both the resetting and non-resetting values;
		/// for example, a base of 50 with a bonus of 20 gives 70.
		/// </summary>
		protected override int ComputeResettingConditionValue()
		{
			if(medicated)
			{
				return base.ComputeResettingConditionValue() + MEDICATION_HEALTH_BONUS.Value;
			}
			return base.ComputeResettingConditionValue();
		}

		protected override int ComputeNonResettingConditionValue()
		{
			if(medicated)
			{
				return base.ComputeNonResettingConditionValue() + MEDICATION_HEALTH_BONUS.Value;
			}
			return base.ComputeNonResettingConditionValue();
		}

		public void MarkAsDiagnosed()
		{
			Assertion.Assert(!diagnosed);
			diagnosed = true;
		}

		/// <summary>
		/// The zero-amount update comes after the flag is set, so any recomputation it triggers
		/// already includes the medication bonus.
		/// </summary>
		public void MarkAsMedicated()
		{
			Assertion.Assert(!medicated);
			medicated = true;
			UpdateInternalValue(0);
		}

		/// <summary>
		/// Requires an active sickness with loaded data. It clears the clinic zone, leaving
		/// OnDayChanged to count the healing days.
		/// </summary>
		public void StartRecoveryAtHome()
		{
			Assertion.AssertNotEmpty(sicknessId, gameObject);
			Assertion.AssertNotNull(sicknessData, gameObject);
			recoverAtHomeStarted = true;
			CurrentClinicZone = null;
		}

		/// <summary>
		/// Saving and loading delegate to the static writer and loader built for the Health type.
		/// </summary>
		public override void Serialize(XmlWriter writer)
		{
			WRITER.Write(writer, this);
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			LOADER.Load(node, this);
		}
	}
}
