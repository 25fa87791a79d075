/*
 * Keeps a map from tile-position hash to the character that reserved the tile. Reserve and release
 * signals fill and empty the map, and a registered query resolver answers whether a tile is taken.
 * A micro-coroutine started in Start walks a snapshot of the map, one entry per frame, and drops
 * any entry whose character no longer stands on that tile. The grid is resolved after
 * deserialization, or lazily on the first check.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;
using Common.Signal;
using Common.Query;

namespace Game
{
    /// <summary>
    /// Ensures there are never two characters to reserve the same grid position.
    /// Reservations are periodically checked and cleaned up if the character is
    /// no longer in the position it was reserved it for.
    /// </summary>
    public class GlobalReservationManager : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Keyed by the position's GetHashCode rather than the position itself, so every lookup
        /// must hash the position the same way.
        /// </summary>
        Dictionary<int, Character> reservationMap = new Dictionary<int, Character>();
        /// <summary>
        /// Snapshot of reservationMap, reused each pass, so CheckReservation can remove entries
        /// from reservationMap while this copy is being enumerated.
        /// </summary>
        Dictionary<int, Character> checkingMap = new Dictionary<int, Character>();

        TileGrid grid;

        protected override void Awake()
        {
            base.Awake();

            AddSignalListener(GameSignals.RESERVE_GLOBAL_POSITION, Reserve);
            AddSignalListener(GameSignals.RELEASE_GLOBAL_POSITION, Release);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, ResolveGrid);

            // Lets the static IsPositionReserved answer through QuerySystem without a reference to
            // this component; OnDestroy removes the resolver again.
            QuerySystem.RegisterResolver("IsGlobalPositionReserved", 
                request =>
                {
                    Common.Math.IntVector2 tilePosition = request.GetParameter("TilePosition") as Common.Math.IntVector2;

                    return IsReserved(tilePosition);
                }
            );
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            QuerySystem.RemoveResolver("IsGlobalPositionReserved");
        }

        private void Start()
        {
            UniRx.MainThreadDispatcher.StartUpdateMicroCoroutine(CheckReservedPositions());
        }

        IEnumerator CheckReservedPositions()
        {
            // Each pass copies the map and then checks one entry per frame, so a large map spreads
            // its work over many frames.
            while (Application.isPlaying)
            {
                checkingMap.Clear();

                foreach(KeyValuePair<int, Character> reserved in reservationMap)
                {   
                    checkingMap[reserved.Key] = reserved.Value;
                }

                foreach (KeyValuePair<int, Character> entry in checkingMap)
                {   
                    CheckReservation(entry.Key, entry.Value);
                    yield return null;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Finds the tile under the character's world position and drops the reservation if there
        /// is no tile or its hash differs from the key. For example, if a character reserved (3,4)
        /// and now stands on (5,4), the hashes differ and the entry is removed.
        /// </summary>
        void CheckReservation(int tileHash, Character character)
        {
            if (grid == null)
            {
                grid = TileUtils.ResolveTileGrid();
            }

            Tile tile = grid.ResolveTileAtWorld(character.WorldPosition);

            if (tile == null || tile.Position.GetHashCode() != tileHash)
            {
                reservationMap.Remove(tileHash);
            }
        }

        bool IsReserved(Common.Math.IntVector2 tilePosition)
        {
            return reservationMap.ContainsKey(tilePosition.GetHashCode());
        }

        void Reserve(ISignalParameters parameters)
        {
            Common.Math.IntVector2 tilePosition = parameters.GetParameter("TilePosition") as Common.Math.IntVector2;
            Character character = parameters.GetParameter("Character") as Character;

            Reserve(tilePosition, character);
        }

        void Reserve(Common.Math.IntVector2 tilePosition, Character character)
        {
            // Reserving a tile that is already held trips the assertion; if execution continues,
            // the new character replaces the old holder.
            Assertion.Assert(!IsReserved(tilePosition));

            reservationMap[tilePosition.GetHashCode()] = character;
        }

        void Release(ISignalParameters parameters)
        {
            Common.Math.IntVector2 tilePosition = parameters.GetParameter("TilePosition") as Common.Math.IntVector2;

            Release(tilePosition);
        }

        void Release(Common.Math.IntVector2 tilePosition)
        {
            reservationMap.Remove(tilePosition.GetHashCode());
        }

        void ResolveGrid(ISignalParameters parameters)
        {
            grid = TileUtils.ResolveTileGrid();
        }

        /// <summary>
        /// Static entry point for other code, answered by the resolver that this component
        /// registers in Awake.
        /// </summary>
        public static bool IsPositionReserved(Common.Math.IntVector2 position)
        {
            IQueryRequest request = QuerySystem.Start("IsGlobalPositionReserved");

            request.AddParameter("TilePosition", position);

            return QuerySystem.Complete<bool>(request);
        }

    }
}
