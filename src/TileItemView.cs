/*
 * Base class for an item's visual component. On Awake it indexes its serialized properties by key,
 * and Init stores the TileItem it shows. Recycle resets every AcademiaComponent on the object and
 * then returns the object through its SwarmItem.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(SwarmItem))]
	public abstract class TileItemView : AcademiaComponent
	{
		[SerializeField]
		private Property[] properties;

		private TileItem tileItem;
		private SwarmItem swarm;

		private readonly Dictionary<string, Property> propertyMap = new Dictionary<string, Property>();

		protected TileItemView()
		{
		}

		public virtual void Awake()
		{
			swarm = GetComponent<SwarmItem>();
			Assertion.AssertNotNull(swarm);
			for (int i = 0; i < properties.Length; i++) 
			{
				var pair = properties[i];
				// A later entry with the same key replaces an earlier one.
				propertyMap[pair.Key] = pair;
			}
		}

		public virtual void Init(TileItem tileItem, string tileLayer)
		{
			this.tileItem = tileItem;
		}

		public virtual void Recycle()
		{
			var states = gameObject.GetComponents<AcademiaComponent>();
			for (int i = 0; i < states.Length; i++) 
			{
				states[i].ResetStates();
			}
			swarm.Recycle();
		}

        public virtual void PlayAnimation(string clip, System.Action onFinish)
        {

        }

		public TileItem TileItem
		{
			get { return tileItem; }
		}

		public string GetProperty(string key)
		{
			return propertyMap.Find(key).Value;
		}

		/// <summary>
		/// Asserts the key exists before assigning; GetProperty has no such check.
		/// </summary>
		public void SetProperty(string key, string value)
		{
			var pair = propertyMap.Find(key);
			Assertion.AssertNotNull(pair);
			pair.Value = value;
		} 
	}
}
