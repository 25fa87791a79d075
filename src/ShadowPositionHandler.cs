/*
 * Moves a shadow material's offset over the day from hour 6 to hour 18. A countdown timer built in
 * Start is polled every frame, so Update depends on Start having run. The timer's ratio becomes a
 * direction, from an angle swept from 225 to 45 degrees, and a length. Their product is written to
 * the material's "_Offset". Hour-changed signals move the timer to the signalled hour and apply
 * the offset at once.
 */
using UnityEngine;
using Common.Signal;
using Common.Query;

namespace Game
{
    public class ShadowPositionHandler : SignalHandlerAcademiaComponent
    {
        private static Vector4 MATERIAL_OFFSET = new Vector4();

        [SerializeField]
        private Material shadowMaterial;

        private float wholeDuration;

        private CountdownTimer timer;

        [SerializeField]
        private int startHour = 6;

        [SerializeField]
        private int endHour = 18;

        [SerializeField]
        private float maxLength = 0.2f;

        [SerializeField]
        private float startingAngle = 225;

        [SerializeField]
        private float endAngle = 45;

        private float length = 0.2f;

        private Vector3 direction = VectorUtils.ZERO;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(shadowMaterial);
            AddSignalListener(GameSignals.HOUR_CHANGED, OnHourChanged);
        }

        private void Start()
        {
            float secondsPerGameMinute = QuerySystem.Query<float>("GetSecondsPerGameMinute");
            wholeDuration = secondsPerGameMinute * 60 * (endHour - startHour);
            timer = new CountdownTimer(wholeDuration, "WorldTimeline");
        }

        private void Update()
        {
            timer.Update();
            UpdateShadow(timer.GetRatio());
        }

        private void OnHourChanged(ISignalParameters parameters)
        {
            int currentHour = (int)parameters.GetParameter("Hour");
            // The casts keep the integer hours from dividing as integers; hour 12 gives 6 / 12 =
            // 0.5.
            float dayRatio = (float)(currentHour - startHour) / (float)(endHour - startHour);
            timer.SetPolledTime(wholeDuration * dayRatio);

            UpdateShadow(dayRatio);
        }

        private void UpdateShadow(float dayRatio)
        {
            dayRatio = Mathf.Clamp(dayRatio, 0.0f, 1.0f);

            float angle = Mathf.Lerp(startingAngle, endAngle, dayRatio);
            float convertedAngle = angle * Mathf.Deg2Rad;
            // A unit vector in the x-y plane; z stays 0 because nothing sets it.
            direction.x = Mathf.Cos(convertedAngle);
            direction.y = Mathf.Sin(convertedAngle);

            // The length is maxLength at dawn and dusk and 0 at midday; with maxLength 0.2, a
            // ratio of 0.75 gives 0.1.
            if(dayRatio > 0.5f)
            {
                float t = (dayRatio - 0.5f) / 0.5f;
                length = maxLength * t;
            }
            else
            {
                float t = 1.0f - (dayRatio / 0.5f);
                length = maxLength * t;
            }

            // Assigning the Vector3 to the Vector4 leaves w at 0.
            MATERIAL_OFFSET = direction * length;
            shadowMaterial.SetVector("_Offset", MATERIAL_OFFSET);
        }
    }
}
