/*
 * Keeps an index of placed objects grouped by each ObjectData's TileDataId, so requirement checks
 * can count and sample objects by name. Add, Remove and AddObjects all go through ResolveList,
 * which creates a name's list the first time it is needed. The query methods only look lists up
 * and treat a missing list as no objects.
 */
using Common.Math;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Common;
using Common.Signal;

namespace Game
{
    class ZoneObjectsManager
    {

        readonly Zone owner;
        Dictionary<string, List<ObjectData>> objectsMap = new Dictionary<string, List<ObjectData>>();

        public ZoneObjectsManager(Zone owner)
        {
            this.owner = owner;
        }

        public void Clear()
        {
            objectsMap.Clear();
        }

        public void Add(ObjectData objectData)
        {
            List<ObjectData> list = ResolveList(objectData.TileDataId);
            // The Contains check keeps an object from being listed twice under the same name, at
            // the cost of a linear scan of that list.
            if (!list.Contains(objectData))
            {
                list.Add(objectData);
            }
        }

        public void AddObjects(ZoneObjectsManager other)
        {
            Assertion.Assert(this != other);
            // Entries are appended as they are, without the Contains check that Add performs.
            foreach (KeyValuePair<string, List<ObjectData>> pair in other.objectsMap)
            {
                List<ObjectData> list = ResolveList(pair.Key);
                list.AddRange(pair.Value);
            }
        }

        public void Remove(ObjectData objectData)
        {
            // Because ResolveList creates missing lists, removing from a name never seen leaves an
            // empty list behind. HasObject and GetObjectCount still report none, since they check
            // Count.
            List<ObjectData> list = ResolveList(objectData.TileDataId);
            list.Remove(objectData);
        }

        List<ObjectData> ResolveList(string objectName)
        {
            List<ObjectData> list = objectsMap.Find(objectName);
            if (list != null)
            {
                return list;
            }
            list = new List<ObjectData>();
            objectsMap[objectName] = list;
            return list;
        }

        public bool HasObject(string objectName)
        {
            List<ObjectData> list = objectsMap.Find(objectName);
            return list != null && list.Count > 0;
        }

        public IEnumerable<ObjectData> GetObjects(string objectName)
        {
            // Returns the stored list itself, or null when no list exists for the name, so callers
            // must check for null before enumerating.
            return objectsMap.Find(objectName);
        }

        public int GetObjectCount(string objectName)
        {
            List<ObjectData> list = objectsMap.Find(objectName);
            if(list == null)
            {
                return 0;
            }
            return list.Count;
        }

        public ObjectData GetRandomObject(string objectName)
        {
            List<ObjectData> list = objectsMap.Find(objectName);
            if (list != null && list.Count > 0)
            {
                // Random.Range with integer arguments excludes the upper bound, so a list of 3
                // gives an index of 0, 1 or 2.
                return list[Random.Range(0,list.Count)];
            }
            return null;
        }

    }
}
