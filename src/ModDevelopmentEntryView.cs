/*
 * One pooled list row for a mod under development. Init binds the data, joins the shared toggle
 * group and shows the folder name. Turning the toggle on dispatches SELECT_MOD_DEV_ENTRY with that
 * data, and Recycle returns the row through its SwarmItem.
 */
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ModDevelopmentEntryView : AcademiaComponent
	{
		[SerializeField] private Toggle selectionToggle;
		[SerializeField] private Text nameLabel;
      
		private ModDevelopmentData data;
		private SwarmItem swarm;
      
      
		private void Awake()
		{
			Assertion.AssertNotNull(selectionToggle);
			Assertion.AssertNotNull(nameLabel);
         
			swarm = GetComponent<SwarmItem>();
		}

      
		public void Init(ModDevelopmentData data, ToggleGroup group)
		{
			this.data = data;

			selectionToggle.group = group;
			nameLabel.text = data.FolderName;
		}


		public bool SelectToggleValue
		{
			// Only a true value dispatches; turning the toggle off sends nothing.
			set
			{
				if (value)
				{
					Signal signal = GameSignals.SELECT_MOD_DEV_ENTRY;
					signal.ClearParameters();
					signal.AddParameter("ModDevData", data);
					signal.Dispatch();
				}
			}
		}
      
      
		public void Recycle()
		{
			swarm.Recycle();
		}
	}
}
