/*
 * One row of the save list. Init fills the name label and a culture-formatted date label, and
 * joins the panel's ToggleGroup so that at most one row's toggle is on. Turning a row on
 * dispatches SELECT_SAVE_SLOT with its display name, which the panel stores as its selection.
 * Recycle returns the object to its SwarmItem pool rather than destroying it.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    internal class PersistenceItemRow : AcademiaComponent {
        [SerializeField]
        private Text nameLabel;
        [SerializeField]
        private Text dateLabel;
        [SerializeField]
        private Toggle toggle;

        private string fileName;
        private DateTime modifiedDate;

        private SwarmItem swarm;
        
        /// <summary>
        /// Cached in Awake so that repeated reordering by the panel reuses one reference.
        /// </summary>
        private Transform selfTransform;

        private void Awake() {
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(dateLabel);
            Assertion.AssertNotNull(toggle);
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
            selfTransform = transform;
        }

        public void Init(string fileName, DateTime modifiedDate, ToggleGroup group) {
            this.fileName = fileName;
            this.modifiedDate = modifiedDate;
            this.nameLabel.text = this.fileName;
            this.dateLabel.text = TextUtils.FormatDateToCurrentCulture(modifiedDate);
            this.toggle.group = group;
        }

        public string FileName {
            get {
                return fileName;
            }
        }

        public void Show() {
            gameObject.Activate();
        }

        public void Recycle() {
            swarm.Recycle();
        }

        public void Select() {
            Signal signal = GameSignals.SELECT_SAVE_SLOT;
            signal.ClearParameters();
            signal.AddParameter("Name", this.fileName);
            signal.Dispatch();
        }

        /// <summary>
        /// Only true selects; false is ignored, so switching a row off leaves the panel's selection
        /// unchanged.
        /// </summary>
        public bool Toggle {
            set {
                if (value) {
                    Select();
                }
            }
        }

        public DateTime ModifiedDate {
            get {
                return modifiedDate;
            }
        }

        public void SetAsLastSibling() {
            selfTransform.SetAsLastSibling();
        }
    }
}
