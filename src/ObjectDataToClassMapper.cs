/// <summary>
/// ObjectDataToClassMapper maintains the mapping from ObjectData instances to corresponding ObjectScpts.
/// </summary>
using System;
using System.Collections.Generic;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using System.Xml;
using System.Linq;

namespace Game
{
	/// <summary>
	/// Creates one T for each ObjectData whose TileDataId equals objectName, skipping dismantle
	/// markers, when the object-added signal arrives. It removes that T when the object-removed
	/// signal arrives. Each live instance is tracked in map and classList and also registered as a
	/// component on its ObjectData. Instances read from saved data wait in loadedInstances, keyed
	/// by object id, until an object with that id is added, and are then reused instead of
	/// constructing a new T.
	/// </summary>
	internal abstract class ObjectDataToClassMapper<T> : SignalHandlerAcademiaComponent where T : IObjectDataClass, new()
	{
		//=============================================================================
		//                                 PROTECTED METHODS
		//=============================================================================

		protected ObjectDataToClassMapper()
		{
		}

		//=============================================================================
		//                                UNITY COMPONENT METHODS
		//=============================================================================

		protected override void Awake()
		{
			base.Awake();
			// objectName must be set before Awake runs, either as a serialized field or through
			// ObjectName.
			Assertion.AssertNotEmpty(objectName);
			AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
			AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
		}

		//=============================================================================
		//                                PRIVATE METHODS
		//=============================================================================	

		protected virtual void OnObjectAdded(ISignalParameters parameters)
		{
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			if (objectData.IsDismantleMarker())
				return;
			if (objectName != objectData.TileDataId)
				return;

			T newInstance = ResolveObjectClassInstance(objectData);
			// Adding the same ObjectData twice would add a second entry to classList and trip the
			// duplicate-type assertion in AddComponent.
			map[objectData] = newInstance;
			classList.Add(newInstance);
			// The instance is registered under T, so other code can reach it with
			// objectData.GetComponent<T>().
			objectData.AddComponent<T>(newInstance);
			InstanceAdded(newInstance);
		}

		protected virtual void InstanceAdded(T instance)
		{}


		protected virtual void OnObjectRemoved(ISignalParameters parameters)
		{
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			if (objectData.IsDismantleMarker())
				return;
			if (!objectName.Equals(objectData.TileDataId))
				return;
			
			// Remove asserts that the object had an instance. InstanceRemoved receives that
			// instance after it has been detached from the map, the list and the ObjectData.
			T removedInstance = Remove(objectData);
			InstanceRemoved(removedInstance);
		}

		private T Remove(ObjectData objectData)
		{
			T removedInstance = map.Find(objectData);
			Assertion.AssertNotNull(removedInstance);
			objectData.RemoveComponent<T>();
			map.Remove(objectData);
			classList.Remove(removedInstance);
			return removedInstance;
		}

		protected virtual void InstanceRemoved(T instance)
		{

		}

		private T ResolveObjectClassInstance(ObjectData objectData)
		{
			T instance;
			// A loaded instance is used for one object only and is then removed from
			// loadedInstances. Assigning ObjectData on an ObjectDataClassAdapter checks that the
			// two ids agree.
			instance = loadedInstances.Find(objectData.ObjectId);
			if (instance != null)
			{
				loadedInstances.Remove(objectData.ObjectId);
				instance.ObjectData = objectData;
				return instance;
			}
			instance = new T();
			instance.ObjectData = objectData;
			return instance;
		}

		//=============================================================================
		//                                  PROPERTIES
		//=============================================================================

		protected string ObjectName
		{
			set { objectName = value; }
			get { return objectName; }
		}

		//=============================================================================
		//                               PROTECTED METHODS
		//=============================================================================

		protected T GetInstance(ObjectData objectData)
		{
			return map.Find(objectData);
		}

		protected void AddLoadedInstance(T instance)
		{
			// A second instance with the same object id replaces the earlier waiting one.
			loadedInstances[instance.ObjectId] = instance;
		}

		protected IEnumerable<T> Instances
		{
			// This enumerates the live map, so instances must not be added or removed while
			// iterating.
			get { return map.Values;}
		}

		//=============================================================================
		//                               PERSISTENCE
		//=============================================================================

		public override void Serialize(XmlWriter writer)
		{
			base.Serialize(writer);
			foreach (var pair in map)
			{
				// Only instances bound to a current object are written. Loaded instances not yet
				// matched to an object are left out.
				instanceWriter.Write(writer, pair.Value);
			}
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			base.Deserialize(node);
			int count = node.Children.Count;
			for (int i=0; i!= count; ++i)
			{
				SimpleXmlNode child = node.Children[i];
				// Only children tagged with the instance class's name (as Serialize writes them)
				// are loaded as instances; others belong to the base data.
				if (typeof(T).Name.Equals (child.TagName))
				{
					T instance = new T();
					instanceLoader.Load(child, instance);
					// Keyed by the persisted ObjectId so ResolveObjectClassInstance can match them
					// when objects with those ids are added later. This requires loading to happen
					// before those objects are added.
					loadedInstances[instance.ObjectId] = instance;
				}
			}
		}

		//=============================================================================
		//                                 PRIVATE DATA
		//=============================================================================
		
		[SerializeField] private string objectName;
		/// <summary>
		/// Kept in step with map on every add and remove.
		/// </summary>
		[SerializeField] private List<T> classList = new List<T>();
		private Dictionary<ObjectData, T> map = new Dictionary<ObjectData, T>();
		private Dictionary<int, T> loadedInstances = new Dictionary<int, T>();
		private InstanceWriter instanceWriter = new InstanceWriter(typeof(T));
		private InstanceLoader instanceLoader = new InstanceLoader(typeof(T));
	}
}
