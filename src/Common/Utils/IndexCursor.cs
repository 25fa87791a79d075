namespace Common
{
    /// <summary>
    /// An index in 0..count - 1 that wraps around when moved past either end.
    /// </summary>
    public class IndexCursor
    {
        private readonly int count;

        /// <summary>
        /// Creates the cursor at index 0.
        /// </summary>
        public IndexCursor(int count)
        {
            this.count = count;
        }

        /// <summary>
        /// The current index.
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// Moves to the next index, wrapping to 0.
        /// </summary>
        public void MoveNext()
        {
            CurrentIndex = (CurrentIndex + 1) % count;
        }

        /// <summary>
        /// Moves to the previous index, wrapping to the last.
        /// </summary>
        public void MovePrevious()
        {
            CurrentIndex = (CurrentIndex - 1 + count) % count;
        }
    }
}
