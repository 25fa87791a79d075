/*
 * Drives LeanTween from the world timeline. Each frame, the timeline's delta is written into
 * LeanTween's manual delta, so tweens advance at world-time pace.
 */
using Common.Time;
using UnityEngine;

namespace Game
{
    class LeanTweenCustomization : AcademiaComponent
    {
        private TimeReference worldTimeReference;

        public LeanTweenCustomization()
        {

        }

        private void Start()
        {
            // Fetched in Start, not Awake, so the timeline pool can be set up during other
            // objects' Awake.
            this.worldTimeReference = TimeReferencePool.GetInstance().Get("WorldTimeline");
            Assertion.AssertNotNull(worldTimeReference);
        }

        void Update()
        {
            LeanTween.dtManual = worldTimeReference.DeltaTime;
        }
    }
}
