using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Math;
using Common.Query;
using Common.Utils;
using UnityEngine;
namespace Game
{
	/// <summary>
	/// A game zone.
	/// A zone is a set of positions with the same ZoneProperty assigned.
	/// </summary>
	public class Zone
	{
		/// <summary>
		/// Created on the first AddComponent, so zones with no components never allocate it;
		/// lookups must allow for it still being null.
		/// </summary>
		private Dictionary<System.Type, IZoneComponent> componentMap;


		/// <summary>
		/// The objects manager
		/// </summary>
		private ZoneObjectsManager objectsManager;

		/// <summary>
		/// The requirements manager
		/// </summary>
		private ZoneRequirementsManager requirementsManager;

		/// <summary>
		/// The changed listeners
		/// </summary>
		private SimpleList<System.Action> changedListeners;

		/// <summary>
		/// The labels bounds resolver
		/// </summary>
		private readonly ZoneLabelBoundsResolver labelBoundsResolver;

		/// <summary>
		/// The positions
		/// </summary>
		private HashSet<IntVector2> positions = new HashSet<IntVector2>();

		/// <summary>
		/// The zone type
		/// </summary>
		private string type;

		/// <summary>
		/// The rectangle
		/// </summary>
		private RTree.Rectangle rectangle;

		/// <summary>
		/// The active
		/// </summary>
		private bool active;

		/// <summary>
		/// The zone identifier.
		/// </summary>
		private int id;

		/// <summary>
		/// The static data
		/// </summary>
		private ZoneStaticData staticData;

		/// <summary>
		/// The bounding box
		/// </summary>
		private readonly IntAabb2 boundingBox = new IntAabb2();

		/// <summary>
		/// The gender index
		/// </summary>
		private int genderIndex = Gender.ANY.Index;

		/// <summary>
		/// The gender
		/// </summary>
		private Gender gender = Gender.ANY;



		/// <summary>
		/// The observers
		/// </summary>
		private SimpleList<ZoneObserver> observers = new SimpleList<ZoneObserver>();

		/// <summary>
		/// The labels bounds
		/// </summary>
		private readonly IntAabb2 labelBounds = new IntAabb2();

		/// <summary>
		/// The within zone position
		/// </summary>
		private IntVector2 withinZonePosition = new IntVector2();


		/// <summary>
		/// Initializes a new instance of the <see cref="Zone" /> class.
		/// </summary>
		public Zone()
		{
			// The managers and the label resolver are built in the parameterless constructor too,
			// so a zone restored from save data has them before any persisted property is set.
			this.objectsManager = new ZoneObjectsManager(this);
			this.requirementsManager = new ZoneRequirementsManager(this);
			this.labelBoundsResolver = new ZoneLabelBoundsResolver(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Zone" /> class.
		/// </summary>
		/// <param name="zoneType">Type of the zone.</param>
		/// <param name="id">The identifier.</param>
		/// <param name="min">The minimum.</param>
		/// <param name="max">The maximum.</param>
		public Zone(string zoneType, int id, IntVector2 min, IntVector2 max)
			: this()
		{
			this.type = zoneType;
			this.id = id;
			this.active = true;
			// Bounds are emptied before the first Add so the box grows only from the rectangle's
			// tiles; label bounds are then copied from that box to start out equal to it.
			this.Clear();
			this.Add(min, max);
			this.labelBounds.Copy(boundingBox);
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			this.positions.Clear();
			this.boundingBox.Empty();
		}

		/// <summary>
		/// Adds the specified minimum.
		/// </summary>
		/// <param name="min">The minimum.</param>
		/// <param name="max">The maximum.</param>
		public void Add(IntVector2 min, IntVector2 max)
		{
			// Both ends are inclusive: min (2,3) and max (4,3) add three tiles. If min is greater
			// than max on either axis, nothing is added.
			for (var x = min.x; x <= max.x; x++)
			{
				for (var y = min.y; y <= max.y; y++)
				{
					this.Add(new IntVector2(x, y));
				}
			}
		}

		/// <summary>
		/// Adds the specified position.
		/// </summary>
		/// <param name="position">The position.</param>
		public void Add(IntVector2 position)
		{
			// Duplicates are ignored, so observers hear about each tile only once and the bounding
			// box is not grown again.
			if (this.positions.Contains(position))
			{
				return;
			}
			this.positions.Add(position);
			// The box only grows here. After tiles are taken out of the set, it may be larger than
			// the zone until RecreateBoundingBox is called.
			this.boundingBox.AddToContain(position);
			for (var i = 0; i < observers.Count; i++)
			{
				observers[i].OnPositionAdded(position);
			}
		}

		/// <summary>
		/// Adds the specified minimum.
		/// </summary>
		/// <param name="positions">The positions.</param>
		public void Add(IEnumerable<IntVector2> positions)
		{
			foreach (var position in positions)
			{
				this.Add(position);
			}
		}

		/// <summary>
		/// Gets the minimum bounds.
		/// </summary>
		/// <value>
		/// The minimum bounds.
		/// </value>
		public IntVector2 MinimumBounds
		{
			get
			{
				return this.boundingBox.Min;
			}
		}

		/// <summary>
		/// Gets the maximum bounds.
		/// </summary>
		/// <value>
		/// The maximum bounds.
		/// </value>
		public IntVector2 MaximumBounds
		{
			get
			{
				return this.boundingBox.Max;
			}
		}

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>
		/// The zone type.
		/// </value>
		[Persist]
		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is active.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is active; otherwise, <c>false</c>.
		/// </value>
		[Persist]
		public bool IsActive
		{
			get
			{
				return this.active;
			}
			set
			{
				this.active = value;
			}
		}

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>
		/// The identifier.
		/// </value>
		[Persist]
		public int Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is usable.
		/// That means takes part in city object movements.
		/// It needs to be active and to have all requirements completed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is usable; otherwise, <c>false</c>.
		/// </value>
		public bool IsUsable
		{
			get { return this.IsActive && this.RequirementsCompleted; }
		}
		/// <summary>
		/// Gets the rectangle.
		/// </summary>
		/// <value>The rectangle.</value>
		public RTree.Rectangle Rectangle
		{
			get
			{
				var min = this.boundingBox.Min;
				var max = this.boundingBox.Max;
				// One rectangle is reused and refreshed from the current bounds on every read, so
				// callers that hold on to it will see it change later.
				if (this.rectangle == null)
				{
					this.rectangle = new RTree.Rectangle();
				}
				this.rectangle.Set(min.x, min.y, max.x, max.y);
				return this.rectangle;
			}
		}

		/// <summary>
		/// Gets or sets the index of the gender.
		/// </summary>
		/// <value>
		/// The index of the gender.
		/// </value>
		[Persist(3)]
		public int GenderIndex
		{
			get
			{
				return this.genderIndex;
			}
			set
			{
				this.genderIndex = value;
				// Index and Gender are kept in step here, so a restored index also sets Gender,
				// and change listeners are notified every time, even if the value is the same.
				this.gender = Gender.Convert(this.genderIndex);
				this.NotifyChanged();
			}
		}

		/// <summary>
		/// Gets the gender.
		/// </summary>
		/// <value>
		/// The gender.
		/// </value>
		public Gender Gender
		{
			get
			{
				// NONE is expected never to be stored; ANY is the unrestricted default.
				Assertion.Assert(this.gender != Gender.NONE);
				return this.gender;
			}
		}

		/// <summary>
		/// Marks this zone as not active.
		/// </summary>
		public void Deactivate()
		{
			this.active = false;
		}

		/// <summary>
		/// Gets the random position.
		/// </summary>
		/// <returns></returns>
		public IntVector2 GetRandomPosition()
		{
			// Range with int arguments excludes the upper bound, so the index is always in range.
			// On an empty zone ElementAt will throw. This walks the set, so it costs time in
			// proportion to the number of tiles.
			var index = UnityEngine.Random.Range(0, this.positions.Count);
			return this.positions.ElementAt(index);
		}

		/// <summary>
		/// Withins the zone.
		/// </summary>
		/// <param name="tilePos">The tile position.</param>
		/// <returns></returns>
		public bool Contains(IntVector2 tilePos)
		{
			return this.positions.Contains(tilePos);
		}

		/// <summary>
		/// Gets the width of the label.
		/// </summary>
		/// <value>
		/// The width of the label.
		/// </value>
		public int LabelWidth
		{
			get
			{
				// Bounds are inclusive, so min x 2 and max x 4 give a width of 3.
				return this.labelBounds.Max.x - this.labelBounds.Min.x + 1;
			}
		}

		/// <summary>
		/// Gets the height of the label.
		/// </summary>
		/// <value>
		/// The height of the label.
		/// </value>
		public int LabelHeight
		{
			get
			{
				return this.labelBounds.Max.y - this.labelBounds.Min.y + 1;
			}
		}

		/// <summary>
		/// Gets the static data.
		/// </summary>
		/// <value>
		/// The static data.
		/// </value>
		public ZoneStaticData StaticData
		{
			get
			{
				// Loaded by a query on first use and then cached. Changing Type later does not
				// load new data.
				if (this.staticData == null)
				{
					Assertion.AssertNotEmpty(this.type);
					var request = QuerySystem.Start("GetZoneStaticData");
					request.AddParameter("ZoneType", this.type);
					this.staticData = QuerySystem.Complete<ZoneStaticData>(request);
				}
				return this.staticData;
			}
		}

		/// <summary>
		/// Containses the object rectangle.
		/// </summary>
		/// <param name="objectData">The object data.</param>
		/// <returns></returns>
		public bool ContainsObjectRectangle(ObjectData objectData)
		{
			// Only the two corner tiles are checked. IsWithinZone checks every tile of the rotated
			// layout.
			return this.Contains(objectData.MinPos) && this.Contains(objectData.MaxPos);
		}

		/// <summary>
		/// Adds the specified object data.
		/// </summary>
		/// <param name="objectData">The object data.</param>
		public void AddObject(ObjectData objectData)
		{
			// Objects whose corners are not both inside the zone are ignored, and the requirements
			// are not checked again.
			if (!this.ContainsObjectRectangle(objectData))
			{
				return;
			}
			this.objectsManager.Add(objectData);
			this.requirementsManager.CheckRequirements();
		}

		/// <summary>
		/// Removes the specified object data.
		/// </summary>
		/// <param name="objectData">The object data.</param>
		public void RemoveObject(ObjectData objectData)
		{
			this.objectsManager.Remove(objectData);
			this.requirementsManager.CheckRequirements();
		}

		/// <summary>
		/// Subscribes the requirements completed.
		/// </summary>
		/// <param name="listener">The listener.</param>
		public void SubscribeRequirementsCompleted(System.Action<bool> listener)
		{
			this.requirementsManager.SubscribeRequirementsCompleted(listener);
		}

		/// <summary>
		/// Determines whether this instance has object the specified object name.
		/// </summary>
		/// <param name="objectName">Name of the object.</param>
		/// <returns>
		///   <c>true</c> if this instance has object the specified object name; otherwise, <c>false</c>.
		/// </returns>
		public bool HasObject(string objectName)
		{
			return this.objectsManager.HasObject(objectName);
		}

		/// <summary>
		/// Gets the objects.
		/// </summary>
		/// <param name="objectName">Name of the object.</param>
		/// <returns>The objects</returns>
		public IEnumerable<ObjectData> GetObjects(string objectName)
		{
			return this.objectsManager.GetObjects(objectName);
		}

		/// <summary>
		/// Gets the object count.
		/// </summary>
		/// <param name="objectName">Name of the object.</param>
		/// <returns>The object count</returns>
		public int GetObjectCount(string objectName)
		{
			return this.objectsManager.GetObjectCount(objectName);
		}

		/// <summary>
		/// Gets the random object.
		/// </summary>
		/// <param name="objectName">Name of the object.</param>
		/// <returns>The random object</returns>
		public ObjectData GetRandomObject(string objectName)
		{
			return this.objectsManager.GetRandomObject(objectName);
		}

		/// <summary>
		/// Clears the objects.
		/// </summary>
		public void ClearObjects()
		{
			this.objectsManager.Clear();
		}

		/// <summary>
		/// Adds the component.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="component">The component.</param>
		public void AddComponent<T>(T component) where T : IZoneComponent
		{
			if (this.componentMap == null)
			{
				this.componentMap = new Dictionary<System.Type, IZoneComponent>();
			}
			var type = typeof(T);
			// Each zone holds at most one component per type; the key is the compile-time T, not
			// the runtime type of the object.
			Assertion.Assert(!this.componentMap.ContainsKey(type));
			this.componentMap[type] = component;
		}

		/// <summary>
		/// Removes the component.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns>Removed component.</returns>
		public T RemoveComponent<T>() where T : IZoneComponent
		{
			var type = typeof(T);
			// Assumes AddComponent has already been called; if the map was never created, this
			// fails.
			var result = (T)this.componentMap.Find(type);
			this.componentMap.Remove(type);
			return result;
		}

		/// <summary>
		/// Gets the component.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns>Gets the component with the specified type.</returns>
		public T GetComponent<T>() where T : IZoneComponent
		{
			// No component has been added yet, so the result is the default value.
			if (this.componentMap == null)
			{
				return default(T);
			}
			var type = typeof(T);
			return (T)this.componentMap.Find(type);
		}


		/// <summary>
		/// Determines whether the specified gender is allowed in this zone.
		/// </summary>
		/// <param name="gender">The gender.</param>
		/// <returns>
		///   <c>true</c> if the specified gender is allowed; otherwise, <c>false</c>.
		/// </returns>
		public bool IsAllowed(Gender gender)
		{
			// An unrestricted zone admits everyone, and anyone without a gender is admitted to any
			// zone.
			if (this.Gender == Gender.ANY || this.Gender == Gender.NONE)
			{
				return true;
			}
			if (gender == Gender.NONE)
			{
				return true;
			}
			return this.Gender == gender;
		}

		/// <summary>
		/// Checks the requirements.
		/// </summary>
		public void CheckRequirements()
		{
			this.requirementsManager.CheckRequirements();
		}

		/// <summary>
		/// Gets a value indicating whether [requirements completed].
		/// </summary>
		/// <value>
		///   <c>true</c> if [requirements completed]; otherwise, <c>false</c>.
		/// </value>
		public bool RequirementsCompleted
		{
			get
			{
				return this.requirementsManager.RequirementsCompleted;
			}
		}

		/// <summary>
		/// Gets the requirements check results.
		/// </summary>
		/// <value>
		/// The requirements check results.
		/// </value>
		public IEnumerable<ZoneRequirementCheckResult> RequirementsCheckResults
		{
			get
			{
				return this.requirementsManager.RequirementsCheckResults;
			}
		}

		/// <summary>
		/// Adds the changed listener.
		/// </summary>
		/// <param name="listener">The listener.</param>
		public void AddChangedListener(System.Action listener)
		{
			if (this.changedListeners == null)
			{
				this.changedListeners = new SimpleList<System.Action>(1);
			}
			this.changedListeners.Add(listener);
		}

		/// <summary>
		/// Notifies the changed.
		/// </summary>
		public void NotifyChanged()
		{
			if (this.changedListeners == null)
			{
				return;
			}
			for (var i = 0; i < this.changedListeners.Count; i++)
			{
				this.changedListeners[i]();
			}
		}

		/// <summary>
		/// Recreates the bounding box.
		/// </summary>
		public void RecreateBoundingBox()
		{
			this.boundingBox.Empty();
			foreach (var pos in this.positions)
			{
				this.boundingBox.AddToContain(pos);
			}
		}

		/// <summary>
		/// Gets the positions.
		/// </summary>
		/// <value>
		/// The positions.
		/// </value>
		public IEnumerable<IntVector2> Positions
		{
			get
			{
				return this.positions;
			}
		}

		/// <summary>
		/// Gets the labels bounds.
		/// </summary>
		/// <value>
		/// The labels bounds.
		/// </value>
		[Persist]
		public IntAabb2 LabelBounds
		{
			get
			{
				// An empty label area falls back to the zone's bounding box, so after loading it
				// still has a usable size.
				if (labelBounds.IsEmpty)
				{
					labelBounds.Copy(this.boundingBox);
				}
				return this.labelBounds;
			}
			set
			{
				this.labelBounds.Copy(value);
			}
		}

		/// <summary>
		/// Resolves the middle.
		/// </summary>
		/// <param name="holder">The holder.</param>
		public void ResolveMiddle(IntVector2 holder)
		{
			holder.Set(this.boundingBox.Center);
		}

		/// <summary>
		/// Determines whether [is within zone] [the specified object data].
		/// </summary>
		/// <param name="objectData">The object data.</param>
		/// <returns>
		///   <c>true</c> if [is within zone] [the specified object data]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsWithinZone(ObjectData objectData)
		{
			var layout = objectData.RotatedLayout;
			var min = objectData.MinPos;
			for (var tileX = 0; tileX < layout.Width; tileX++)
			{
				for (var tileY = 0; tileY < layout.Height; tileY++)
				{
					// One shared vector is reused to avoid allocating a new one per tile; because
					// of this the method is not reentrant.
					this.withinZonePosition.x = min.x + tileX;
					this.withinZonePosition.y = min.y + tileY;
					var exists = this.Contains(this.withinZonePosition);
					if (!exists)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Adds the objects.
		/// </summary>
		/// <param name="otherZone">The other zone.</param>
		public void AddObjects(Zone otherZone)
		{
			this.objectsManager.AddObjects(otherZone.objectsManager);
		}

		/// <summary>
		/// Adds the observer.
		/// </summary>
		/// <param name="observer">The observer.</param>
		public void AddObserver(ZoneObserver observer)
		{
			if (this.observers.Contains(observer))
			{
				return;
			}
			this.observers.Add(observer);
		}

		/// <summary>
		/// Notifies the observers that this zone was merged.
		/// </summary>
		public void NotifyMerged()
		{
			for (var i = 0; i < this.observers.Count; i++)
			{
				this.observers[i].OnZoneMerged();
			}
		}

		/// <summary>
		/// Recalculates the label bounds.
		/// </summary>
		/// <returns>The label bounds</returns>
		public System.Collections.IEnumerator RecalculateLabelBounds()
		{
			// Observers are told only after the resolver's work finishes, when this runs as a
			// coroutine.
			yield return this.labelBoundsResolver.Recalculate();
			for (var i = 0; i < this.observers.Count; i++)
			{
				this.observers[i].OnLabelBoundsRecalculated(this.labelBounds);
			}
		}


		/// <summary>
		/// Gets the positions count.
		/// </summary>
		/// <value>
		/// The positions count.
		/// </value>
		public int PositionsCount
		{
			get
			{
				return this.positions.Count;
			}
		}
	}
}
