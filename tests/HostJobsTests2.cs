using System;
using System.IO;
using System.Text.RegularExpressions;
using Common.Math;
using Common.Query;
using Game;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// More jobs played as a person types them into the start (host/): each test loads the school made
    /// once for the class, types the job's lines and reads the screen (or, where the screen cannot show
    /// it, the game's own queries while the world still stands).
    /// </summary>
    [Collection("EngineStandIn")]
    public class HostJobsTests2 : IClassFixture<HostJobsTests2.School>, IDisposable
    {
        /// <summary>
        /// From the title, the load panel, the school's save and the load's fade.
        /// </summary>
        private const string LOAD = "seed 1\nwait 6.5\nclick TitleScreenCanvas/Load\nclick Test High\nclick LoadPanel/Load\nwait 4\n";

        /// <summary>
        /// A walled, floored room from 22 5 to 28 11 with its door at 25 5, built by the workers.
        /// </summary>
        private const string ROOM = "click BuildToggle\nclick Wall\ndrag 22 5 24 5\ndrag 26 5 28 5\ndrag 22 11 28 11\ndrag 22 6 22 10\n"
            + "drag 28 6 28 10\nclick Floor\ndrag 23 6 27 10\nclick Door\ntile 25 5\nclick\nclick BuildToggle\nkey 3\nwait 80\n";

        /// <summary>
        /// The room as a freshman classroom with its teacher hired in it; a second room right of it from 32 5 to
        /// 38 11 (door 35 5) as a faculty room and, drawn after it, a faculty zone outdoors further right.
        /// </summary>
        private const string FACULTY = ROOM + "click BuildToggle\nclick Wall\ndrag 32 5 34 5\ndrag 36 5 38 5\ndrag 32 11 38 11\n"
            + "drag 32 6 32 10\ndrag 38 6 38 10\nclick Floor\ndrag 33 6 37 10\nclick Door\ntile 35 5\nclick\nclick BuildToggle\nwait 70\n"
            + "click ZonesToggle\nclick Classroom\nclick Freshman\ndrag 23 6 27 10\nclick Faculty room\ndrag 33 6 37 10\ndrag 42 6 44 8\n"
            + "click ObjectsToggle\nclick Student chair\ntile 24 7\nclick\nclick ObjectsToggle\nclick StaffToggle\nclick Teacher\nclick Hire\n"
            + "tile 25 9\nclick\nclick StaffToggle\n";

        /// <summary>
        /// The new school Test High, played once and saved by the game itself.
        /// </summary>
        public sealed class School : IDisposable
        {
            public readonly string Saves = Path.Combine(Path.GetTempPath(), "host-jobs2-" + Guid.NewGuid().ToString("N"));

            public School()
            {
                Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, Saves);
                Session.Play("seed 1\nwait 6.5\nclick NewGame\nwait 3.5\ntype Name Test High\ntype Motto Learn and grow\nclick Play\nwait 4\n");
                EngineStandIn.Reset();
                Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
            }

            public void Dispose()
            {
                Directory.Delete(Saves, true);
            }
        }

        private readonly StringWriter output = new StringWriter();
        private Session session;

        public HostJobsTests2(School school)
        {
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, school.Saves);
        }

        public void Dispose()
        {
            if (session != null)
            {
                Session.End();
            }
            EngineStandIn.Reset();
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
            Environment.SetEnvironmentVariable(LapinerTools.Steam.SteamWorkshopMain.FOLDER_VARIABLE, null);
        }

        /// <summary>
        /// Loads the school (or, unless load, stays on the title) on the first call and types the lines; the
        /// world stays up for queries until the test ends.
        /// </summary>
        private string Play(string script, bool load = true)
        {
            if (session == null)
            {
                session = new Session(new StringReader(string.Empty), output);
                session.Start();
                script = (load ? LOAD : "seed 1\nwait 6.5\n") + script;
            }
            foreach (string line in script.Split('\n'))
            {
                output.WriteLine("> " + line);
                session.Do(line.Trim());
            }
            return output.ToString();
        }

        /// <summary>
        /// What the n-th input line starting with the command printed, up to the next input line.
        /// </summary>
        private static string Printed(string text, string command, int n)
        {
            int start = 0;
            for (int i = 0; i <= n; i++)
            {
                start = text.IndexOf("\n> " + command, start, StringComparison.Ordinal) + 1;
                start = text.IndexOf('\n', start) + 1;
            }
            int end = text.IndexOf("\n> ", start - 1, StringComparison.Ordinal);
            return end < 0 ? text.Substring(start) : text.Substring(start, end + 1 - start);
        }

        private static int Number(string text, string pattern)
        {
            return int.Parse(Regex.Match(text, pattern).Groups[1].Value.Replace(",", ""));
        }

        [Fact]
        public void APlacedObjectIsDismantledByAWorkerFromItsTileContext()
        {
            string text = Play("click ObjectsToggle\nclick Bookshelf\ntile 30 8\nclick\nclick ObjectsToggle\nmap 28 7 6 3\nshow\n"
                + "tile 30 8\nclick\nshow\nclick Dismantle\nmap 28 7 6 3\nkey 3\nwait 20\nmap 28 7 6 3\n");

            Assert.Contains(" 8 TTa", Printed(text, "map", 0));
            Assert.Contains("a Bookshelf", Printed(text, "map", 0));
            Assert.Equal(519500, Number(Printed(text, "show", 0), @"Funds:  ([\d,]+)"));
            string context = Printed(text, "show", 1);
            Assert.Contains("-- TileContext", context);
            Assert.Contains("[Dismantle] Dismantle", context);
            Assert.Contains(" 8 TT+", Printed(text, "map", 1));
            Assert.DoesNotContain("Bookshelf", Printed(text, "map", 2));
            Assert.DoesNotContain("+", Printed(text, "map", 2));
        }

        [Fact]
        public void AnObjectMovedOverTheMapsEdgeIsPlacedWhereItLastFitted()
        {
            // The table's right end would be off the map on tile 63.
            string text = Play("click ObjectsToggle\nclick Canteen table\ntile 62 8\ntile 63 8\nclick\nclick ObjectsToggle\nmap 60 7 4 3\n");

            Assert.Contains(" 8   aa", Printed(text, "map", 0));
        }

        [Fact]
        public void ADrawnJanitorRouteIsGivenToTheHiredJanitor()
        {
            string text = Play("click StaffToggle\nclick Janitor\ntile 34 4\nclick\nclick Janitor routes\nclick New route\n"
                + "tile 30 5\nclick\ntile 34 5\nclick\ntile 34 8\nclick\ntile 30 8\nclick\ntile 30 5\nclick\nclick StaffToggle\nshow\n");

            Assert.Contains("-36,500: Janitor", Printed(text, "show", 0));
            RouteManager routes = QuerySystem.Query<RouteManager>("GetRouteManager");
            Route route = routes.GetRouteAt(RouteType.JANITOR, new IntVector2(34, 8));
            Assert.NotNull(route);
            Assert.Same(route, routes.GetRouteAt(RouteType.JANITOR, new IntVector2(30, 5)));
            Janitor janitor = Assert.Single(QuerySystem.Query<System.Collections.Generic.IEnumerable<Janitor>>("GetAllJanitors"));
            Assert.Same(route, janitor.GetComponent<RouteAgent>().Route);
        }

        [Fact]
        public void ADetentionRoomChosenInTheClassroomDetailsCostsItsDailyFee()
        {
            string text = Play(ROOM + "click ZonesToggle\nclick Classroom\nclick Freshman\ndrag 23 6 27 10\nclick ObjectsToggle\n"
                + "click Student chair\ntile 24 7\nclick\nclick ObjectsToggle\nclick ZonesToggle\nclick Edit zones\ntile 25 8\nclick\nshow\n"
                + "click Edit classroom\nclick Detention\nshow\nclick ClassroomDetails/Close\nclick CashflowPanel\nshow\n");

            Assert.Contains("[OpenClassroomDetails] Edit classroom", Printed(text, "show", 0));
            Assert.Contains("[x] Detention Detention room", Printed(text, "show", 1));
            string cashflow = Printed(text, "show", 2);
            Assert.Contains("Detention room  100", cashflow);
            Assert.Contains("-300/day", cashflow);
        }

        [Fact]
        public void ADetentionRoomsTeacherGoesIntoItAfterTheLastClass()
        {
            // The classroom made a detention room; the next day after the teachers' last entry (PE, 15-16) a
            // teacher is hired at its door and chosen for it in its details.
            string text = Play(ROOM + "click ZonesToggle\nclick Classroom\nclick Freshman\ndrag 23 6 27 10\nclick ObjectsToggle\n"
                + "click Student chair\ntile 24 7\nclick\nclick ObjectsToggle\nclick ZonesToggle\nclick Edit zones\ntile 25 8\nclick\n"
                + "click Edit classroom\nclick Detention\nclick ClassroomDetails/Close\nclick ZonesToggle\nwait 85\nclick StaffToggle\n"
                + "click Teacher\nclick Hire\ntile 25 3\nclick\nclick StaffToggle\nshow\n");
            string teacher = Regex.Match(Printed(text, "show", 0), @"\n  Teacher ([A-Za-z ]+) at 25 3\n").Groups[1].Value;
            Assert.NotEqual("", teacher);
            text = Play("click ZonesToggle\nclick Edit zones\ntile 25 8\nclick\nclick Edit classroom\nclick ChooseTeacher\nclick " + teacher
                + "\nclick TeacherSelector/Select\nclick ClassroomDetails/Close\nclick ZonesToggle\nwait 4\nshow\n");

            string shown = Printed(text, "show", 1);
            Assert.StartsWith("Day 1, 16:", Printed(text, "show", 0));
            Assert.StartsWith("Day 1, 16:", shown);
            Match at = Regex.Match(shown, @"\n  Teacher " + teacher + @" at (\d+) (\d+)\n");
            Assert.InRange(int.Parse(at.Groups[1].Value), 23, 27);
            Assert.InRange(int.Parse(at.Groups[2].Value), 6, 10);
        }

        /// <summary>
        /// Plays the faculty school with the lines from the last class (Art, 14-15) to 16:00 and checks the teacher then
        /// stands in the room whose floor starts at column left (5 wide, rows 6-10).
        /// </summary>
        private void AssertTheTeacherIsInTheRoomAfterTheLastClass(string lines, int left)
        {
            string text = Play(FACULTY + lines + "show\nwait 17\nshow\n");

            Assert.StartsWith("Day 1, 14:", Printed(text, "show", 0));
            string shown = Printed(text, "show", 1);
            Assert.StartsWith("Day 1, 16:", shown);
            Match at = Regex.Match(shown, @"\n  Teacher [A-Za-z ]+ at (\d+) (\d+)\n");
            Assert.InRange(int.Parse(at.Groups[1].Value), left, left + 4);
            Assert.InRange(int.Parse(at.Groups[2].Value), 6, 10);
        }

        [Fact]
        public void ATeacherRestsInTheNearestFacultyRoom()
        {
            // After the last class the teacher walks to the faculty room, not to the zone drawn later.
            AssertTheTeacherIsInTheRoomAfterTheLastClass("", 33);
        }

        [Fact]
        public void ADetentionRoomsTeacherStaysInItAfterTheLastClass()
        {
            // The same school with the classroom made a detention room: its teacher goes to no faculty room.
            AssertTheTeacherIsInTheRoomAfterTheLastClass("click ZonesToggle\nclick Edit zones\ntile 25 8\nclick\nclick Edit classroom\n"
                + "click Detention\nclick ClassroomDetails/Close\nclick ZonesToggle\n", 23);
        }

        [Fact]
        public void HelpListsTheHotkeysAndTheKeysWork()
        {
            // Escape is ignored over the open help and for two frames after it closes; a second Escape over the
            // open settings leaves them as they are, so closing them plays on.
            string text = Play("click Play\nclick Help\nkey Escape\nshow\nclick HelpPanel/Close\nframes 2\nkey Escape\nkey Escape\nshow\n"
                + "click SettingsPanel/Close\nclick BuildToggle\nkey Q\nshow\n");

            string help = Printed(text, "show", 0);
            Assert.Contains("-- HelpPanel", help);
            Assert.DoesNotContain("-- SettingsPanel", help);
            Assert.Contains("Esc  Settings", help);
            Assert.Contains("Q  Remove mode", help);
            Assert.Contains("-- SettingsPanel", Printed(text, "show", 1));
            Assert.DoesNotContain("(paused)", Printed(text, "show", 2));
            Assert.Contains("Demolish  $0", Printed(text, "show", 2));
        }

        [Fact]
        public void AClinicWithoutANurseIsNotifiedDailyUntilAHiredNurseTakesIt()
        {
            string text = Play(ROOM + "click ZonesToggle\nclick Clinic\ndrag 23 6 27 10\nclick ZonesToggle\nclick ObjectsToggle\n"
                + "click Clinic bed\ntile 24 8\nclick\nclick Medicine cabinet\ntile 26 9\nclick\nclick ObjectsToggle\nwait 150\nshow\n"
                + "click Dismiss\nshow\nclick StaffToggle\nclick Nurse\ntile 30 4\nclick\nclick StaffToggle\nwait 30\nshow\n");

            string notification = Regex.Escape("1 Clinic zone(s) without a Nurse");
            int notified = Regex.Matches(Printed(text, "show", 0), notification).Count;
            Assert.True(notified > 0);
            Assert.Equal(notified - 1, Regex.Matches(Printed(text, "show", 1), notification).Count);
            Match nurse = Regex.Match(Printed(text, "show", 2), @"\n  Nurse [A-Za-z ]+ at (\d+) (\d+)\n");
            Assert.InRange(int.Parse(nurse.Groups[1].Value), 23, 27);
            Assert.InRange(int.Parse(nurse.Groups[2].Value), 6, 10);
        }

        /// <summary>
        /// The health of the last student in the school's list who is sick, or null.
        /// </summary>
        private static Health SickStudent()
        {
            Health sick = null;
            foreach (Student student in QuerySystem.Query<Common.ListDictionary<int, Student>>("GetAllStudents").Values)
            {
                sick = student.Health.IsSick ? student.Health : sick;
            }
            return sick;
        }

        /// <summary>
        /// A classroom with two students and, beside it, a clinic with its bed, cabinet and nurse, but no
        /// canteen: each hungry afternoon wears the students' health down until one falls sick one morning,
        /// is diagnosed and medicated by the nurse, rests on the clinic bed and recovers there that day, with
        /// nothing logged on the way (the request is closed before the nurse could take it up again), though
        /// the game is saved and loaded between the diagnosis and the medication.
        /// </summary>
        [Fact]
        public void AStudentInPoorHealthFallsSickAndIsTreatedInTheClinicUntilRecovered()
        {
            Play(ROOM + "click BuildToggle\nclick Wall\ndrag 29 5 30 5\ndrag 32 5 34 5\ndrag 29 11 34 11\ndrag 34 6 34 10\nclick Floor\n"
                + "drag 29 6 33 10\nclick Door\ntile 31 5\nclick\nclick BuildToggle\nwait 60\nclick ZonesToggle\nclick Classroom\n"
                + "click Freshman\ndrag 23 6 27 10\nclick Clinic\ndrag 29 6 33 10\nclick ZonesToggle\nclick ObjectsToggle\nclick Student chair\n"
                + "tile 24 7\nclick\ntile 26 7\nclick\nclick Clinic bed\ntile 30 8\nclick\nclick Medicine cabinet\ntile 33 10\nclick\n"
                + "click ObjectsToggle\nclick StaffToggle\nclick Teacher\nclick Hire\ntile 25 9\nclick\nclick Nurse\ntile 30 4\nclick\n"
                + "click StaffToggle\nclick StartSchoolYear\n");

            TextWriter stderr = Console.Error;
            StringWriter errors = new StringWriter();
            Console.SetError(errors);
            Health patient = null;
            int day = 0;
            bool treated = false;
            try
            {
                for (int i = 0; i < 120 && patient == null; i++)
                {
                    Play("wait 5\n");
                    patient = SickStudent() ?? patient;
                }
                Assert.NotNull(patient);
                day = QuerySystem.Query<int>("GetDay");
                for (int i = 0; i < 300 && !(patient.Diagnosed && !patient.Medicated); i++)
                {
                    Play("frames 2\n");
                }
                // Saved and loaded between the diagnosis and the medication: the diagnosis is kept, the request is not.
                Play("key Escape\nclick SettingsPanel/Save\ntype SavePanel/FileName Clinic\nclick SavePanel/Save\nclick Ok\nclick SavePanel/Back\n"
                    + "click SettingsPanel/Load\nclick Clinic\nclick LoadPanel/Load\nwait 4\nkey 3\n");
                patient = SickStudent() ?? patient;
                Assert.True(patient.Diagnosed);
                for (int i = 0; i < 120 && patient.IsSick; i++)
                {
                    Play("wait 1\n");
                    treated |= patient.Diagnosed && patient.Medicated;
                    Assert.False(patient.RecoverAtHomeStarted);
                }
            }
            finally
            {
                Console.SetError(stderr);
            }

            Assert.True(treated);
            Assert.False(patient.IsSick);
            Assert.Equal(day, QuerySystem.Query<int>("GetDay"));
            Assert.Equal(string.Empty, errors.ToString());
        }

        /// <summary>
        /// The same hungry classroom with no clinic: the student who falls sick goes home to recover and is
        /// well again on the sickness's third day change there.
        /// </summary>
        [Fact]
        public void AStudentWhoFallsSickWithNoClinicRecoversAtHome()
        {
            Play(ROOM + "click ZonesToggle\nclick Classroom\nclick Freshman\ndrag 23 6 27 10\nclick ZonesToggle\nclick ObjectsToggle\n"
                + "click Student chair\ntile 24 7\nclick\ntile 26 7\nclick\nclick ObjectsToggle\nclick StaffToggle\nclick Teacher\nclick Hire\n"
                + "tile 25 9\nclick\nclick StaffToggle\nclick StartSchoolYear\n");

            Health patient = null;
            for (int i = 0; i < 120 && patient == null; i++)
            {
                Play("wait 5\n");
                patient = SickStudent() ?? patient;
            }
            Assert.NotNull(patient);
            int day = QuerySystem.Query<int>("GetDay");
            bool home = false;
            for (int i = 0; i < 120 && patient.IsSick; i++)
            {
                Play("wait 5\n");
                home |= patient.RecoverAtHomeStarted;
            }

            Assert.True(home);
            Assert.False(patient.IsSick);
            Assert.Equal(day + 3, QuerySystem.Query<int>("GetDay"));
        }

        [Fact]
        public void AFinishedKitchenWithACookGetsTheMorningFoodDelivery()
        {
            string text = Play(ROOM + "click ZonesToggle\nclick Kitchen\ndrag 23 6 27 10\nclick ZonesToggle\nclick ObjectsToggle\n"
                + "click Refrigerator\ntile 23 10\nclick\nclick Food counter\ntile 25 8\nclick\nclick Kitchen sink\ntile 27 10\nclick\n"
                + "click Plate counter\ntile 27 6\nclick\nclick ObjectsToggle\nclick StaffToggle\nclick Cook\ntile 30 4\nclick\n"
                + "click StaffToggle\nmap 22 5 7 7\nwait 130\nshow\nclick CashflowPanel\nshow\n");

            string kitchen = Printed(text, "map", 0);
            Assert.Contains("zone KitchenZone", kitchen);
            Assert.DoesNotContain("(unusable)", kitchen);
            // One crate (StockPerFoodCrate 10 covers an empty school), charged at PricePerFoodCrate.
            Assert.Contains("Food ingredients  20", Printed(text, "show", 1));
            Match cook = Regex.Match(Printed(text, "show", 0), @"\n  Cook [A-Za-z ]+ at (\d+) (\d+)\n");
            Assert.InRange(int.Parse(cook.Groups[1].Value), 23, 27);
            Assert.InRange(int.Parse(cook.Groups[2].Value), 6, 10);
        }

        [Fact]
        public void CooksCookAndRefillStudentsEatLunchAtTheTablesAndThePlatesComeBackWashed()
        {
            string build = "click BuildToggle\nclick Wall\ndrag 22 5 24 5\ndrag 26 5 36 5\ndrag 22 11 36 11\ndrag 22 6 22 10\ndrag 36 6 36 10\n"
                + "click Floor\ndrag 23 6 35 10\nclick Door\ntile 25 5\nclick\nclick BuildToggle\nkey 3\nwait 200\n"
                + "click ZonesToggle\nclick Kitchen\ndrag 23 6 26 10\nclick Cafeteria\ndrag 27 6 30 10\nclick Classroom\nclick Freshman\n"
                + "drag 31 6 35 10\nclick ZonesToggle\nclick ObjectsToggle\nclick Refrigerator\ntile 23 9\nclick\n"
                + "click Food counter\ntile 25 8\nclick\nclick Kitchen sink\ntile 26 9\nclick\nclick Plate counter\ntile 26 6\nclick\n"
                + "click Canteen table\ntile 27 7\nclick\ntile 29 7\nclick\ntile 27 9\nclick\nclick Student chair\n";
            for (int x = 31; x <= 35; x++)
            {
                build += "tile " + x + " 7\nclick\ntile " + x + " 9\nclick\n";
            }
            Play(build + "click ObjectsToggle\nclick StaffToggle\nclick Teacher\nclick Hire\ntile 33 8\nclick\nclick StaffToggle\nclick StaffToggle\n"
                + "click Cook\ntile 30 4\nclick\nclick StaffToggle\nclick StaffToggle\nclick StartSchoolYear\nwait 135\nshow\n");
            FoodCounter counter = Kitchen<FoodCounter>("FoodCounter", 25, 8);
            KitchenSink sink = Kitchen<KitchenSink>("KitchenSink", 26, 9);
            PlateCounter plates = Kitchen<PlateCounter>("PlateCounter", 26, 6);

            // After lunch: the students took their portions, each on one of the counter's ten plates, and ate them,
            // none hungry enough before the meal to fall sick.
            Assert.Contains("Day 2, 1", Printed(output.ToString(), "show", 0));
            Assert.True(counter.PlateCount < 10, "plates " + counter.PlateCount);
            foreach (Student student in QuerySystem.Query<Common.ListDictionary<int, Student>>("GetAllStudents").Values)
            {
                Assert.True(student.GetComponent<CharacterNeeds>().GetNeed("Food").Value > 80, student.Character.CharacterName);
                Assert.False(student.Health.IsSick, student.Character.CharacterName);
            }

            string text = Play("wait 30\nshow\n");

            // The plates came back through the plate counter and the sink to the counter; the cook keeps it cooked, the
            // delivery's second crate (set down in the kitchen, the one refrigerator being full) filling the emptied refrigerator.
            Assert.Contains("Day 2, 1", Printed(text, "show", 1));
            Assert.Equal(0, ObjectCountManager.GetObjectCount("FoodCrate"));
            Assert.Equal(10, counter.PlateCount);
            Assert.Equal(0, plates.PlateCount);
            Assert.Equal(0, sink.DirtyPlatesCount + sink.CleanPlatesCount);
            Assert.True(counter.FoodCount > 5, "food " + counter.FoodCount);
        }

        /// <summary>
        /// The kitchen object placed at the tile.
        /// </summary>
        private static T Kitchen<T>(string objectName, int x, int y) where T : class, IObjectDataClass
        {
            Common.Utils.SimpleList<ObjectData> found = new Common.Utils.SimpleList<ObjectData>();
            ObjectsManager.ResolveNearestObject(objectName, new IntVector2(x, y), found);
            return Assert.Single(found).GetComponent<T>();
        }

        [Fact]
        public void ACanteenTableMakesTheCafeteriaUsable()
        {
            string text = Play(ROOM + "click ZonesToggle\nclick Cafeteria\ndrag 23 6 27 10\nclick ZonesToggle\nclick ObjectsToggle\n"
                + "click Canteen table\ntile 24 8\nclick\nclick ObjectsToggle\nmap 22 5 7 7\n");

            string cafeteria = Printed(text, "map", 0);
            Assert.Contains("a CanteenTable", cafeteria);
            Assert.Contains("zone CafeteriaZone", cafeteria);
            Assert.DoesNotContain("(unusable)", cafeteria);
        }

        [Fact]
        public void TheVolumesAndTheLanguageAreSetInTheSettingsAndTheVolumesKept()
        {
            // The next language's texts show at once on the open screens (the settings' buttons, the HUD's grant) and on
            // the screens opened after the change (the entrance's tile context).
            string text = Play("key Escape\ntype Music 0.4\ntype Master 0.5\nclick NextLanguage\nshow\nclick SettingsPanel/Close\n"
                + "tile 31 0\nclick\nshow\n");
            // A new start reads the texts in English again.
            LocalizationCenter.SetLanguage("English");
            // The music player plays at the music volume times the master volume.
            Assert.Equal(0.2f, Assert.Single(GameObject.Find("Bgm").GetComponentsInChildren<AudioSource>()).volume, 3);
            Session.End();
            session = null;
            text = Play("key Escape\nshow\n");

            // The saved volumes reach the players again at the next start.
            Assert.Equal(0.2f, Assert.Single(GameObject.Find("Bgm").GetComponentsInChildren<AudioSource>()).volume, 3);
            string settings = Printed(text, "show", 0);
            Assert.Contains("Music: 0.4", settings);
            Assert.Contains("Master: 0.5", settings);
            Assert.Contains("Français  Build", settings);
            Assert.Contains("[Close] Fermer", settings);
            Assert.Contains("Ouverture de l'école", settings);
            Assert.Contains("Entrée", Printed(text, "show", 1));
            Assert.Contains("Music: 0.4", Printed(text, "show", 2));
            Assert.Contains("English  Build", Printed(text, "show", 2));
        }

        [Fact]
        public void AWorkshopModSubscribedFromTheBrowserAndTickedIsInstalledAtTheNextStartAndADevelopedModUploaded()
        {
            string workshop = Path.Combine(Path.GetTempPath(), "host-jobs2-workshop-" + Guid.NewGuid().ToString("N"));
            string develop = Path.Combine(workshop, "Develop");
            Directory.CreateDirectory(Path.Combine(workshop, "101"));
            Directory.CreateDirectory(Path.Combine(develop, "MyMod"));
            File.WriteAllText(Path.Combine(workshop, "101", "WorkshopItemInfo.xml"),
                "<WorkshopItemInfo><PublishedFileId>101</PublishedFileId><Name>Red Walls</Name><OwnerName>Ann</OwnerName></WorkshopItemInfo>");
            Environment.SetEnvironmentVariable(LapinerTools.Steam.SteamWorkshopMain.FOLDER_VARIABLE, workshop);
            try
            {
                // The ticked Load is kept in SubscribedMods.xml (written every 5 s), so the next start installs the mod.
                Play("click Mods\nshow\nclick Browse the workshop\nclick Red Walls\nclick ModsBrowser/Close\nshow\n"
                    + "click ModsPanel/Mods/ModEntry/Load\nclick Develop\ntype Folder " + develop + "\nclick LoadMods\nclick MyMod\n"
                    + "type ModName Blue Floors\nshow\nclick Upload\nshow\nwait 6\n", false);
                Session.End();
                session = null;
                string text = Play("show\n", false);

                Assert.DoesNotContain("Red Walls", Printed(text, "show", 0));
                Assert.Contains("Red Walls", Printed(text, "show", 1));
                Assert.Contains("[Upload] Upload", Printed(text, "show", 2));
                Assert.Contains("[UpdateItem] Update", Printed(text, "show", 3));
                Assert.Contains("\"Blue Floors\"", File.ReadAllText(Path.Combine(workshop, "102", "ModData.json")));
                Assert.Contains("Red Walls installed", Printed(text, "show", 4));
            }
            finally
            {
                Directory.Delete(workshop, true);
                File.Delete(Path.Combine(Application.persistentDataPath, "SubscribedMods.xml"));
            }
        }

        [Fact]
        public void TheCameraMovesWithTheKeysAndComesBackWithTheSave()
        {
            Play(string.Empty);
            WorldCamera camera = GameObject.Find("WorldCamera").GetComponent<WorldCamera>();
            Vector3 start = camera.WorldPosition;
            Play("key D\nkey D\nkey W\nkey Escape\nclick SettingsPanel/Save\ntype SavePanel/FileName Camera\nclick SavePanel/Save\n"
                + "click Ok\nclick SavePanel/Back\nclick SettingsPanel/Close\nkey A\nkey A\nkey A\nkey A\nkey A\n");
            Vector3 moved = camera.WorldPosition;
            Play("key Escape\nclick SettingsPanel/Load\nclick Camera\nclick LoadPanel/Load\nwait 4\n");

            Assert.True(moved.x < start.x);
            Vector3 loaded = camera.WorldPosition;
            Assert.True(loaded.x > start.x);
            Assert.True(loaded.y > start.y);
        }
    }
}
