/*
 * Caches, per category, the set of item ids produced by that category's build selectors. For a
 * selector whose static data is a worker task, its "BuildItem" property is used instead of ItemId.
 * The first call for a category builds and stores the set. Later calls return the same HashSet
 * instance, so changes a caller makes to it also change the cache.
 */
namespace Game
{
	using System.Collections.Generic;
	using Common;

	public class ObjectCategoryManager
	{
		private readonly Dictionary<string, HashSet<string>> map = new Dictionary<string, HashSet<string>> ();

		public HashSet<string> GetObjects (string category)
		{
			HashSet<string> objects = map.Find(category);
			// A null result means the category has not been built yet.
			if(objects != null) return objects;

			Common.Utils.SimpleList<BuildSelectorObject> buildObjects = BuildSelectorMapping.GetBuildSelectors(category);
			objects = new HashSet<string> ();
			for (int i = 0; i < buildObjects.Count; i++) {
				BuildSelectorObject obj = buildObjects [i];
				TileItemStaticData staticObjData = TileUtils.ResolveStaticData (obj.Id);
				Assertion.AssertNotNull (staticObjData);
				if (staticObjData.WorkerTask) {
					string itemId = staticObjData.GetProperty ("BuildItem");
					objects.Add (itemId);
				} else {
					objects.Add (staticObjData.ItemId);
				}
			}
			map [category] = objects;
			return objects;
		}
	}
}
