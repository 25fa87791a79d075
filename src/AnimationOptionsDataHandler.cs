/*
 * Publishes the assigned AnimationOptionsDataPool through the query system. Queries named
 * "GetAnimationOptionsData" are answered for this component's lifetime.
 */
using Common;
using Common.Query;
using UnityEngine;

namespace Game
{
    public class AnimationOptionsDataHandler: AcademiaComponent
    {
        [SerializeField]
        private AnimationOptionsDataPool dataPool;

        public AnimationOptionsDataHandler()
        {

        }

        private void Awake()
        {
            Assertion.AssertNotNull(dataPool);

            QuerySystem.RegisterResolver("GetAnimationOptionsData", (IQueryRequest request) => {
                // If ClipId is missing or not a string, this passes null to the pool lookup.
                var clipId = request.GetParameter("ClipId") as string;
                return dataPool.Get(clipId);
            });
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver("GetAnimationOptionsData");
        }

    }
}
