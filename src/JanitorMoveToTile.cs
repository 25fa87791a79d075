using GoapBrain;

namespace Game
{
    /// <summary>
    /// Walks the janitor to targetTilePos; a walk that cannot be made gives up the janitor's task
    /// as failed, as a worker's does.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class JanitorMoveToTile : MoveToTile
    {
        public override GoapResult Update(GoapAgent agent)
        {
            GoapResult result = base.Update(agent);
            if (result == GoapResult.FAILED)
            {
                agent.GetComponent<TaskDoer>().AddCurrentTaskToFailed();
            }
            return result;
        }
    }
}
