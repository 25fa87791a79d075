/*
 * Keeps one staff handler per zone of the configured type and balances the staff reported by the
 * configured add and remove signals across those zones. The zone created and removed signals add
 * and drop handlers. Each zone's requirements subscription either rebalances all staff or strips
 * that zone's staff when its requirements are not met. Only zones reporting IsUsable receive
 * staff, and staff without a handler stay in staffSet until a later redistribution. On each day
 * change, it posts a notification if usable zones have no staff.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;
using Common.Utils;

namespace Game
{
    /// <summary>
    /// Base class for all zone staff assignment managers
    /// </summary>
    abstract class ZonesStaffAssignmentManager<StaffType, StaffHandlerType> : SignalHandlerAcademiaComponent 
        where StaffType : IZoneStaff<StaffType, StaffHandlerType>
        where StaffHandlerType : ZoneStaffHandler<StaffType>, new()
    {

        [SerializeField]
        string zoneType;

        /// <summary>
        /// Signal names resolved in Awake through GameSignals.GetSignal; their parameters carry the
        /// staff under staffInstanceParameterName.
        /// </summary>
        [SerializeField]
        string addStaffSignalName;

        [SerializeField]
        string removeStaffSignalName;

        [SerializeField]
        string staffInstanceParameterName;

        /// <summary>
        /// Used only for the unassigned staff notification.
        /// </summary>
        ZoneType zoneTypeEnum;

        /// <summary>
        /// Keyed by zone id. Holds every zone of this type, usable or not, and usability is checked
        /// whenever staff are counted or placed.
        /// </summary>
        Dictionary<int, StaffHandlerType> handlerMap = new Dictionary<int, StaffHandlerType>();
        /// <summary>
        /// Every staff reported by the add signal and not yet removed, whether assigned or not.
        /// </summary>
        HashSet<StaffType> staffSet = new HashSet<StaffType>();

        protected ZonesStaffAssignmentManager()
        {
            
        }

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotEmpty(zoneType);
            Assertion.AssertNotEmpty(addStaffSignalName);
            Assertion.AssertNotEmpty(removeStaffSignalName);
            zoneTypeEnum = ZoneType.ConvertFromId(zoneType);
            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            AddSignalListener(GameSignals.GetSignal(addStaffSignalName), OnStaffAdded);
            AddSignalListener(GameSignals.GetSignal(removeStaffSignalName), OnStaffRemoved);
            AddSignalListener(GameSignals.DAY_CHANGED, ProcessUnassignedZoneNotification);
        }

        void OnZoneCreated(ISignalParameters parameters)
        {
            Zone zone = parameters.GetParameter("Zone") as Zone;
            if (zoneType.EqualsString(zone.Type))
            {
                // Each zone id may be registered only once.
                Assertion.Assert(!handlerMap.ContainsKey(zone.Id));
                StaffHandlerType handler = new StaffHandlerType();
                handler.Init(zone);
                handlerMap[handler.Zone.Id] = handler;
                //redistribute when the requirements are completed
                zone.SubscribeRequirementsCompleted((bool requirementsCompleted) => {
                    if (requirementsCompleted)
                    {
                        RedistributeStaffEvenly();
                    }
                    else
                    {
                        // if requirements not met, remove any existing staff and put them to the unassigned pool
                        StaffHandlerType removeHandler = handlerMap.Find(zone.Id);
                        Assertion.AssertNotNull(removeHandler);
                        if (removeHandler.StaffCount > 0)
                        {
                            // All of this zone's staff are cleared from it, then handed to other
                            // usable zones through RedistributeUnassignedStaff.
                            RemoveStaff(removeHandler, removeHandler.StaffCount);
                            RedistributeUnassignedStaff();
                        }
                    }
                });
            }
        }

        void OnZoneRemoved(ISignalParameters parameters)
        {
            Zone zone = parameters.GetParameter("Zone") as Zone;
            if (zoneType.EqualsString(zone.Type))
            {
                StaffHandlerType handler = handlerMap.Find(zone.Id);
                Assertion.AssertNotNull(handler);
                // Staff are stripped before the handler is dropped, so each one gets
                // ClearZoneHandler and counts as unassigned in the redistribution that follows.
                RemoveStaff(handler, handler.StaffCount);
                handlerMap.Remove(zone.Id);
                RedistributeUnassignedStaff();
            }
        }

        void OnStaffAdded(ISignalParameters parameters)
        {
            // A direct cast, so the parameter must hold a StaffType.
            StaffType staff = (StaffType)parameters.GetParameter(staffInstanceParameterName);
            staffSet.Add(staff);
            if(staff.HasZoneHandler)
            {
                // if the staff has been persisted, it may have a zone filled, so use that
                StaffHandlerType handler = handlerMap[staff.HandlerZoneId];
                AssignStaff(handler, staff);
            }
            else
            {
                // else find zone with the lowest staffing number and assign
                StaffHandlerType lowestAssignedHandler = GetHandlerWithLeastStaff();
                // Null when no usable zone exists; the staff then stays unassigned in staffSet.
                if (lowestAssignedHandler != null)
                {
                    AssignStaff(lowestAssignedHandler, staff);
                }
            }
        }

        void OnStaffRemoved(ISignalParameters parameters)
        {
            StaffType staff = (StaffType)parameters.GetParameter(staffInstanceParameterName);
            staffSet.Remove(staff);
            RedistributeStaffEvenly();
        }

        void RemoveStaff(StaffHandlerType handler, int removeCount)
        { 
            Assertion.Assert(removeCount <= handler.StaffCount);
            for (int i = 0; i < removeCount; i++)
            {
                // RemoveOne pops the most recently added staff, and ClearZoneHandler sets its zone
                // id to -1, which is what marks it as unassigned.
                handler.RemoveOne().ClearZoneHandler();
            }
        }

        private static void AssignStaff(StaffHandlerType handler, StaffType staff)
        {
            handler.Add(staff);
            // AssignZoneHandler asserts that the staff has no handler yet, so staff must be
            // cleared before being moved to another zone.
            staff.AssignZoneHandler(handler);
        }

        /// <summary>
        /// Redistribute any staff that do not have zones assigned evenly
        /// </summary>
        private void RedistributeUnassignedStaff()
        {
            // With no usable zone, GetHandlerWithLeastStaff returns null, so this early return
            // keeps a null handler from being assigned.
            if(UsableZoneHandlerCount == 0)
            {
                return;
            }
            foreach (StaffType staff in staffSet)
            {
                if (!staff.HasZoneHandler)
                {
                    // Looked up for each staff, so each one goes to the least staffed zone at that
                    // moment. With zones at 2 and 0 and three unassigned staff, the counts become
                    // 2 and 1, then 2 and 2, and the third goes to whichever zone with 2 comes
                    // first in enumeration.
                    StaffHandlerType lowestAssignedHandler = GetHandlerWithLeastStaff();
                    AssignStaff(lowestAssignedHandler, staff);
                }
            }
        }

        /// <summary>
        /// Redistribute all staff evenly, regardless of if they were previously assigned to zone or not
        /// </summary>
        void RedistributeStaffEvenly()
        {
            int numZonesAssigned = UsableZoneHandlerCount;
            if (numZonesAssigned == 0)
            {
                return;
            }
            // The target per zone is the staff count divided by the number of usable zones,
            // rounded down and at least 1. For example, 7 staff over 3 zones gives 2, and 2 staff
            // over 3 zones gives 0, which is raised to 1.
            int count = staffSet.Count / numZonesAssigned;
            if (count < 1)
            {
                count = 1;
            }
            // remove staff from any zone having more staff than needed
            foreach (KeyValuePair<int, StaffHandlerType> pair in handlerMap)
            {
                // Every handler above the target, usable or not, drops its extras. The freed staff
                // and any already unassigned are then placed one by one on the least staffed
                // usable zones.
                if (pair.Value.StaffCount > count)
                {
                    RemoveStaff(pair.Value, pair.Value.StaffCount - count);
                }
            }
            RedistributeUnassignedStaff();
        }

        int UsableZoneHandlerCount
        {
            get {
                int count = 0;
                foreach (KeyValuePair<int, StaffHandlerType> pair in handlerMap)
                {
                    // Counts only zones reporting IsUsable; the same filter decides which zones
                    // can receive staff.
                    if (pair.Value.Zone.IsUsable)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        StaffHandlerType GetHandlerWithMostStaff()
        {
            StaffHandlerType resultHandler = null;
            // Starts at int.MinValue so the first handler wins the first comparison. Ties keep the
            // first one enumerated, unusable zones are included, and an empty map gives null.
            int mostNodesCount = int.MinValue;
            foreach (KeyValuePair<int, StaffHandlerType> pair in handlerMap)
            {
                if (pair.Value.StaffCount > mostNodesCount)
                {
                    mostNodesCount = pair.Value.StaffCount;
                    resultHandler = pair.Value;
                }
            }
            return resultHandler;
        }

        StaffHandlerType GetHandlerWithLeastStaff()
        {
            StaffHandlerType resultHandler = null;
            int leastStaffCount = int.MaxValue;
            foreach (KeyValuePair<int, StaffHandlerType> pair in handlerMap)
            {
                if(!pair.Value.Zone.IsUsable)
                {
                    continue;
                }
                // if we find a zone with no staff, break out
                if(pair.Value.StaffCount == 0)
                {
                    // An empty usable zone cannot be beaten, so the search returns it at once.
                    return pair.Value;
                }
                // The strict comparison keeps the first enumerated zone among equal counts.
                if (pair.Value.StaffCount < leastStaffCount)
                {
                    leastStaffCount = pair.Value.StaffCount;
                    resultHandler = pair.Value;
                }
            }
            return resultHandler;
        }

        StaffType GetStaffWithUnassignedHandler()
        {
            foreach (StaffType staff in staffSet)
            {
                if (!staff.HasZoneHandler)
                {
                    return staff;
                }
            }
            // Returns default, which is null for a reference StaffType, when every staff has a
            // handler.
            return default(StaffType);
        }

        void ProcessUnassignedZoneNotification(ISignalParameters parameters)
        {
            // Runs on each day change and counts the usable zones of this type that hold no staff;
            // nothing is posted when every usable zone has at least one.
            int numUnassigned = 0;
            foreach (KeyValuePair<int, StaffHandlerType> pair in handlerMap)
            {
                StaffHandlerType handler = pair.Value;
                if (handler.Zone.IsUsable && handler.StaffCount <= 0)
                {
                    numUnassigned++;
                }
            }
            if(numUnassigned <= 0)
            {
                return;
            }
            Assertion.AssertNotNull(zoneTypeEnum.AssignedStaff);
            string assignedStaffClassName = LocalizationCenter.GetTranslation(zoneTypeEnum.AssignedStaff.Id);
            string zoneTypeName = LocalizationCenter.GetTranslation(zoneTypeEnum.DescriptionId);
            // The notification receives the translated staff class name, the number of unstaffed
            // usable zones and the translated zone type name, in that order.
            object[] tokens = new object[] { assignedStaffClassName, numUnassigned, zoneTypeName };
            NotificationManager.AddNotification("UnassignedStaffToZone", tokens, null);
        }

    }
}
