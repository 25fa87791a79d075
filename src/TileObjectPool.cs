/*
 * Serves the "RequestTileObject" query from a PrefabManager, returning a pooled object for the
 * prefab name in the request's Name parameter. The static RequestTileObject wraps that query, and
 * the resolver exists only between Awake and OnDestroy.
 */
using Common;
using Common.Signal;
using Common.Query;
using UnityEngine;

namespace Game
{
    internal class TileObjectPool : MonoBehaviour
    {
        [SerializeField]
        private PrefabManager pool = null;

        private void Awake()
        {
            Assertion.AssertNotNull(pool);
            
            QuerySystem.RegisterResolver("RequestTileObject", request => {
                string name = request.GetParameter("Name") as string;
                return pool.Request(name);
            });
        }
        
        private void OnDestroy()
        {
            QuerySystem.RemoveResolver("RequestTileObject");
        }
        
        public static GameObject RequestTileObject(string name)
        {
            IQueryRequest query = QuerySystem.Start("RequestTileObject");
            query.AddParameter("Name", name);
            return QuerySystem.Complete<GameObject>(query);
        }
    }
}
