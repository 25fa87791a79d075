/*
 * Lets the player cycle a toilet zone's allowed gender among any, female and male. Opening the
 * panel through OPEN_TOILET_DETAILS stores the zone and aligns the selection with its current
 * gender. Each step writes the new index straight back to the zone and refreshes the localized
 * label.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class ToiletDetailsPanel : SignalHandlerAcademiaComponent {

        [SerializeField] Text genderLabel;

        Zone currentZone;
        SelectionSequence<Gender> genderSelection = new SelectionSequence<Gender>(Gender.ANY, Gender.FEMALE, Gender.MALE);

        protected override void Awake() {
            base.Awake();
            Assertion.AssertNotNull(genderLabel);
            AddSignalListener(GameSignals.OPEN_TOILET_DETAILS, OnOpen);
        }

        void OnOpen(ISignalParameters parameters) {
            this.currentZone = parameters.GetParameter("Zone") as Zone;
            Assertion.AssertNotNull(currentZone);
            genderSelection.Select(currentZone.Gender);
            UpdateView();
        }

        void UpdateView() {
            genderLabel.text = LocalizationCenter.GetTranslation(genderSelection.Current.Id);
        }

        public void SelectNextGender() {
            genderSelection.MoveToNext();
            // The zone changes at once; there is no separate apply step.
            currentZone.GenderIndex = genderSelection.Current.Index;
            UpdateView();
        }

        public void SelectPreviousGender() {
            genderSelection.MoveToPrevious();
            currentZone.GenderIndex = genderSelection.Current.Index;
            UpdateView();
        }
    }
}
