/*
 * Builds utility-brain options from the designer-authored GoalSelectorData entries, each scored by
 * consideration objects created by reflection. The winning option's condition is given to a GOAP
 * agent as its only goal. The agent calls UpdateGoal after each plan succeeds or fails. Replan
 * re-scores the options and asks the agent to replan only when the winner changed, and
 * ClearAndReplan forgets the current option so the winner is applied again even if it is
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Common;
using GoapBrain;
using UnityEngine;
using UtilityBrain;

namespace Game
{
	public class GoalSelector : AcademiaComponent
	{
		public const string CONDITION_NAME = "ConditionName";
		public const string CONDITION_VALUE = "ConditionValue";

		UtilityBrain.UtilityBrain brain = new UtilityBrain.UtilityBrain(); 
		[SerializeField] GoapAgent goapAgent; 

		[SerializeField] string currentOptionId;
		Option currentOption;
		bool needsReplan;

		GoapDomainData domainData;

		[SerializeField] List<GoalSelectorData> dataList = new List<GoalSelectorData>();

		private void Awake ()
		{
			Assertion.AssertNotNull(goapAgent);

			goapAgent.SetActionOnSuccess(UpdateGoal);
			goapAgent.SetActionOnFail(UpdateGoal);

			PrepareConsiderations();
		}

		public override void ResetStates()
		{
			base.ResetStates();
			
			currentOption = null;
			currentOptionId = null;
			needsReplan = false;
		}

		void PrepareConsiderations ()
		{
			for (int loopData=0; loopData<dataList.Count; loopData++)
			{
				GoalSelectorData currentData = dataList[loopData];
				
				ConsiderationSet considerations = AddOption(currentData.Id, currentData.ConditionName, currentData.ConditionValue);

				for (int loopConsideration=0; loopConsideration<currentData.Considerations.Count; loopConsideration++)
				{
					ClassData considerationData = currentData.Considerations[loopConsideration];

					AddConsideration(considerations, considerationData);
				}
			}
		}

		/// <summary>
		/// Finds the type by its stored class name, builds it with its parameterless constructor,
		/// then injects the stored variables as named properties before adding it to the option's
		/// set.
		/// </summary>
		void AddConsideration (ConsiderationSet considerations, ClassData data)
		{
			Type considerationType = TypeUtils.GetType(data.ClassName);

			Assertion.AssertNotNull(considerationType);

			ConstructorInfo constructor = TypeUtils.ResolveEmptyConstructor(considerationType);

			IConsideration consideration = (IConsideration) constructor.Invoke(TypeUtils.EMPTY_PARAMETERS);

			NamedValueUtils.InjectNamedProperties(null, data.Variables, considerationType, consideration);

			considerations.Add(consideration);
		}

		/// <summary>
		/// The id serves as the option's id, its name and the key of its consideration set; the
		/// goal condition is stored as option parameters for UpdateGoal to read back.
		/// </summary>
		ConsiderationSet AddOption (string id, string conditionName, bool conditionValue)
		{
			Option option = brain.AddOption(id, id);

			option.AddParameter(CONDITION_NAME, conditionName);
			option.AddParameter(CONDITION_VALUE, conditionValue);

			return brain.AddConsiderationSet(id);
		}

		public List<GoalSelectorData> DataList
		{
			get { return dataList; }
		}

		public void UpdateGoal ()
		{
			if (goapAgent.IsDebug)
			{
				int breakMe = 0;
				breakMe++;
			}

			brain.ProcessOptions(gameObject);

			Option best = brain.GetBestOption();

			needsReplan = false;

			// A null winner, or the same option as before, leaves the agent's goals untouched and
			// needsReplan false.
			if (best != null && (currentOption != best))
			{
				if (goapAgent.IsDebug)
				{
					int breakMe = 0;
					breakMe++;
				}
				
				currentOptionId = best.Id;
				currentOption = best;

				goapAgent.ClearGoals();

				string conditionName = currentOption.GetParameter(CONDITION_NAME) as string;
				// AddOption stored this value as a bool, so the unboxing cast holds for every
				// option built there.
				bool conditionValue = (bool) currentOption.GetParameter(CONDITION_VALUE);

				goapAgent.AddGoal(conditionName, conditionValue);

				needsReplan = true;
			}
		}

		public void Replan ()
		{
			UpdateGoal();

			// UpdateGoal resets needsReplan on every call, so the agent replans only when this
			// very call switched options.
			if (needsReplan)			
			{
				goapAgent.Replan();
				needsReplan = false;
			}
		}

		public void ClearAndReplan()
		{
			// With no current option, the best option always counts as new, which forces the goals
			// to be reset and a replan.
			currentOption = null;

			Replan();
		}

		public GoapDomainData DomainData
		{
			get
			{
				// Cached on first access; the GoapDomain must be on the same GameObject.
				if (domainData == null)
				{
					GoapDomain domain = GetComponent<GoapDomain>();

					Assertion.AssertNotNull(domain);

					domainData = domain.Data;
				}

				return domainData;
			}
		}
	}
}
