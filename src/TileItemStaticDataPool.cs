/*
 * Pool of static definitions that registers the GetTileItemStaticData query on Awake, answering by
 * id, and removes it on destroy.
 */
using Common.Query;
using Common.Utils;
using UnityEngine;

namespace Game
{
	public class TileItemStaticDataPool : DataClassPool<TileItemStaticData>
	{
		public TileItemStaticDataPool() : base()
		{
		}

		public override void Awake()
		{
			base.Awake();
			QuerySystem.RegisterResolver("GetTileItemStaticData", delegate(Common.Query.IQueryRequest request)
			{
				// The parameter is cast with as, so a non-string value reaches Find as null.
				string tileItemId = request.GetParameter("TileItemId") as string;
				return base.Find(tileItemId);
			});
		}

		void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetTileItemStaticData");
		}
	}
}
