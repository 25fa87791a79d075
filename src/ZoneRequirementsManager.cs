/*
 * Evaluates a zone's object requirements and, for indoor zone types, a check that runs across
 * frames, keeping one pooled result per requirement and a reactive completed flag.
 * CheckRequirements recycles the old results, builds new ones and, when needed, starts a coroutine
 * that first waits for room labeling of every zone tile and then checks tiles in batches of 100
 * per frame. When that coroutine ends, it updates the indoor result and the completed flag and
 * dispatches ZONE_REQUIREMENTS_CHECKED with the zone.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Utils;
using UniRx;

namespace Game
{
    /// <summary>
    /// Handles the check and processing of a zone's requirements
    /// </summary>
    public class ZoneRequirementsManager
    {

        /// <summary>
        /// Static, so result objects are shared across all zone managers and a recycled result can
        /// come back for another zone.
        /// </summary>
        static readonly Pool<ZoneRequirementCheckResult> REQUIREMENT_RESULT_POOL = new Pool<ZoneRequirementCheckResult>();
        const int NUM_POSITIONS_INDOOR_CHECK_PER_FRAME = 100;

        readonly Zone zone;
        readonly ReactiveProperty<bool> requirementsCompleted = new ReactiveProperty<bool>();
        readonly List<ZoneRequirementCheckResult> requirementResults = new List<ZoneRequirementCheckResult>();

        bool checkingIndoorRequirement;
        ZoneRequirementCheckResult indoorResult;

        public ZoneRequirementsManager(Zone zone)
        {
            this.zone = zone;
        }

        public void CheckRequirements()
        {
            ZoneStaticData staticData = zone.StaticData;
            ClearResults();
            bool requirementsCompleted = true;
            for (int i = 0; i < staticData.RequirementsCount; i++)
            {
                if (!CheckRequiredObject(staticData.GetRequirementAt(i)))
                {
                    requirementsCompleted = false;
                }
            }
            // For an indoor zone this value covers only the object requirements until CheckIndoor
            // finishes and combines in the indoor outcome.
            this.requirementsCompleted.Value = requirementsCompleted;
            if(staticData.Indoors)
            {
                string indoorsText = LocalizationCenter.GetTranslation("Indoors");
                // The indoor result starts as failed and is updated by CheckIndoor later. A new
                // call while a check is running replaces this field, and the running coroutine
                // then updates the newest result.
                indoorResult = ResolveNewResult(false, indoorsText);
                requirementResults.Add(indoorResult);
                if (!checkingIndoorRequirement)
                {
                    checkingIndoorRequirement = true;
                    UniRx.MainThreadDispatcher.StartCoroutine(ProcessIndoorRequirement());
                }
            }
        }

        bool CheckRequiredObject(ZoneObjectRequirement requirement)
        {
            string objectName = LocalizationCenter.GetTranslation(requirement.ObjectName);
            string displayText = objectName;
            if (requirement.MinCount > 1)
            {
                // For example, MinCount 3 gives the translated name followed by " (3x)", while
                // MinCount 1 shows the name alone.
                displayText = "{0} ({1}x)".FormatWith(objectName, requirement.MinCount);
            }
            // Counting uses the untranslated ObjectName; only the display text is localized.
            int objectCount = zone.GetObjectCount(requirement.ObjectName);
            // Two objects against MinCount 3 fail; three or more pass.
            bool passed = objectCount >= requirement.MinCount;
            requirementResults.Add(ResolveNewResult(passed, displayText));
            return passed;
        }

        bool IsRoomLabelingSync(Tile tile)
        {
            Common.Query.IQueryRequest request = Common.Query.QuerySystem.Start("IsRoomLabelingSync");
            request.AddParameter("Timestamp", tile.RoomLabelTimestamp);
            return Common.Query.QuerySystem.Complete<bool>(request);
        }

        bool IsIndoor(Tile tile)
        {
            Common.Query.IQueryRequest request = Common.Query.QuerySystem.Start("IsIndoor");
            request.AddParameter("RoomLabel", tile.RoomLabel);
            request.AddParameter("Timestamp", tile.RoomLabelTimestamp);
            return Common.Query.QuerySystem.Complete<bool>(request);
        }

        System.Collections.IEnumerator ProcessIndoorRequirement()
        {
            TileGrid grid = TileUtils.ResolveTileGrid();
            List<IntVector2> zonePositions = new List<IntVector2>();
            // Positions are copied so the list stays fixed across the frames the coroutine spans.
            zonePositions.AddRange(zone.Positions);
            // first wait for room labeling to complete in case it's not already.
            // this will often be the case since the tile is updated by signal after construction completes which could be a frame later
            for (int i = 0; i < zonePositions.Count; i++)
            {
                Tile tile = grid.GetTile(zonePositions[i]);
                while (!IsRoomLabelingSync(tile))
                {
                    // Each yield null waits one frame before asking again about the same tile.
                    yield return null;
                }
            }
            // Yielding the nested enumerator runs CheckIndoor as a child coroutine and resumes
            // here after it ends.
            yield return CheckIndoor(grid, zonePositions);
        }

        System.Collections.IEnumerator CheckIndoor(TileGrid grid, List<IntVector2> zonePositions)
        {
            int count = 0;
            bool indoor = true;
            // The loop stops at the first tile that is not indoor; with no positions, the zone
            // counts as indoor.
            for (int i = 0; i < zonePositions.Count; i++)
            {
                Tile tile = grid.GetTile(zonePositions[i]);
                if(!IsIndoor(tile))
                {
                    indoor = false;
                    break;
                }
                count++;
                // With 250 indoor tiles, the check yields after tiles 100 and 200 and ends during
                // the third frame.
                if(count >= NUM_POSITIONS_INDOOR_CHECK_PER_FRAME)
                {
                    yield return null;
                    count = 0;
                }
            }
            indoorResult.Passed = indoor;
            // Update requirements completed
            requirementsCompleted.Value = requirementsCompleted.Value && indoor;
            // Cleared before the dispatch, so a CheckRequirements call made in response to the
            // signal can start a fresh coroutine.
            checkingIndoorRequirement = false;
            // Dispatch check completed signal
            Common.Signal.Signal dispatcher = GameSignals.ZONE_REQUIREMENTS_CHECKED;
            dispatcher.ClearParameters();
            dispatcher.AddParameter("Zone", zone);
            dispatcher.Dispatch();
        }

        void ClearResults()
        {
            for (int i = 0; i < requirementResults.Count; i++)
            {
                REQUIREMENT_RESULT_POOL.Recycle(requirementResults[i]);
            }
            requirementResults.Clear();
        }

        ZoneRequirementCheckResult ResolveNewResult(bool passed, string text)
        {
            ZoneRequirementCheckResult result = REQUIREMENT_RESULT_POOL.Request();
            result.Init(passed, text);
            return result;
        }

        public void SubscribeRequirementsCompleted(Action<bool> listener)
        {
            requirementsCompleted.Subscribe(listener);
        }

        public bool RequirementsCompleted
        {
            get { return requirementsCompleted.Value; }
        }

        public IEnumerable<ZoneRequirementCheckResult> RequirementsCheckResults
        {
            get { return requirementResults; }
        }

    }
}
