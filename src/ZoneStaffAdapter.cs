/*
 * Base component for pooled staff that can be bound to one zone's staff handler, using the sibling
 * SwarmItem, Schedule and GoapAgent components fetched in Awake. The binding is tracked by a zone
 * id, where -1 means none. Because that id is persisted, a restored staff member reports
 * HasZoneHandler before any handler object is attached, and must later be given a handler for the
 * same zone. ResetStates returns the component to its unbound state for reuse.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Adapts a game object so it can be assigned an idle zone staff handler
    /// such as receptionist, bellhop, restaurant maitre d,...
    /// </summary>
    public abstract class ZoneStaffAdapter<StaffType, ZoneHandlerType> : AcademiaComponent, IZoneStaff<StaffType, ZoneHandlerType>, IRecyclable, IntIdentifiable
        where ZoneHandlerType : ZoneStaffHandler<StaffType>
    {

        ZoneHandlerType zoneHandler;
        int zoneId = -1;
        int id = -1;
        GoapAgent agent;
        Schedule schedule;
        SwarmItem swarm;

        protected ZoneStaffAdapter()
        {

        }

        protected virtual void Awake()
        {
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
            schedule = GetComponent<Schedule>();
            Assertion.AssertNotNull(schedule);
            agent = GetComponent<GoapAgent>();
            Assertion.AssertNotNull(agent);
        }

        public int HandlerZoneId
        {
            get { return zoneId;  }
        }

        public bool HasZoneHandler
        {
            // Based on the id rather than the handler reference, so a persisted ZoneId alone makes
            // this true.
            get { return zoneId >= 0; }
        }

        public ZoneHandlerType ZoneHandler
        {
            get { return zoneHandler; }
        }

        public virtual void AssignZoneHandler(ZoneHandlerType newHandler)
        {
            if(zoneHandler != null)
            {
                // The object name is logged just before the assertion below fails, which
                // identifies the staff that already had a handler.
                Debug.Log(gameObject.name);
            }
            Assertion.Assert(zoneHandler == null, gameObject);
            // if existing zone, the new handler zone id must be the same else assertion failure
            if (HasZoneHandler)
            {
                // A persisted zone id binds the staff to that zone, so a handler for any other
                // zone fails the assertion.
                Assertion.Assert(newHandler.Zone.Id == zoneId);
            }
            zoneHandler = newHandler;
            zoneId = newHandler.Zone.Id;
        }

        public void ClearZoneHandler()
        {
            zoneHandler = null;
            zoneId = -1;
            Assertion.Assert(!HasZoneHandler);
        }

        public virtual void Recycle()
        {
            swarm.Recycle();
        }

        public override void ResetStates()
        {
            base.ResetStates();
            id = -1;
            // Clears both the handler and the zone id, so a recycled instance starts unassigned.
            ClearZoneHandler();
            agent.ClearGoals();
            agent.Stop();
            schedule.ForgetTime();
        }

        [Persist(-1)]
        public int ZoneId
        {
            get { return zoneId; }
            set { zoneId = value; }
        }

        [Persist(-1)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

    }
}
