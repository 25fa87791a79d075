namespace Game
{
    /// <summary>
    /// Whether the janitor can pick up more litter (Janitor.CanCarryLitter).
    /// </summary>
    [Common.Group("Game.Janitor")]
    class CanCarryLitter : GoapBrain.ComponentConditionResolver<Janitor>
    {
        protected override bool Resolve(GoapBrain.GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.CanCarryLitter;
        }
    }
}
