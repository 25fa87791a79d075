namespace Common
{
    /// <summary>
    /// Base of the typed requests QueryManager answers; each request class carries its own
    /// fields.
    /// </summary>
    public abstract class QueryRequest
    {
    }
}
