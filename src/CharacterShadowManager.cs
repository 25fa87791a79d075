/*
 * Drives the shadows of registered characters across a game day running from hour 6 to hour 18. A
 * countdown timer spanning that span is polled every frame, and its ratio becomes an angle and an
 * intensity that are pushed to every CharacterShadow added through Add. Hour-changed signals move
 * the timer to the signalled hour and apply the shadows at once. The timer is built by whichever
 * comes first, Start or the first hour signal. The single instance is created on first access on
 * its own GameObject, which also gets a DontDestroyOnLoadComponent.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Signal;
using Common.Query;

namespace Game
{
    public class CharacterShadowManager : AcademiaComponent
    {
        private static CharacterShadowManager INSTANCE = null;

        private float wholeDuration;

        private CountdownTimer timer;

        private float startHour = 6.0f;

        private float endHour = 18.0f;

        private float startingAngle = 200.0f;

        private float endAngle = 20.0f;

        private HashSet<CharacterShadow> instances = new HashSet<CharacterShadow>();

        public static CharacterShadowManager Instance
        {
            get
            {
                // The first access creates the object, so any caller of Instance gets a live
                // manager.
                if(INSTANCE == null)
                {
                    GameObject go = new GameObject("CharacterShadowManager");
                    go.AddComponent<DontDestroyOnLoadComponent>();
                    INSTANCE = go.AddComponent<CharacterShadowManager>();
                }
                return INSTANCE;
            }
        }

		private void Awake()
		{
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
		}

        private void OnDestroy()
        {
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
        }

        private void PrepareTimer()
        {
            float secondsPerGameMinute = QuerySystem.Query<float>("GetSecondsPerGameMinute");
            // Seconds per game minute times 60 minutes times 12 hours; for example, 0.5 seconds
            // per minute gives a timer of 360 seconds.
            wholeDuration = secondsPerGameMinute * 60 * (endHour - startHour);
            timer = new CountdownTimer(wholeDuration, "WorldTimeline");
        }

		private void Start()
		{
            // An hour signal that arrives before Start may already have built the timer.
            if(timer == null)
            {
                this.PrepareTimer();
            }
		}

		private void Update()
		{
            timer.Update();
            UpdateShadows(timer.GetRatio());
		}

        private void UpdateShadows(float dayRatio)
        {
            dayRatio = Mathf.Clamp(dayRatio, 0.0f, 1.0f);
            // The angle sweeps from 200 down to 20 degrees; a ratio of 0.5 gives 110.
            float angle = Mathf.Lerp(startingAngle, endAngle, dayRatio);

            float intensity = 1.0f;

            // Intensity is 1 at both ends of the day and 0 at midday: a ratio of 0.25 or 0.75
            // gives 0.5.
            if(dayRatio > 0.5f)
            {
                intensity = (dayRatio - 0.5f) / 0.5f;
            }
            else
            {
                intensity = 1.0f - (dayRatio / 0.5f);
            }

            foreach(CharacterShadow shadow in instances)
            {
                shadow.UpdateShadow(angle, intensity);
            }
        }

        public void Add(CharacterShadow shadow)
        {
            instances.Add(shadow);
        }

        public void Remove(CharacterShadow shadow)
        {
            instances.Remove(shadow);
        }

        private void OnHourChanged(ISignalParameters parameters)
        {
            if (timer == null)
            {
                this.PrepareTimer();
            }

            int currentHour = (int)parameters.GetParameter("Hour");
            // Hour 9 gives (9 - 6) / 12 = 0.25, so the timer jumps to a quarter of wholeDuration.
            float dayRatio = (currentHour - startHour) / (endHour - startHour);
            timer.SetPolledTime(wholeDuration * dayRatio);

            UpdateShadows(dayRatio);

        }

    }
}
