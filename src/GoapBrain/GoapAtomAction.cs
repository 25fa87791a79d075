namespace GoapBrain
{
    /// <summary>
    /// One step of a GoapAction. The defaults succeed at once and do nothing on failure, so a
    /// subclass overrides only what it needs. Start runs first; Update is polled only while the
    /// last result was RUNNING. OnFail is called on every atom action of an action that fails or
    /// that the agent abandons, whether or not the atom action had started.
    /// </summary>
    public abstract class GoapAtomAction
    {
        /// <summary>
        /// Called once when the atom action is reached.
        /// </summary>
        public virtual GoapResult Start(GoapAgent agent)
        {
            return GoapResult.SUCCESS;
        }

        /// <summary>
        /// Called every frame after Start or Update returned RUNNING.
        /// </summary>
        public virtual GoapResult Update(GoapAgent agent)
        {
            return GoapResult.SUCCESS;
        }

        /// <summary>
        /// Undoes what the atom action left behind when its action fails or is abandoned.
        /// </summary>
        public virtual void OnFail(GoapAgent agent)
        {
        }
    }
}
