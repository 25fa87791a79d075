using System;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs played as a person types them into the start (host/). A school with a freshman
    /// classroom, its teacher and two enrolled students is played and saved once; each test loads that
    /// save from the title screen and plays its job.
    /// </summary>
    [Collection("EngineStandIn")]
    public class HostJobsTests1 : IDisposable
    {
        /// <summary>
        /// A new school, a walled classroom with two chairs, its teacher, the year started, then saved.
        /// </summary>
        private const string SETUP = "seed 1\nwait 6.5\nclick NewGame\nwait 3.5\ntype Name Test High\ntype Motto Learn and grow\n"
            + "click Play\nwait 4\nclick BuildToggle\nclick Wall\ndrag 22 5 24 5\ndrag 26 5 28 5\ndrag 22 11 28 11\ndrag 22 6 22 10\n"
            + "drag 28 6 28 10\nclick Floor\ndrag 23 6 27 10\nclick Door\ntile 25 5\nclick\nkey 3\nwait 100\nclick ZonesToggle\n"
            + "click Classroom\nclick Freshman\ndrag 23 6 27 10\nclick ObjectsToggle\nclick Student chair\ntile 24 7\nclick\ntile 26 7\n"
            + "click\nwait 1\nclick StaffToggle\nclick Teacher\nclick Hire\ntile 25 9\nclick\nclick StaffToggle\nwait 2\n"
            + "click StartSchoolYear\nwait 1\nkey Escape\nclick SettingsPanel/Save\nclick SavePanel/Save\nclick Yes\nclick Ok\n"
            + "click SavePanel/Back\nkey Escape\nshow\n";

        /// <summary>
        /// From the title screen's load button to the saved school, paused as it was saved.
        /// </summary>
        private const string LOAD = "seed 1\nwait 6.5\nclick Load\nclick Test High\nclick LoadPanel/Load\nwait 4\n";

        /// <summary>
        /// The saved game and the screen at the save, which the loaded game shows again (the characters
        /// where they stood).
        /// </summary>
        private static readonly Lazy<string[]> SAVED = new Lazy<string[]>(() =>
        {
            string folder = Path.Combine(Path.GetTempPath(), "host-jobs1-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, folder);
            string output = Session.Play(SETUP);
            EngineStandIn.Reset();
            return new[] { Path.Combine(folder, "Saves", "Test High.xml"), Shown(output, 0) };
        });

        /// <summary>
        /// The name and tile ("X Y") of the first character of the type on the saved screen.
        /// </summary>
        private static (string Name, string Tile) Saved(string type)
        {
            Match match = Regex.Match(SAVED.Value[1], @"\n  " + type + @" ([A-Za-z ]+) at (\d+ \d+)\n");
            Assert.True(match.Success, "No " + type + " when saved:\n" + SAVED.Value[1]);
            return (match.Groups[1].Value, match.Groups[2].Value);
        }

        private readonly string saves = Path.Combine(Path.GetTempPath(), "host-jobs1-" + Guid.NewGuid().ToString("N"));

        public HostJobsTests1()
        {
            string saved = SAVED.Value[0];
            Directory.CreateDirectory(Path.Combine(saves, "Saves"));
            File.Copy(saved, Path.Combine(saves, "Saves", "Test High.xml"));
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, saves);
        }

        public void Dispose()
        {
            EngineStandIn.Reset();
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
            Directory.Delete(saves, true);
        }

        /// <summary>
        /// What the n-th "show" printed: the lines after it up to the next input line.
        /// </summary>
        private static string Shown(string output, int n)
        {
            int start = 0;
            for (int i = 0; i <= n; i++)
            {
                start = output.IndexOf("\n> show", start, StringComparison.Ordinal) + 1;
                start = output.IndexOf('\n', start) + 1;
            }
            int end = output.IndexOf("\n> ", start - 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(start) : output.Substring(start, end + 1 - start);
        }

        /// <summary>
        /// The lines of the named screen ("-- Name") up to the next screen.
        /// </summary>
        private static string Screen(string shown, string name)
        {
            Match match = Regex.Match(shown, "-- " + name + "\n(.*?)(?=\n-- |$)", RegexOptions.Singleline);
            Assert.True(match.Success, name + " is not on the screen:\n" + shown);
            return match.Groups[1].Value;
        }

        private static int Number(string text, string pattern)
        {
            return int.Parse(Regex.Match(text, pattern).Groups[1].Value.Replace(",", "").Replace("+", ""));
        }

        /// <summary>
        /// Plays the lines after loading the saved school and fails on any input the game refused.
        /// </summary>
        private static string PlayLoaded(string lines)
        {
            string output = Session.Play(LOAD + lines);
            Assert.DoesNotContain("\nerror: ", output);
            return output;
        }

        [Fact]
        public void ClickingTheTeacherOpensItsContextAndFireRemovesIt()
        {
            (string teacher, string tile) = Saved("Teacher");
            string output = PlayLoaded("tile " + tile + "\nclick\nshow\nclick Fire\nwait 1\nshow\n");

            Assert.Contains(teacher + " (Teacher)", Screen(Shown(output, 0), "StaffContext"));
            string fired = Shown(output, 1);
            Assert.Contains("Teachers:  0", fired);
            Assert.DoesNotContain("Teacher " + teacher + " at", fired);
            Assert.DoesNotContain("-- StaffContext", fired);
        }

        [Fact]
        public void TheStaffListsCountEachTypeAndFireAfterConfirmation()
        {
            string teacher = Saved("Teacher").Name;
            string output = PlayLoaded("click StaffList\nshow\nclick StaffPopulation/Teachers/List/StaffThumbnailDisplay/Fire\nshow\n"
                + "click Yes\nshow\nclick Fire#2\nshow\n");

            string lists = Screen(Shown(output, 0), "StaffPopulation");
            Assert.Contains("Teachers  1", lists);
            Assert.Contains("Workers  2", lists);
            Assert.Contains("Janitors  0", lists);
            Assert.Equal(3, Regex.Matches(lists, @"\[Fire\] Fire").Count);
            Assert.Contains("Staff:  2", Shown(output, 0));
            Assert.Contains(teacher + "?", Screen(Shown(output, 1), "ConfirmationModal"));
            string fired = Shown(output, 2);
            Assert.Contains("Teachers  0", Screen(fired, "StaffPopulation"));
            Assert.Contains("Teachers:  0", fired);
            Assert.DoesNotContain("Teacher " + teacher + " at", fired);
            // The workers' rows show no text: the second is reached as the second Fire.
            string second = Regex.Matches(SAVED.Value[1], @"\n  Worker ([A-Za-z ]+) at ")[1].Groups[1].Value;
            Assert.Contains("Fire " + second + "?", Screen(Shown(output, 3), "ConfirmationModal"));
        }

        [Fact]
        public void AClassroomRenamedInItsDetailsKeepsTheName()
        {
            const string DETAILS = "tile 24 8\nclick\nclick OpenClassroomDetails\n";
            string output = PlayLoaded("click ZonesToggle\nclick Edit zones\n" + DETAILS + "type Name Room 101\nclick ClassroomDetails/Close\n"
                + DETAILS + "show\n");

            Assert.Contains("Name: \"Room 101\"", Screen(Shown(output, 0), "ClassroomDetails"));
        }

        [Fact]
        public void ASecondTeacherIsChosenForTheClassroomInItsDetails()
        {
            // The second candidate, dropped outside the classroom, then chosen in the classroom's details.
            const string HIRE = "click StaffToggle\nclick Teacher\nclick Candidate2\nclick Hire\ntile 31 8\nclick\nclick StaffToggle\n"
                + "click ZonesToggle\nclick Edit zones\ntile 24 8\nclick\nclick OpenClassroomDetails\nclick ChooseTeacher\nshow\n";
            string first = Saved("Teacher").Name;
            string second = Regex.Match(Shown(PlayLoaded(HIRE), 0), @"\n  Teacher ([A-Za-z ]+) at 31 8\n").Groups[1].Value;
            Assert.NotEqual("", second);
            string output = PlayLoaded(HIRE + "click " + second + "\nclick TeacherSelector/Select\nshow\n");

            Assert.Contains(first + "  $", Screen(Shown(output, 0), "ClassroomDetails"));
            Assert.Contains("[ ] SelectTeacherSelector " + second, Screen(Shown(output, 0), "TeacherSelector"));
            string details = Screen(Shown(output, 1), "ClassroomDetails");
            Assert.Contains(second + "  $", details);
            Assert.DoesNotContain(first, details);
            Assert.DoesNotContain("-- TeacherSelector", Shown(output, 1));
        }

        [Fact]
        public void EachTeacherComesToTheirOwnClassroomAtClassTime()
        {
            // A sophomore classroom right of the freshman one, built, zoned and given the second candidate;
            // the freshman teacher comes from the entrance (30-33, rows 0-1) the next morning, nearer the
            // sophomore room from each of its tiles.
            string output = PlayLoaded("click BuildToggle\nclick Wall\ndrag 31 5 33 5\ndrag 35 5 37 5\ndrag 31 11 37 11\ndrag 31 6 31 10\n"
                + "drag 37 6 37 10\nclick Floor\ndrag 32 6 36 10\nclick Door\ntile 34 5\nclick\nclick BuildToggle\nkey 3\nwait 70\n"
                + "click ZonesToggle\nclick Classroom\nclick Sophomore\ndrag 32 6 36 10\nclick ObjectsToggle\nclick Student chair\ntile 33 7\n"
                + "click\nclick ObjectsToggle\nclick StaffToggle\nclick Teacher\nclick Candidate2\nclick Hire\ntile 34 9\nclick\n"
                + "click StaffToggle\nwait 37.5\nshow\n");

            // When the night ends depends on when the characters are home, so the hour is one of two.
            string shown = Shown(output, 0);
            Assert.Matches("^Day 2, (09|10):", shown);
            MatchCollection teachers = Regex.Matches(shown, @"\n  Teacher ([A-Za-z ]+) at (\d+) (\d+)\n");
            Assert.Equal(2, teachers.Count);
            foreach (Match teacher in teachers)
            {
                // The freshman room's floor is 23-27, the sophomore room's 32-36, both rows 6-10.
                int left = teacher.Groups[1].Value == Saved("Teacher").Name ? 23 : 32;
                Assert.InRange(int.Parse(teacher.Groups[2].Value), left, left + 4);
                Assert.InRange(int.Parse(teacher.Groups[3].Value), 6, 10);
            }
        }

        [Fact]
        public void TransfereesAdmittedOnTheLastDayOfTheIntervalArriveNextMorning()
        {
            // The saved intake counter set to the interval's last day (TransfereesArrivalDayInterval is 7).
            string save = Path.Combine(saves, "Saves", "Test High.xml");
            File.WriteAllText(save, File.ReadAllText(save).Replace("PolledDay=\"0\"", "PolledDay=\"6\""));
            string output = PlayLoaded("click Transferees\nclick TransfereePanel/Year1/More\nclick TransfereePanel/Year1/More\n"
                + "click TransfereePanel/Year2/More\nclick TransfereePanel/Year2/Less\nshow\nclick TransfereePanel/Close\nkey 3\nwait 150\nshow\n");

            string panel = Screen(Shown(output, 0), "TransfereePanel");
            Assert.StartsWith("  2  +200 / day", panel);
            Assert.Contains("\n  0  +0 / day", panel);
            Assert.Contains("+200 / day  +200  Tomorrow", panel);
            // The evening's notice and the next morning's arrival.
            string arrived = Shown(output, 1);
            Assert.Contains("2 transferee(s) coming tomorrow", arrived);
            Assert.Contains("2 transferee(s) arrived", arrived);
            Assert.Contains("Students:  4", arrived);
            // Two more freshmen's subsidy.
            Assert.Equal(Number(Shown(output, 0), @"Cash flow per day:  ([-+\d,]+)") + 200, Number(arrived, @"Cash flow per day:  ([-+\d,]+)"));
        }

        [Fact]
        public void TheLastDayOfTheYearEndsInExamsAndTheirResults()
        {
            // The saved clock set to the year's last afternoon (DaysPerYear is 365), past the day's sickness check, and
            // the students hungry with their health worn out: a student falls sick the morning the year ends, plans to
            // go home sick, and is cured by the year change.
            string save = Path.Combine(saves, "Saves", "Test High.xml");
            File.WriteAllText(save, Regex.Replace(File.ReadAllText(save).Replace("<DayTimer Day=\"1\" Hour=\"8\"", "<DayTimer Day=\"365\" Hour=\"16\"")
                .Replace("InternalValue=\"100\"", "InternalValue=\"0\""), "<Need Name=\"Food\" Value=\"[\\d.]+\"", "<Need Name=\"Food\" Value=\"5\""));
            TextWriter stderr = Console.Error;
            StringWriter errors = new StringWriter();
            Console.SetError(errors);
            string output;
            try
            {
                output = PlayLoaded("show\nkey 3\nwait 120\nshow\nclick Continue\nwait 2\nshow\nclick NextYear\nwait 4\nshow\nwait 8\n");
            }
            finally
            {
                Console.SetError(stderr);
            }

            Assert.StartsWith("Day 365, ", Shown(output, 0));
            string exams = Shown(output, 1);
            Assert.StartsWith("Day 1, ", exams);
            Assert.Contains("[Continue] Continue", Screen(exams, "ExamAnimationScreen"));
            // After one day of class neither freshman passes: the year's and the total rows read 0 passed, 2 failed.
            string results = Screen(Shown(output, 2), "YearEndResults");
            Assert.StartsWith("  0%\n  0  2\n", results);
            Assert.Contains("[NextYear] Next year", results);
            string nextYear = Shown(output, 3);
            Assert.DoesNotContain("-- YearEndResults", nextYear);
            Assert.Contains("+200: Tuition income", nextYear);
            Assert.Contains("Students:  2", nextYear);
            // A plan made to get well ends with the sickness.
            Assert.Equal(string.Empty, errors.ToString());
        }

        [Fact]
        public void TheCashflowPanelListsSubsidyAndWagesAndFiringChangesIt()
        {
            string output = PlayLoaded("click CashflowPanel\nshow\nclick CashflowPanel/Close\ntile " + Saved("Teacher").Tile
                + "\nclick\nclick Fire\nshow\n");

            string panel = Screen(Shown(output, 0), "CashflowPanel");
            Assert.Contains("Student subsidy  200", panel);
            Assert.Contains("Freshmen  200", panel);
            int teacher = Number(panel, @"\n      Teacher  ([\d,]+)");
            int workers = Number(panel, @"\n      Worker  ([\d,]+)");
            Assert.Contains("Staff wages  " + (teacher + workers), panel);
            Assert.Contains("Total  200  " + (teacher + workers), panel);
            Assert.Equal(200 - teacher - workers, Number(Shown(output, 0), @"Cash flow per day:  ([-+\d,]+)"));
            Assert.Equal(200 - workers, Number(Shown(output, 1), @"Cash flow per day:  ([-+\d,]+)"));
        }

        [Fact]
        public void AfterTheYearEndThePromotedStudentsBringTheirNewYearsSubsidy()
        {
            // The saved clock set to the year's last day and every subject learnt, so both students pass; the
            // second made a sophomore (as a transferee is), promoted after the freshman.
            string save = Path.Combine(saves, "Saves", "Test High.xml");
            File.WriteAllText(save, Regex.Replace(File.ReadAllText(save).Replace("<DayTimer Day=\"1\"", "<DayTimer Day=\"365\"")
                .Replace("Points=\"0\"", "Points=\"100\""), "StudentId=\"1\" ClassroomZoneId=\"\\d+\" YearLevel=\"1\"",
                "StudentId=\"1\" ClassroomZoneId=\"-1\" YearLevel=\"2\""));
            string output = PlayLoaded("key 3\nwait 120\nclick Continue\nwait 2\nclick NextYear\nwait 4\nclick CashflowPanel\nshow\n");

            string shown = Shown(output, 0);
            // Two new freshmen for the two chairs, the sophomore and the junior.
            Assert.Contains("Students:  4", shown);
            string panel = Screen(shown, "CashflowPanel");
            Assert.Contains("Student subsidy  400", panel);
            Assert.Contains("\n      Freshmen  200\n", panel);
            Assert.Contains("\n      Sophomore  100\n", panel);
            Assert.Contains("\n      Junior  100\n", panel);
            Assert.Equal(400 - Number(panel, @"Staff wages  ([\d,]+)"), Number(shown, @"Cash flow per day:  ([-+\d,]+)"));
        }

        [Fact]
        public void AGraduateIsTakenOffTheSeniorsOnceAndTheNewSeniorKeepsItsSubsidy()
        {
            // Both pass on the year's last day: a senior graduates and leaves, a junior becomes the one senior.
            string save = Path.Combine(saves, "Saves", "Test High.xml");
            string text = File.ReadAllText(save).Replace("<DayTimer Day=\"1\"", "<DayTimer Day=\"365\"").Replace("Points=\"0\"", "Points=\"100\"");
            text = Regex.Replace(text, "StudentId=\"0\" ClassroomZoneId=\"\\d+\" YearLevel=\"1\"", "StudentId=\"0\" ClassroomZoneId=\"-1\" YearLevel=\"4\"");
            File.WriteAllText(save, Regex.Replace(text, "StudentId=\"1\" ClassroomZoneId=\"\\d+\" YearLevel=\"1\"",
                "StudentId=\"1\" ClassroomZoneId=\"-1\" YearLevel=\"3\""));
            string output = PlayLoaded("key 3\nwait 120\nclick Continue\nwait 2\nclick NextYear\nwait 4\nclick CashflowPanel\nshow\n");

            Assert.Contains("\n      Senior  100\n", Screen(Shown(output, 0), "CashflowPanel"));
        }

        [Fact]
        public void ToiletsAndARefrigeratorAddWaterAndElectricityAndTheRowFoldsThem()
        {
            string output = PlayLoaded("click CashflowPanel\nclick CashflowPanel/Close\nclick ObjectsToggle\nclick Toilet\ntile 30 8\nclick\n"
                + "tile 32 8\nclick\nclick Refrigerator\ntile 34 8\nclick\nkey 3\nwait 30\nclick ObjectsToggle\nclick CashflowPanel\nshow\n"
                + "click Utilities/Expand\nshow\n");

            // 1825 a year each, over 365 days.
            string panel = Screen(Shown(output, 0), "CashflowPanel");
            Assert.Contains("\n  Utilities  15\n", panel);
            Assert.Contains("\n      Water  10\n", panel);
            Assert.Contains("\n      Electricity  5\n", panel);
            Assert.Equal(200 - Number(panel, @"Staff wages  ([\d,]+)") - 15, Number(Shown(output, 0), @"Cash flow per day:  ([-+\d,]+)"));
            string folded = Screen(Shown(output, 1), "CashflowPanel");
            Assert.Contains("\n  Utilities  15\n  [ ] Expand\n  Total  ", folded);
            Assert.DoesNotContain("Water", folded);
        }

        [Fact]
        public void ClickingATileAZoneOrAStudentOpensItsContextOrProfile()
        {
            string output = PlayLoaded("tile 24 8\nclick\nshow\nclick TileContext/Close\nclick ZonesToggle\nclick Edit zones\ntile 24 8\nclick\n"
                + "show\nclick TileContext/Close\nclick ZonesToggle\ntile " + Saved("Student").Tile + "\nclick\nshow\nclick StudentProfile/Close\nshow\n");

            string floor = Screen(Shown(output, 0), "TileContext");
            Assert.Contains("Floor", floor);
            Assert.Contains("[Dismantle] Dismantle", floor);
            string zone = Screen(Shown(output, 1), "TileContext");
            Assert.Contains("[OpenClassroomDetails] Edit classroom", zone);
            Assert.Contains("[RemoveZone] Remove zone", zone);
            string profile = Screen(Shown(output, 2), "StudentProfile");
            Assert.Matches(@"\n  [A-Za-z]+ [A-Za-z]+  .*  Freshmen  Classroom 1\n", profile);
            Assert.Contains("\n  Math  ", profile);
            Assert.Contains("\n  Hygiene\n  Bar: ", profile);
            Assert.Matches(@"\n  Motivation: \d+", profile);
            Assert.DoesNotContain("-- StudentProfile", Shown(output, 3));
        }

        [Fact]
        public void AppliedGrantPaysItsAdvanceShowsItsDetailsAndItsToDoList()
        {
            string output = PlayLoaded("show\nclick Grants\nclick GrantsPanel/Available/Entries/BulletPointEntry/Select\nshow\n"
                + "click GrantsPanel/Available/Entries/BulletPointEntry/Action\nwait 1\nshow\nclick First students/Action\nshow\n");

            string chosen = Screen(Shown(output, 1), "GrantsPanel");
            Assert.Contains("[x] Select", chosen);
            Assert.Contains("First students  Start the school year and reach 20 students.  $20,000 Advance", chosen);
            Assert.Equal(2, Regex.Matches(chosen, @"\[Action\] Apply").Count);
            string applied = Shown(output, 2);
            Assert.Equal(Number(Shown(output, 0), @"Funds:  ([\d,]+)") + 20000, Number(applied, @"Funds:  ([\d,]+)"));
            Assert.Contains("+20,000: First students Advance", applied);
            // The to-do list under the HUD holds the applied grant's requirements.
            Assert.Contains("Reach 20 students", Screen(applied, "Hud"));
            Assert.Contains("[Action] Cancel", Screen(applied, "GrantsPanel"));
            Assert.DoesNotContain("[Action] Apply", Screen(applied, "GrantsPanel"));
            Assert.Contains("Cancel grant  Cancel the grant First students?", Screen(Shown(output, 3), "ConfirmationModal"));
        }
    }
}
