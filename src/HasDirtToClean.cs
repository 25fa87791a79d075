namespace Game
{
    /// <summary>
    /// Side effect: a true result has also made the nearest dirt to clean the janitor's target.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class HasDirtToClean : GoapBrain.ComponentConditionResolver<Janitor>
    {
        protected override bool Resolve(GoapBrain.GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.ResolveNearestDirt();
        }
    }
}
