namespace Game
{
    /// <summary>
    /// True while the character's RouteAgent has a route to patrol.
    /// </summary>
    [Common.Group("Game.Janitor")]
    public class HasRoute : GoapBrain.ComponentConditionResolver<RouteAgent>
    {
        protected override bool Resolve(GoapBrain.GoapAgent agent)
        {
            base.Resolve(agent);

            return CachedComponent.Route != null;
        }
    }
}
