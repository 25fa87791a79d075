/*
 * Drives the hire-teacher panel. It reads the shared list of offered teachers, shows each one in a
 * thumbnail selector and tracks the selected one. Hires and paid rerolls are passed on to other
 * systems through signals. Listeners are registered in Start, and the list reference taken there
 * is reused on every later open, so refills the pool makes on GENERATE_TEACHERS_FOR_HIRE or
 * GENERATE_NEW_TEACHERS_FOR_HIRE must show up in that same list for the count assertions to pass.
 * The selection survives closing and reopening unless that teacher is no longer offered; a hire
 * clears it.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class HireTeacherPanelHandler : AcademiaComponent
    {
        [SerializeField]
        private Common.Signal.SignalIntegrityHandler signalIntegrity;

        /// <summary>
        /// Price of a full reroll, read from game config. Both the button label and the
        /// affordability check in FindMore use it.
        /// </summary>
        private static Common.IntGameVariable FIND_MORE_TEACHERS_COST = new Common.IntGameVariable("FindMoreTeachersCost");

        /// <summary>
        /// List returned by the GetAvailableTeachers query in Start. The pool's resolver hands out
        /// its own list object, and this panel never adds or removes entries itself.
        /// </summary>
        private System.Collections.Generic.List<TeacherData> teacherData;

        /// <summary>
        /// Teacher shown in the info panel and hired by DoHire. It is null before the first open
        /// and after a hire, which makes OnOpen pick the first entry.
        /// </summary>
        private TeacherData currentTeacher;

        [SerializeField]
        private TeacherInfoDisplay infoDisplay;

        [SerializeField]
        private TeacherThumbnailDisplay[] teacherSelectors;

        [SerializeField]
        private Toggle firstTeacherSelector;

        [SerializeField]
        private TMPro.TextMeshProUGUI findMoreButtonLabel;

        private void Awake()
        {
            Assertion.AssertNotNull(findMoreButtonLabel);
        }

        private void Start()
        {
            this.signalIntegrity.Add(GameSignals.OPEN_HIRE_TEACHER_PANEL, new Common.Signal.Signal.SignalListener(this.OnOpen));
            this.signalIntegrity.Add(GameSignals.SELECT_AVAILABLE_TEACHER, new Common.Signal.Signal.SignalListener(this.OnSelectTeacher));
            this.signalIntegrity.Add(GameSignals.CLOSE_HIRE_STAFF_PANEL, new Common.Signal.Signal.SignalListener(CloseHireTeacherPanel));
            this.signalIntegrity.Add(GameSignals.CLEAR_BLOCKING_UI, new Common.Signal.Signal.SignalListener(CloseHireTeacherPanel));

            this.teacherData = TeachersPool.GetAvailableTeachers();

            // Built once at start: the localized caption, followed by the reroll cost inside a
            // rich-text colour tag.
            this.findMoreButtonLabel.text = "{0} <color=#FFD800FF>${1}</color>".FormatWith(
                LocalizationCenter.GetTranslation("FindMore"), FIND_MORE_TEACHERS_COST.Value);
        }

        private void OnOpen(Common.Signal.ISignalParameters parameters)
        {
            // Fewer entries than selectors means the pool has not filled the list yet, so ask it
            // to top up before drawing.
            if (this.teacherData.Count < this.teacherSelectors.Length)
            {
                GameSignals.GENERATE_TEACHERS_FOR_HIRE.Dispatch();
            }

            Assertion.Assert(this.teacherData.Count == this.teacherSelectors.Length);

            this.UpdateDisplay();

            // Keep the previous selection if a teacher with the same Name is still offered;
            // otherwise fall back to the first slot.
            if (this.currentTeacher == null)
            {
                this.SelectFirstTeacher();
            }
            else
            {
                TeacherData selected = this.teacherData.Find(delegate(TeacherData data)
                {
                    return this.currentTeacher.Name == data.Name;
                });

                if (selected == null)
                {
                    this.SelectFirstTeacher();
                }
            }
        }

        /// <summary>
        /// Turns the first toggle on and shows teacherData[0], so the list must hold at least one
        /// entry.
        /// </summary>
        private void SelectFirstTeacher()
        {
            firstTeacherSelector.isOn = true;
            this.currentTeacher = this.teacherData[0];
            this.infoDisplay.UpdateDisplay(this.currentTeacher);
        }

        /// <summary>
        /// Handles SELECT_AVAILABLE_TEACHER, which a thumbnail raises when its toggle turns on. The
        /// payload key "TeacherData" must match the key used in
        /// TeacherThumbnailDisplay.ToggleValue.
        /// </summary>
        private void OnSelectTeacher(Common.Signal.ISignalParameters parameters)
        {
            TeacherData data = (TeacherData)parameters.GetParameter("TeacherData");
            this.infoDisplay.UpdateDisplay(data);
            this.currentTeacher = data;
        }

        private void UpdateDisplay()
        {
            for (int i = 0; i < this.teacherData.Count; ++i)
            {
                this.teacherSelectors[i].UpdateDisplay(this.teacherData[i]);
            }
        }

        /// <summary>
        /// Hands the selected teacher over and switches the pointer to placement mode, with the
        /// yearly salary as the price; currentTeacher must be set. SET_TEACHER_FOR_HIRE goes out
        /// before the pointer change, and the salary is read before currentTeacher is cleared.
        /// </summary>
        public void DoHire()
        {
            this.SetTeacherForHire();

            string tileItemId = string.Empty;
            Common.Signal.Signal pointerSignal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            pointerSignal.ClearParameters();
            pointerSignal.AddParameter("InputMode", "HireTeacher");
            pointerSignal.AddParameter("TileItemId", tileItemId);
            pointerSignal.AddParameter("Price", this.currentTeacher.YearlySalary);
            pointerSignal.Dispatch();

            this.currentTeacher = null;
            GameSignals.CLOSE_HIRE_TEACHER_PANEL.Dispatch();

        }

        private void SetTeacherForHire()
        {
            Common.Signal.Signal signal = GameSignals.SET_TEACHER_FOR_HIRE;
            signal.ClearParameters();
            signal.AddParameter("TeacherData", this.currentTeacher);
            signal.Dispatch();
        }

        /// <summary>
        /// Relays CLOSE_HIRE_STAFF_PANEL and CLEAR_BLOCKING_UI into the panel's own close signal.
        /// </summary>
        private void CloseHireTeacherPanel(Common.Signal.ISignalParameters parameters)
        {
            GameSignals.CLOSE_HIRE_TEACHER_PANEL.Dispatch();
        }

        /// <summary>
        /// Rerolls every offer when funds cover the cost. Otherwise it shows a negative funds
        /// message and leaves the list and selection unchanged; for example, with funds of 400 and
        /// a cost of 500 only the message appears.
        /// </summary>
        public void FindMore()
        {
            int currentMoney = Common.Query.QuerySystem.Query<int>("GetFunds");

            if (currentMoney < FIND_MORE_TEACHERS_COST.Value)
            {
                string errorMessage = LocalizationCenter.GetTranslation("CantAfford");
                string messageText = errorMessage.FormatWith(
                    LocalizationCenter.GetTranslation("FindMoreTeachers"),
                    FIND_MORE_TEACHERS_COST.Value);

                Common.Signal.Signal showFundsTextSignal = GameSignals.SHOW_FUNDS_TEXT;
                showFundsTextSignal.ClearParameters();
                showFundsTextSignal.AddParameter("Text", messageText);
                showFundsTextSignal.AddParameter("Positive", false);
                showFundsTextSignal.Dispatch();
            }
            else
            {
                // Charge first, then regenerate. The pool clears and refills its list, and the old
                // selection is no longer in it, so redraw and reselect the first entry.
                Common.Signal.Signal signal = GameSignals.USE_FUNDS;
                signal.ClearParameters();
                signal.AddParameter("Value", FIND_MORE_TEACHERS_COST.Value);
                signal.AddParameter("Item", LocalizationCenter.GetTranslation("FindMoreTeachers"));
                signal.Dispatch();

                GameSignals.GENERATE_NEW_TEACHERS_FOR_HIRE.Dispatch();

                Assertion.Assert(this.teacherData.Count == this.teacherSelectors.Length);

                this.UpdateDisplay();
                this.SelectFirstTeacher();
            }
        }
    }
}
