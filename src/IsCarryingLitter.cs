namespace Game
{
    /// <summary>
    /// True while the janitor carries litter for the dumpster.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class IsCarryingLitter : GoapBrain.ComponentConditionResolver<Janitor>
    {
        protected override bool Resolve(GoapBrain.GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.CarriedLitterCount > 0;
        }
    }
}
