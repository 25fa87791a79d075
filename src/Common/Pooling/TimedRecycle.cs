using UnityEngine;

namespace Common
{
    /// <summary>
    /// Recycles its object a set time (engine frame time) after Begin.
    /// </summary>
    [RequireComponent(typeof(SwarmItem))]
    public class TimedRecycle : MonoBehaviour
    {
        [SerializeField]
        private float duration = 2f;

        private SwarmItem swarm;
        private CountdownTimer timer;
        private bool running;

        private void Awake()
        {
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
            timer = new CountdownTimer(duration);
        }

        /// <summary>
        /// Starts the countdown, from the start again if already running.
        /// </summary>
        public void Begin()
        {
            timer.Reset(duration);
            running = true;
        }

        private void Update()
        {
            if (!running)
            {
                return;
            }
            timer.Update();
            if (timer.HasElapsed())
            {
                running = false;
                swarm.Recycle();
            }
        }
    }
}
