namespace Common.Signal
{
    /// <summary>
    /// The parameters a listener receives from a dispatched signal.
    /// </summary>
    public interface ISignalParameters
    {
        /// <summary>
        /// The value added under the key, or null when there is none.
        /// </summary>
        object GetParameter(string key);

        /// <summary>
        /// True when a value was added under the key.
        /// </summary>
        bool HasParameter(string key);
    }
}
