using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The staff lists: a thumbnail per hired staff member of each type (with fire and camera-focus
    /// buttons), the count on each list's tab, and the HUD's staff count and button.
    /// </summary>
    internal sealed partial class GameScene
    {
        private static readonly string[] STAFF_TYPES = { "Teacher", "Worker", "Janitor", "Nurse", "Cook" };

        /// <summary>
        /// The thumbnail the lists request for each staff member: portrait, medals (teachers), fire and focus.
        /// </summary>
        private void BuildStaffThumbnailPrefab()
        {
            GameObject thumbnail = UiPrefab("StaffThumbnailDisplay");
            Add(thumbnail, "CharacterUiPortrait", "faceImage", UiChild(thumbnail, "Face").AddComponent<RawImage>(),
                "headImage", UiChild(thumbnail, "Head").AddComponent<RawImage>(), "bodyImage", UiChild(thumbnail, "Body").AddComponent<RawImage>());
            Add(thumbnail, "TeacherMedalsDisplay", "degreeMedals", Medals(thumbnail));
            Button(thumbnail, "Focus", "", Add(thumbnail, "CharacterCameraFocusSetter"), "Focus");
            Button(thumbnail, "Fire", "Fire", Add(thumbnail, "FireStaffHandler"), "Fire");
        }

        /// <summary>
        /// The staff population panel (OpenStaffPopulation) with one list per staff type, and the HUD's
        /// staff count (all but teachers) and its button.
        /// </summary>
        private void BuildStaffLists()
        {
            GameObject canvas = Screen("StaffPopulation", "OpenStaffPopulation", "CloseStaffPopulation");
            Register(canvas, "StaffPopulation");
            foreach (string type in STAFF_TYPES)
            {
                GameObject column = UiChild(canvas, type + "s");
                GameObject tab = UiChild(column, "Tab");
                GameObject list = UiChild(column, "List");
                Add(Child(ui, type + "Population"), type + "PopulationDisplay", "pool", pool, "contentRoot", list.transform,
                    "hireButtonRect", UiChild(list, "End").transform,
                    "tab", Add(tab, "LabelCountDisplay", "label", Label(tab, "Label"), "countLabel", Label(tab, "Count")),
                    "tabTermId", type + "s", "fireSignalName", "Fire" + type);
            }
            SignalButton(canvas, "Close", "Close", "CloseStaffPopulation");

            GameObject staff = UiChild(hud, "Staff");
            Label(staff, "Caption", "Staff:");
            Add(Child(ui, "StaffCount"), "StaffCountDisplay", "countLabel", Label(staff, "Value"));
            SignalButton(hud, "StaffList", "Staff list", "OpenStaffPopulation");
        }

        /// <summary>
        /// A clicked student's profile: name, status, portrait, year, classroom, motivation and its
        /// effects, health, discipline, needs and subjects.
        /// </summary>
        private void BuildStudentProfile()
        {
            GameObject canvas = Screen("StudentProfile", "OpenStudentProfile", "CloseStudentProfile");
            GameObject portrait = UiChild(canvas, "Portrait");
            string[] needs = { "Food", "Bladder", "Fun", "Energy", "Hygiene" };
            object[] needDisplays = new object[needs.Length];
            for (int i = 0; i < needs.Length; i++)
            {
                GameObject row = UiChild(canvas, needs[i]);
                needDisplays[i] = New("StudentProfileNeedDisplayData", "needName", needs[i], "display", Add(row, "NeedBarDisplay",
                    "nameLabel", Label(row, "Name"), "valueBar", Bar(row, "Bar"), "changeIndicator", Indicator(row)));
            }
            object[] subjects = new object[6];
            for (int i = 0; i < subjects.Length; i++)
            {
                GameObject row = UiChild(canvas, "Subject" + (i + 1));
                subjects[i] = Add(row, "SubjectBarDisplay", "label", Label(row, "Subject"), "pointsLabel", Label(row, "Points"),
                    "bar", Bar(row, "Bar"));
            }
            GameObject holder = Child(ui, "StudentProfile");
            Add(holder, "StudentProfileHandler", "panelHandler", Add(holder, "GuiPanelHandler", "panelRoot", canvas),
                "nameLabel", Label(canvas, "Name"), "statusLabel", Label(canvas, "Status"),
                "faceImage", UiChild(portrait, "Face").AddComponent<RawImage>(), "headImage", UiChild(portrait, "Head").AddComponent<RawImage>(),
                "bodyImage", UiChild(portrait, "Body").AddComponent<RawImage>(), "yearLabel", Label(canvas, "Year"),
                "classroomNameLabel", Label(canvas, "Classroom"), "motivationGrid", Add(UiChild(canvas, "MotivationEffects"), "GridContainer"),
                "pool", pool, "motivationDisplay", Bar(canvas, "Motivation"), "motivationChangeIndicator", Indicator(canvas),
                "healthDisplay", Bar(canvas, "Health"), "healthChangeIndicator", Indicator(canvas), "disciplineDisplay", Bar(canvas, "Discipline"),
                "needDisplays", needDisplays, "subjectDisplays", subjects, "selectionIndicator", Child(holder, "Indicator"));
            SignalButton(canvas, "Close", "Close", "CloseStudentProfile");
        }

        /// <summary>
        /// The arrow telling whether a value rises or falls.
        /// </summary>
        private static Component Indicator(GameObject parent)
        {
            return Add(parent, "ChangeIndicator", "graphic", Picture(parent, "Change"));
        }
    }
}
