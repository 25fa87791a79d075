/*
 * Nurse character component tied to a clinic zone through the zone staff adapter. Awake gathers
 * its TaskDoer, Character and Schedule and sets CanDoTask as the rule for reserving tasks. Init
 * must then be called with the task manager before tasks are taken. Serialize and Deserialize save
 * this component's properties together with those of every other AcademiaComponent on the
 * GameObject, all inside one element.
 */
using System.Xml;

using Common.Query;
using Common.Signal;
using Common;
using Common.Bounding;
using Common.Constants;
using Common.Xml;

using UnityEngine;

namespace Game{
	[RequireComponent(typeof(TaskDoer))]
	public class Nurse : ZoneStaffAdapter<Nurse, Clinic>{

		[SerializeField] Transform centerTransform;
		[SerializeField] float moveSpeed = 0.5f;

		TaskManager tasksManager;
		TaskDoer doer;

		Transform selfTransform;
		Character character;
		Schedule schedule;

		TileItemLayout rotatedLayout = new TileItemLayout();

		/// <summary>
		/// Paired writer and loader for the Nurse's own saved properties.
		/// </summary>
		InstanceWriter instanceWriter = new InstanceWriter(typeof(Nurse));
		InstanceLoader loader = new InstanceLoader(typeof(Nurse));

		public Nurse(){
		}

		/// <summary>
		/// Must follow Awake, which finds the TaskDoer that receives the task manager.
		/// </summary>
		public void Init(TaskManager tasksManager){
			this.tasksManager = tasksManager;
			doer.Init(tasksManager);
		}

		protected override void Awake(){
			base.Awake();

			Assertion.AssertNotNull(centerTransform);

			selfTransform = transform;

			doer = GetComponent<TaskDoer>();
			// Rule the TaskDoer checks before reserving a task for this nurse.
			doer.SetTaskReservationCondition(CanDoTask);

			character = GetComponent<Character>();
			Assertion.AssertNotNull(character);

			schedule = GetComponent<Schedule>();
			Assertion.AssertNotNull(schedule);
		}

		public override void ResetStates(){
			base.ResetStates();
		}

		/// <summary>
		/// A task may be reserved only when the clinic is usable, the target's current clinic zone
		/// is this nurse's zone, and the patient is in the clinic. The target must have a Health.
		/// </summary>
		bool CanDoTask(Task task){
			if(!HasClinic){
				return false;
			}

			var health = task.TargetObject.GetComponent<Health>();
			Assertion.AssertNotNull(health);
			if(health.CurrentClinicZone == null){
				return false;
			}
			return health.CurrentClinicZone.Id == ZoneId && health.IsInClinic;
		}

		/// <summary>
		/// False when no zone is assigned or the assigned zone is not usable.
		/// </summary>
		public bool HasClinic{
			get{
				return HasZoneHandler && ZoneHandler.Zone.IsUsable;
			}
		}

		public void ReleaseTask(){
			doer.ReleaseTask();
		}

		public Task CurrentTask{
			get{
				return doer.Task;
			}
		}

		public Vector3 CenterPosition{
			get{
				return centerTransform.position;
			}
		}

		public Vector3 WorldPosition{
			get{
				return selfTransform.position;
			}
		}

		public TaskDoer TaskDoer{
			get{
				return doer;
			}
		}

		public Character Character{
			get{
				return character;
			}
		}

		public Schedule Schedule{
			get{
				return schedule;
			}
		}

		public Transform SelfTransform{
			get{
				return selfTransform;
			}
		}

		public override void Serialize(XmlWriter writer){
			instanceWriter.Start(writer);

			instanceWriter.WriteProperties(writer, this);

			var components = gameObject.GetComponents<AcademiaComponent>();
			foreach(var component in components){
				// This component is skipped because calling its own Serialize here would recurse;
				// each other component writes its data nested inside this element.
				if(component != this){
					component.Serialize(writer);
				}
			}

			instanceWriter.End(writer);
		}

		public override void Deserialize(SimpleXmlNode node){
			loader.Load(node, this);

			var components = gameObject.GetComponents<AcademiaComponent>();
			foreach(var component in components){
				// Each component finds its data by its type name among the children; a component
				// with no matching child keeps its current state.
				var child = node.FindFirstNodeInChildren(component.GetType().Name);
				if(child != null){
					component.Deserialize(child);
				}
			}
		}
	}
}
