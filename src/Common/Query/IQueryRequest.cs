namespace Common.Query
{
    /// <summary>
    /// A query under way: the parameters its resolver reads.
    /// </summary>
    public interface IQueryRequest
    {
        /// <summary>
        /// Adds or replaces the value under the key.
        /// </summary>
        void AddParameter(string key, object value);

        /// <summary>
        /// The value under the key, or null when there is none.
        /// </summary>
        object GetParameter(string key);
    }
}
