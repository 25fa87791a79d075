/*
 * Shows a zone's requirement results while the mouse is over a zone whose requirements are not
 * completed. Each frame, Update either looks for such a zone under the pointer or, once opened,
 * watches for the pointer leaving or the zone completing, and dispatches the open and close
 * signals around that state. Entries come from a prefab pool and are rebuilt whenever a
 * ZONE_REQUIREMENTS_CHECKED signal arrives for the zone currently shown.
 */
using System;
using Common;
using UnityEngine;
using Common.Signal;
using Common.Utils;

namespace Game
{
    /// <summary>
    /// Manager class handling zone requirements context
    /// </summary>
    public class ZoneRequirementsContextHandler : SignalHandlerAcademiaComponent
    {

        [SerializeField]
        RectTransform layoutRect;

        [SerializeField]
        string referenceCameraName = "WorldCamera";

        [SerializeField]
        PrefabManager pool;

        const string PREFAB_NAME = "ZoneRequirementDisplayEntry";

        Camera referenceCamera;
        
        Zone currentZone;
        SimpleList<ZoneRequirementDisplayEntry> displayEntries = new SimpleList<ZoneRequirementDisplayEntry>();
        /// <summary>
        /// True between dispatching the open and close signals; while it is set, currentZone is the
        /// zone being shown.
        /// </summary>
        bool opened;

        public ZoneRequirementsContextHandler()
        {
            
        }

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(layoutRect);
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotEmpty(referenceCameraName);
            // The camera named in the inspector is resolved once here and used for every
            // pointer-to-world conversion.
            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
            Assertion.AssertNotNull(referenceCamera);
            AddSignalListener(GameSignals.ZONE_REQUIREMENTS_CHECKED, OnZoneRequirementsChecked);
        }

        void Update()
        {
            if(opened)
            {
                // if the mouse is not inside the zone, close it
                if(!IsPointerInsideZone() || currentZone.RequirementsCompleted)
                {
                    GameSignals.CLOSE_ZONE_REQUIREMENTS_CONTEXT.Dispatch();
                    opened = false;
                }
                // While open, no other zone is searched, so moving straight from one zone to
                // another closes on one frame and reopens for the new zone on the next.
                return;
            }
            Vector3 pos = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            Tile tile = TileUtils.ResolveTile(pos);
            if(tile == null)
            {
                return;
            }
            Zone zone = ZoneManager.GetZoneAtTilePosition(tile.Position);
            if(zone != null && !zone.RequirementsCompleted)
            {
                currentZone = zone;
                ProcessEntries();
                opened = true;
                GameSignals.OPEN_ZONE_REQUIREMENTS_CONTEXT.Dispatch();
            }
        }

        void ProcessEntries()
        {
            Assertion.AssertNotNull(currentZone);
            // cleanup existing
            for (int i = 0; i < displayEntries.Count; i++)
            {
                displayEntries[i].Recycle();
            }
            // Old entries are recycled first, so repeated refreshes reuse pooled objects instead
            // of stacking rows in the layout.
            displayEntries.Clear();
            // create new
            foreach (ZoneRequirementCheckResult result in currentZone.RequirementsCheckResults)
            {
                GameObject newEntry = pool.Request(PREFAB_NAME);
                newEntry.transform.SetParent(layoutRect);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // one after reparenting under the layout.
                newEntry.transform.localScale = VectorUtils.ONE;
                ZoneRequirementDisplayEntry display = newEntry.GetComponent<ZoneRequirementDisplayEntry>();
                Assertion.AssertNotNull(display);
                display.Init(result);
                displayEntries.Add(display);
            }

        }

        public bool IsPointerInsideZone()
        {
            Vector3 pos = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            Tile tile = TileUtils.ResolveTile(pos);
            if(tile == null)
            {
                return false;
            }
            // Requires currentZone to be set, which only holds after Update has opened a zone.
            return currentZone.Contains(tile.Position);
        }

        void OnZoneRequirementsChecked(ISignalParameters parameters)
        {
            if(!opened)
            {
                return;
            }
            Zone zoneChecked = parameters.GetParameter("Zone") as Zone;
            // Results for other zones are ignored. A missing or non-Zone parameter becomes null
            // and is ignored as well, since currentZone is set while open.
            if(zoneChecked != currentZone)
            {
                return;
            }
            ProcessEntries();
        }

    }
}
