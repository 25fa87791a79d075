/*
 * Hands out sequential integer ids, starting at 0 or at a given value.
 */
using UnityEngine;

namespace Game
{
    class IdGenerator
    {
        private int counter;

        public IdGenerator()
        {

        }

        public IdGenerator(int startingId)
        {
            this.counter = startingId;
        }

        public int Generate()
        {
            // Returns the current value and then advances, so a generator started at 5 yields 5,
            // 6, 7.
            var counter = this.counter;

            this.counter++;

            return counter;
        }

        public void SaveGenerated(int id)
        {
            // Keeps future ids above a known id. With the counter at 5, SaveGenerated(9) moves it
            // to 10, while SaveGenerated(2) leaves it at 5.
            this.counter = Mathf.Max(id + 1, this.counter);
        }

        public void Reset()
        {
            this.counter = 0;
        }
    }
}
