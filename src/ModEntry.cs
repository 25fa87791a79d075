/*
 * One row in the subscribed-mods list: it shows a mod's name, a selection toggle shared with the
 * other rows, and a load toggle. Toggle changes and the move buttons do not act directly; they
 * dispatch signals carrying the row's ModData, so the list owner handles selection, reordering and
 * persistence. Init must run before any setter or Order is used, and Recycle returns the row to
 * its pool.
 */
using Common;
using Common.Query;
using Common.Query.Worker;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ModEntry : AcademiaComponent
    {
        [SerializeField]
        private Text nameLabel;
        [SerializeField]
        private Toggle selectorToggle;
        [SerializeField]
        private Toggle loadToggle;

        private SwarmItem swarm;
        private ModData modData;

        private Transform selfTransform;

        /// <summary>
        /// Caches the transform and the SwarmItem, which Recycle needs to return the object to its
        /// pool.
        /// </summary>
        private void Awake()
        {
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(selectorToggle);
            Assertion.AssertNotNull(loadToggle);

            this.selfTransform = base.transform;

            this.swarm = base.GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
        }

        public void Init(ModData modData, ToggleGroup toggleGroup)
        {
            this.modData = modData;
            nameLabel.text = modData.Name;
            selectorToggle.group = toggleGroup;
            // Cleared on every Init so a reused row never starts out selected.
            selectorToggle.isOn = false;

            loadToggle.isOn = modData.Load;
            // Workshop mods hide the load toggle while not installed or still downloading. Mods
            // without a workshop item always show it.
            if (modData.WorkshopItem != null)
            {
                loadToggle.gameObject.SetActive(modData.WorkshopItem.IsInstalled && !modData.WorkshopItem.IsDownloading);
            }
            else
            {
                loadToggle.gameObject.SetActive(true);
            }
        }

        public void Recycle()
        {
            this.modData = null;
            swarm.Recycle();
        }

        /// <summary>
        /// Only a real change of Load dispatches MARK_SUBSCRIBED_MODS_AS_DIRTY, so setting the same
        /// value again does not mark the list dirty.
        /// </summary>
        public bool LoadToggleValue
        {
            set
            {
                if(modData.Load != value)
                {
                    modData.Load = value;
                    GameSignals.MARK_SUBSCRIBED_MODS_AS_DIRTY.Dispatch();
                }
            }
        }

        /// <summary>
        /// Only switching the toggle on dispatches SELECT_SUBSCRIBED_MOD. Switching off, which
        /// happens to the previously selected row in the toggle group, is ignored.
        /// </summary>
        public bool SelectToggleValue
        {
            set
            {
                if (value)
                {
                    Common.Signal.Signal signal = GameSignals.SELECT_SUBSCRIBED_MOD;
                    signal.ClearParameters();
                    signal.AddParameter("ModData", modData);
                    signal.Dispatch();
                }
            }
        }

        public Transform SelfTransform
        {
            get
            {
                return this.selfTransform;
            }
        }

        /// <summary>
        /// Reads through modData, which is null after Recycle.
        /// </summary>
        public int Order
        {
            get
            {
                return this.modData.Order;
            }
        }

        public void MoveUp()
        {
            Common.Signal.Signal signal = GameSignals.MOVE_UP_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", modData);
            signal.Dispatch();
        }

        public void MoveDown()
        {
            Common.Signal.Signal signal = GameSignals.MOVE_DOWN_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", modData);
            signal.Dispatch();
        }
    }
}
