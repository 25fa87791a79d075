namespace Common
{
    /// <summary>
    /// Data found by a string id, as in DataClassPool.
    /// </summary>
    public interface Identifiable
    {
        /// <summary>
        /// The id the data is found by.
        /// </summary>
        string Id { get; set; }
    }

    /// <summary>
    /// An object found by an int id.
    /// </summary>
    public interface IntIdentifiable
    {
        /// <summary>
        /// The id the object is found by.
        /// </summary>
        int Id { get; set; }
    }

    /// <summary>
    /// An object that can go back to the pool it came from.
    /// </summary>
    public interface IRecyclable
    {
        /// <summary>
        /// Gives the object back to its pool.
        /// </summary>
        void Recycle();
    }
}
