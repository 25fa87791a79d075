/*
 * Init must set the character before the owning state is entered. OnEnter clears the rest and
 * picks a target. OnUpdate then either counts the rest down, picking a new target when it runs
 * out, or steps toward the target and starts a new rest on arrival.
 */
using Common.Time;
using Common.Fsm;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Walks an idle character to random spots in the middle half of the tile it stands on, at
    /// its own speed, resting a while at each.
    /// </summary>
    public class RoamInCurrentTile : FsmAction
    {
        /// <summary>
        /// Each rest lasts a uniform random 1 to 3 seconds of WORLD time.
        /// </summary>
        private const float MIN_REST = 1f;
        private const float MAX_REST = 3f;

        private Character character;
        private Vector3 target;
        private float rest;

        public RoamInCurrentTile(FsmState owner) : base(owner)
        {
        }

        public void Init(Character character)
        {
            this.character = character;
        }

        public override void OnEnter()
        {
            rest = 0f;
            ResolveTarget();
        }

        public override void OnUpdate()
        {
            if (rest > 0f)
            {
                // Resting and walking both use the WORLD time reference's delta.
                rest -= TimeReferencePool.GetInstance().Get(TimeReferenceManager.WORLD).DeltaTime;
                if (rest <= 0f)
                {
                    ResolveTarget();
                }
                return;
            }

            Transform self = character.SelfTransform;
            Vector3 delta = target - self.position;
            float step = character.FinalMoveSpeed * TimeReferencePool.GetInstance().Get(TimeReferenceManager.WORLD).DeltaTime;
            // The character snaps to the target when the remaining distance is within one step, so
            // it never overshoots. For example, a speed of 0.5 and a delta of 0.1 give a step of
            // 0.05.
            if (delta.magnitude <= step)
            {
                self.position = target;
                rest = Random.Range(MIN_REST, MAX_REST);
                return;
            }
            self.position += delta.normalized * step;
        }

        /// <summary>
        /// Off the map the character stays where it is.
        /// </summary>
        private void ResolveTarget()
        {
            Vector3 position = character.WorldPosition;
            Tile tile = TileUtils.ResolveTile(position);
            if (tile == null)
            {
                target = position;
                return;
            }

            Vector3 min = tile.Cell.BottomLeftWorldPosition;
            Vector3 max = tile.Cell.TopRightWorldPosition;
            // A fraction between 0.25 and 0.75 on each axis keeps the target within the middle
            // half of the cell, and z stays unchanged.
            target = new Vector3(Mathf.Lerp(min.x, max.x, Random.Range(0.25f, 0.75f)),
                Mathf.Lerp(min.y, max.y, Random.Range(0.25f, 0.75f)), position.z);
        }
    }
}
