/*
 * Stores at most one ordinary object and one task object per layer name, in two separate maps. Add
 * routes each object by IsTask. Lookups and removals reject the literal layer name "Tasks".
 */
using System.Collections.Generic;
using System.Xml.Schema;
using Common;

namespace Game
{
	internal class ObjectDataContainer
	{
		private readonly Dictionary<string, ObjectData> objectMap = new Dictionary<string, ObjectData>();
		private readonly Dictionary<string, ObjectData> taskObjectMap = new Dictionary<string, ObjectData>();

		public ObjectDataContainer()
		{
		}

		public void Add(ObjectData data)
		{
			if (data.IsTask)
			{
				// A worker-task item is filed under the TileLayer of the item it builds, so it is
				// found by the layer the finished item will use. A dismantle marker is filed under
				// its own layer.
				if (data.TileData.WorkerTask)
				{
					Assertion.Assert(!taskObjectMap.ContainsKey(data.BuildItemData.TileLayer));
					taskObjectMap[data.BuildItemData.TileLayer] = data;
				}
				else
				{
					Assertion.Assert(!taskObjectMap.ContainsKey(data.Layer));
					taskObjectMap[data.Layer] = data;
				}
			}
			else
			{
				// A second ordinary object on the same layer fails this assertion. Without the
				// assertion, the newer object would replace the older one.
				Assertion.Assert(objectMap.Find(data.Layer) == null);
				objectMap[data.Layer] = data;
			}
		}
		
		public ObjectData Get(string layer)
		{
			Assertion.Assert(!"Tasks".EqualsString(layer));
			return objectMap.Find(layer);
		}

		//=============================================================================
		//                               TASKS
		//=============================================================================
		
		public ObjectData GetTask(string layer)
		{
			Assertion.Assert(!"Tasks".EqualsString(layer));
			return taskObjectMap.Find(layer);
		}

		//=============================================================================
		//                                 REMOVE METHODS
		//=============================================================================
		
		public void Remove(string layer)
		{
			Assertion.Assert(!"Tasks".EqualsString(layer));
			objectMap.Remove(layer);
		}

		//=============================================================================
		//                               REMOVE TASKS
		//=============================================================================

		public void RemoveTask(string layer)
		{
			Assertion.Assert(!"Tasks".EqualsString(layer));
			taskObjectMap.Remove(layer);
		}
	}
}
