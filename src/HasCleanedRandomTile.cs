namespace Game
{
    /// <summary>
    /// True once the janitor has had its random dirty tile for the day.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class HasCleanedRandomTile : GoapBrain.ComponentConditionResolver<Janitor>
    {
        protected override bool Resolve(GoapBrain.GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.CleanedRandomTile;
        }
    }
}
