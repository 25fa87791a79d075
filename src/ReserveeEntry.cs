using UnityEngine;

namespace Game
{
    /// <summary>
    /// One reservation of a CharacterSlot, kept under its reservee. Pooled, so Init sets it again.
    /// </summary>
    public class ReserveeEntry
    {
        private float lastReservationTime;

        /// <summary>
        /// Stamps the reservation with the current scaled Time.time.
        /// </summary>
        public void Init(GameObject reservee)
        {
            lastReservationTime = Time.time;
        }

        public float LastReservationTime
        {
            get { return lastReservationTime; }
        }
    }
}
