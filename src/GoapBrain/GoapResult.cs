namespace GoapBrain
{
    /// <summary>
    /// RUNNING means the action has not finished yet and must be polled again. It is neither a
    /// success nor a failure.
    /// </summary>
    public enum GoapResult { SUCCESS, FAILED, RUNNING }
} // namespace GoapBrain
