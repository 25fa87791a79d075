using Common;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
namespace Game
{
	/// <summary>
	/// A zone component
	/// </summary>
	public class ZoneComponentAdapter : IZoneComponent
	{

		/// <summary>
		/// The zone 
		/// </summary>
		private Zone zone;

		/// <summary>
		/// The zone identifier
		/// </summary>
		private int zoneId = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="ZoneComponentAdapter"/> class.
		/// </summary>
		public ZoneComponentAdapter()
		{
		}

		/// <summary>
		/// Gets or sets the zone.
		/// </summary>
		/// <value>
		/// The zone.
		/// </value>
		public Zone Zone
		{
			get
			{
				return zone;
			}
			set
			{
				zone = value;
				// Once an id is recorded, whether restored from save data or set by an earlier
				// assignment, a zone with a different id is rejected. Otherwise the id is taken
				// from the zone. The zone must not be null.
				if (zoneId >= 0)
				{
					Assertion.Assert(zone.Id == zoneId);
				}
				else
				{
					zoneId = zone.Id;
				}
			}
		}

		/// <summary>
		/// Gets or sets the zone identifier.
		/// </summary>
		/// <value>
		/// The zone identifier.
		/// </value>
		[Persist]
		public int ZoneId
		{
			get
			{
				return zoneId;
			}
			set
			{
				// May run before Zone is set, during loading; the check against the zone happens
				// only once both are known.
				zoneId = value;
				if (zone != null)
				{
					Assertion.Assert(zone.Id == zoneId);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ZoneComponentAdapter"/> is active.
		/// </summary>
		/// <value>
		///   <c>true</c> if active; otherwise, <c>false</c>.
		/// </value>
		public bool Active
		{
			get
			{
				// A component with no zone counts as inactive. Otherwise it is active only while
				// the zone is active and its requirements are met.
				if (zone == null)
				{
					return false;
				}
				return zone.IsUsable;
			}
		}

	}

	/// <summary>
	/// Managers for zone components.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal class ZoneComponentManager<T> : SignalHandlerAcademiaComponent where T : IZoneComponent, new()
	{
		/// <summary>
		/// The type writer
		/// </summary>
		private static InstanceWriter WRITER = new InstanceWriter(typeof(T));

		/// <summary>
		/// The type loader
		/// </summary>
		private static InstanceLoader LOADER = new InstanceLoader(typeof(T));

		/// <summary>
		/// The zone types.
		/// </summary>
		[SerializeField] private string[] zoneTypes;

		/// <summary>
		/// The zone component map
		/// </summary>
		private Dictionary<Zone, T> zoneMap = new Dictionary<Zone, T>();

		/// <summary>
		/// The zone identifier map
		/// </summary>
		private Dictionary<int, T> zoneIdMap = new Dictionary<int, T>();

		/// <summary>
		/// The loaded map
		/// </summary>
		private Dictionary<int, T> loadedMap = new Dictionary<int, T>();

		/// <summary>
		/// Awakes this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// A manager with no zone types would never create a component.
			Assertion.Assert(zoneTypes.Length > 0);
			AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
			AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
		}

		/// <summary>
		/// Called when [zone created].
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		private void OnZoneCreated(ISignalParameters parameters)
		{
			var zone = parameters.GetParameter("Zone") as Zone;
			if (!this.IsOneOfZoneTypes(zone.Type))
			{
				return;
			}
			// Each zone may get only one component from this manager; the component is stored
			// under the zone and its id, and attached to the zone.
			Assertion.Assert(!this.zoneMap.ContainsKey(zone));
			var component = this.ResolveNewComponent(zone);
			this.zoneMap[zone] = component;
			this.zoneIdMap[zone.Id] = component;
			zone.AddComponent(component);
			this.OnComponentAdded(component);
		}

		/// <summary>
		/// Called when [component added].
		/// </summary>
		/// <param name="component">The component.</param>
		protected virtual void OnComponentAdded(T component)
		{

		}

		/// <summary>
		/// Called when [zone removed].
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		private void OnZoneRemoved(ISignalParameters parameters)
		{
			var zone = parameters.GetParameter("Zone") as Zone;
			if (!this.IsOneOfZoneTypes(zone.Type))
			{
				return;
			}
			// Assumes the zone was registered by OnZoneCreated; the indexer throws if it was not.
			// The component is not removed from the zone itself.
			var component = this.zoneMap[zone];
			Assertion.AssertNotNull(component);
			zoneMap.Remove(zone);
			zoneIdMap.Remove(zone.Id);
			this.OnComponentRemoved(component);
		}

		/// <summary>
		/// Called when [component removed].
		/// </summary>
		/// <param name="component">The component.</param>
		protected virtual void OnComponentRemoved(T component)
		{

		}

		/// <summary>
		/// Determines whether [is one of zone types] [the specified zone type].
		/// </summary>
		/// <param name="zoneType">Type of the zone.</param>
		/// <returns>
		///   <c>true</c> if [is one of zone types] [the specified zone type]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsOneOfZoneTypes(string zoneType)
		{
			for (var i = 0; i < zoneTypes.Length; i++)
			{
				if (zoneTypes[i] == zoneType)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resolves the new component.
		/// </summary>
		/// <param name="zone">The zone.</param>
		/// <returns>The new component.</returns>
		private T ResolveNewComponent(Zone zone)
		{
			// A component restored from save data for this zone id is used once and then dropped
			// from the loaded set. Any other zone gets a new component, and only that new one
			// triggers OnNewComponentCreated.
			var component = this.loadedMap.Find(zone.Id);
			if (component != null)
			{
				component.Zone = zone;
				this.loadedMap.Remove(zone.Id);
				return component;
			}
			component = new T();
			component.Zone = zone;
			this.OnNewComponentCreated(component);
			return component;
		}

		/// <summary>
		/// Called when [new component created].
		/// </summary>
		/// <param name="component">The component.</param>
		protected virtual void OnNewComponentCreated(T component)
		{

		}

		/// <summary>
		/// Finds the component with the specified zone.
		/// </summary>
		/// <param name="zone">The zone.</param>
		/// <returns></returns>
		protected T FindWithZone(Zone zone)
		{
			return this.zoneMap.Find(zone);
		}

		/// <summary>
		/// Finds the with zone identifier.
		/// </summary>
		/// <param name="zoneId">The zone identifier.</param>
		/// <returns></returns>
		protected T FindWithZoneId(int zoneId)
		{
			var component = this.zoneIdMap.Find(zoneId);
			if (component == null)
			{
				// Falls back to components that were loaded but whose zone has not been created
				// yet.
				return this.loadedMap.Find(zoneId);
			}
			return component;
		}

		/// <summary>
		/// Clears the loaded components.
		/// </summary>
		protected void ClearLoadedComponents()
		{
			this.loadedMap.Clear();
		}

		/// <summary>
		/// Adds to loaded components.
		/// </summary>
		/// <param name="component">The component.</param>
		protected void AddToLoadedComponents(T component)
		{
			// A second component with the same zone id replaces the first.
			this.loadedMap[component.ZoneId] = component;
		}

		/// <summary>
		/// Gets the components.
		/// </summary>
		/// <value>
		/// The components.
		/// </value>
		protected IEnumerable<T> Components
		{
			get
			{
				return this.zoneMap.Values;
			}
		}

		/// <summary>
		/// Gets the component count.
		/// </summary>
		/// <value>
		/// The component count.
		/// </value>
		public int ComponentCount
		{
			get
			{
				return this.zoneMap.Count;
			}
		}

		/// <summary>
		/// Serializes this instance.
		/// </summary>
		/// <param name="writer"></param>
		public override void Serialize(XmlWriter writer)
		{
			// Only components attached to live zones are written; loaded components still waiting
			// for their zone are not saved again.
			foreach (var pair in this.zoneMap)
			{
				WRITER.Write(writer, pair.Value);
			}
		}

		/// <summary>
		/// Deserializes the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		public override void Deserialize(SimpleXmlNode node)
		{
			// Loading replaces any earlier set of loaded components; children whose tag is not the
			// component type's name are skipped.
			this.loadedMap.Clear();
			var tagName = typeof(T).Name;
			for (var i = 0; i < node.Children.Count; i++)
			{
				var childNode = node.Children[i];
				if (!childNode.TagName.Equals(tagName))
				{
					continue;
				}
				var component = new T();
				LOADER.Load(childNode, component);
				Assertion.Assert(component.ZoneId >= 0);
				this.AddToLoadedComponents(component);
			}
		}
	}
}
