using GoapBrain;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Puts the carried litter into the janitor's trash can, as much as it has room for; what is left
    /// stays carried. Fails when the can was removed on the way.
    /// </summary>
    [Common.Group("Game.Janitor")]
    class PutLitterInTrashCan : ComponentAction<Janitor>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            TrashCan trashCan = CachedComponent.TrashCan;
            if (!trashCan.ObjectData.Active)
            {
                return GoapResult.FAILED;
            }
            int amount = Mathf.Min(CachedComponent.CarriedLitterCount, trashCan.Room);
            trashCan.AddContent(amount);
            if (amount < CachedComponent.CarriedLitterCount)
            {
                CachedComponent.CarriedLitterCount -= amount;
            }
            else
            {
                CachedComponent.ClearCarriedLitter();
            }
            return GoapResult.SUCCESS;
        }
    }
}
