/*
 * A pool of seal icon entries. On Awake it registers two query resolvers: "GetSealIcon" returns
 * the entry at an integer "Index" parameter, and "GetSealIconCount" returns the pool size. Both
 * are removed when the pool is destroyed.
 */
using System;
using Common.Query;
using Common.Utils;
using UnityEngine;

namespace Game
{
	public class SealIconsPool : DataClassPool<SealIconData>
	{
		public override void Awake()
		{
			base.Awake();
         
			QuerySystem.RegisterResolver("GetSealIcon", delegate(IQueryRequest request)
			{
				// The parameter must hold a boxed int; any other type makes this cast throw.
				int index = (int)request.GetParameter("Index");
				return GetAt(index);
			});
         
			QuerySystem.RegisterResolver("GetSealIconCount",
				delegate(IQueryRequest request) { return Count; });
		}
      
      
		private void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetSealIcon");
			QuerySystem.RemoveResolver("GetSealIconCount");
		}
	}
}
