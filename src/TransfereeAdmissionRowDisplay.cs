/*
 * Shows one transferee admission entry as a row with its student count and daily subsidy, and
 * forwards the row's increment and decrement buttons to the entry.
 */
using Common;
using Common.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class TransfereeAdmissionRowDisplay : AcademiaComponent {

        [SerializeField] Text studentCountLabel;
        [SerializeField] Text subsidyLabel;

        TransfereeAdmissionEntry admissionEntry;

        void Awake() {
            Assertion.AssertNotNull(studentCountLabel);
            Assertion.AssertNotNull(subsidyLabel);
        }

        public void Init(TransfereeAdmissionEntry admissionEntry) {
            this.admissionEntry = admissionEntry;
            this.admissionEntry.SubscribeToStudentCount(OnCountChanged);
        }

        /// <summary>
        /// Runs on each count change and recomputes the subsidy from the entry, giving text such as
        /// "+6 / " followed by the lower-cased translation of Day.
        /// </summary>
        void OnCountChanged(int count) {
            studentCountLabel.text = TextUtils.AsCommaSeparated(count);
            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            subsidyLabel.text = "+{0} / {1}".FormatWith(admissionEntry.TotalSubsidy, day);
        }

        public void IncrementCount() {
            admissionEntry.Increment();
        }

        public void DecrementCount() {
            admissionEntry.Decrement();
        }
    }
}
