/*
 * Keeps a running count of placed objects for each tile item id, fed by the object-added and
 * object-removed signals. Each count is keyed by the ItemId of the object's static tile data.
 * Awake subscribes to both signals and registers a "GetObjectCount" query resolver that reads the
 * map, and OnDestroy removes that resolver. The static GetObjectCount sends a query under the same
 * name, so it answers from this component's map while the component exists.
 */
using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
	public class ObjectCountManager : SignalHandlerAcademiaComponent
	{
		//=============================================================================
		//                                 PUBLIC METHODS
		//=============================================================================
		
		public ObjectCountManager()
		{
		}

		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
			AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
			QuerySystem.RegisterResolver("GetObjectCount", delegate(IQueryRequest request)
			{
				// The parameter name "TileItemId" must match the one GetObjectCount adds to the
				// request.
				var tileItemId = request.GetParameter("TileItemId") as string;
				return countMap.Find(tileItemId);
			});
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			QuerySystem.RemoveResolver("GetObjectCount");
		}

		//=============================================================================
		//                                PRIVATE METHODS
		//=============================================================================

		private void OnObjectAdded(ISignalParameters parameters)
		{
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			string key = objectData.TileData.ItemId;

			// The first object with a given id creates its entry at 1, and each later one adds 1.
			if (countMap.ContainsKey(key))
			{
				countMap[key]++;
			}
			else
			{
				countMap[key] = 1;
			}
		}

		private void OnObjectRemoved(ISignalParameters parameters)
		{
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			string key = objectData.TileData.ItemId;
			
			// An id can only be removed after it was added at least once.
			Assertion.Assert(countMap.ContainsKey(key));

			// The count is clamped at zero and the entry stays in the map. A count of 1 becomes 0,
			// and a further removal computes -1, which is stored as 0.
			int result = countMap[key]-1;
			countMap[key] = result < 0 ? 0 : result;
		}

		//=============================================================================
		//                                STATIC METHODS
		//=============================================================================
		
		public static int GetObjectCount(string objectName)
		{
			IQueryRequest request = QuerySystem.Start("GetObjectCount");
			request.AddParameter("TileItemId", objectName);
			// Complete<int> returns the resolver's result as an int.
			return QuerySystem.Complete<int>(request);
		}
		
		//=============================================================================
		//                                 PRIVATE DATA
		//=============================================================================
		
		private readonly Dictionary<string, int> countMap = new Dictionary<string, int>();
	}
}
