namespace Game
{
    /// <summary>
    /// Side effect: looks up the janitors' room when the janitor has none or its current one is no
    /// longer usable.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class HasJanitorsRoom : GoapBrain.ComponentConditionResolver<Janitor>
    {
        protected override bool Resolve(GoapBrain.GoapAgent agent)
        {
            base.Resolve(agent);
            CachedComponent.ResolveJanitorsRoom();
            return CachedComponent.HasJanitorsRoom();
        }
    }
}
