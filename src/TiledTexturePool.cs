/*
 * Builds TiledTexture objects from the serialized text assets, keyed by their parsed id, and
 * serves them through the "GetTiledTexture" query. Loading happens on MODS_INSTALLED or lazily on
 * the first query against an empty map. Each load ends by dispatching TILED_TEXTURE_POOL_LOADED.
 */
using Common;
using Common.Signal;
using Common.Query;
using UnityEngine;

namespace Game
{
    internal class TiledTexturePool : MonoBehaviour
    {
        [SerializeField]
        private TextAsset[] tiledTextureFiles = null;

        private System.Collections.Generic.Dictionary<string, TiledTexture> tiledTextureMap = new System.Collections.Generic.Dictionary<string, TiledTexture>();

        private void Awake()
        {
            QuerySystem.RegisterResolver("GetTiledTexture", request => {
                // A query before any load triggers one, so lookups work even if MODS_INSTALLED has
                // not fired yet.
                if(tiledTextureMap.Count == 0)
                {
                    Load(null);
                }
                string id = request.GetParameter("ID") as string;
                return tiledTextureMap.Find(id);
            });

            GameSignals.MODS_INSTALLED.AddListener(Load);
        }
        
        private void OnDestroy()
        {
            GameSignals.MODS_INSTALLED.RemoveListener(Load);
            QuerySystem.RemoveResolver("GetTiledTexture");
        }

        private void Load(ISignalParameters parameters)
        {
            for(int i = 0; i < tiledTextureFiles.Length; i++)
            {
                // Every load creates new instances, so objects returned before a reload are not
                // the ones now in the map.
                TiledTexture tiledtexture = new TiledTexture();
                tiledtexture.Parse(tiledTextureFiles[i].text);
                // A file whose id is already present replaces the stored entry.
                tiledTextureMap[tiledtexture.Id] = tiledtexture;
            }

            GameSignals.TILED_TEXTURE_POOL_LOADED.Dispatch();
        }

        public static TiledTexture GetTiledTexture(string id)
        {
            IQueryRequest query = QuerySystem.Start("GetTiledTexture");
            query.AddParameter("ID", id);
            return QuerySystem.Complete<TiledTexture>(query);
        }
    }
}
