using System;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs played as a person types them into the start (host/): each test plays a script of
    /// input lines from the beginning and reads what the screen printed.
    /// </summary>
    [Collection("EngineStandIn")]
    public class HostTests : IDisposable
    {
        /// <summary>
        /// From the start to the title screen: the splash's 3 s, the fade out (1 s) and in (2 s).
        /// </summary>
        private const string TO_TITLE = "seed 1\nwait 6.5\n";

        /// <summary>
        /// From the title to a new school named Test High, through the new-school screen and its fade.
        /// </summary>
        private const string NEW_SCHOOL = TO_TITLE + "click NewGame\nwait 3.5\ntype Name Test High\ntype Motto Learn and grow\n"
            + "click Play\nwait 4\n";

        /// <summary>
        /// Walls with a door gap, a floor, the door, time for the workers at the fastest speed, then the
        /// freshman classroom zone and two student chairs in it.
        /// </summary>
        private const string CLASSROOM = NEW_SCHOOL + "click BuildToggle\nclick Wall\ndrag 22 5 24 5\ndrag 26 5 28 5\n"
            + "drag 22 11 28 11\ndrag 22 6 22 10\ndrag 28 6 28 10\nclick Floor\ndrag 23 6 27 10\nclick Door\ntile 25 5\nclick\n"
            + "key 3\nwait 80\nclick ZonesToggle\nclick Classroom\nclick Freshman\ndrag 23 6 27 10\nclick ObjectsToggle\n"
            + "click Student chair\ntile 24 7\nclick\ntile 26 7\nclick\nwait 1\n";

        /// <summary>
        /// The first candidate of the hiring panel, dropped into the classroom.
        /// </summary>
        private const string TEACHER = CLASSROOM + "click StaffToggle\nclick Teacher\nclick Hire\ntile 25 9\nclick\nclick StaffToggle\nwait 2\n";

        private readonly string saves = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));

        public HostTests()
        {
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, saves);
        }

        public void Dispose()
        {
            EngineStandIn.Reset();
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
            Directory.Delete(saves, true);
        }

        /// <summary>
        /// What the n-th input line starting with the command ("show", "map") printed: the lines after it
        /// up to the next input line.
        /// </summary>
        private static string Printed(string output, string command, int n)
        {
            int start = 0;
            for (int i = 0; i <= n; i++)
            {
                start = output.IndexOf("\n> " + command, start, StringComparison.Ordinal) + 1;
                start = output.IndexOf('\n', start) + 1;
            }
            int end = output.IndexOf("\n> ", start - 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(start) : output.Substring(start, end + 1 - start);
        }

        private static int Number(string text, string pattern)
        {
            return int.Parse(Regex.Match(text, pattern).Groups[1].Value.Replace(",", ""));
        }

        [Fact]
        public void TheSplashLeadsThroughTheFadeToTheTitleScreen()
        {
            string output = Session.Play("show\nwait 3.5\nshow\n" + TO_TITLE + "show\n");

            Assert.Contains("-- DevSplash", Printed(output, "show", 0));
            Assert.DoesNotContain("TitleScreenCanvas", Printed(output, "show", 0));
            Assert.Contains("-- FadeCanvas", Printed(output, "show", 1));
            string title = Printed(output, "show", 2);
            Assert.DoesNotContain("DevSplash", title);
            Assert.DoesNotContain("FadeCanvas", title);
            Assert.Contains("-- TitleScreenCanvas", title);
            Assert.Contains("[NewGame] New game", title);
        }

        [Fact]
        public void ANewSchoolOpensOnTheDefaultMapWithItsNameFundsWorkersAndFirstSave()
        {
            string output = Session.Play(TO_TITLE + "click NewGame\nwait 3.5\ntype Name Test High\nclick Play\nwait 4\nshow\n"
                + "type Motto Learn and grow\nclick Play\nwait 4\nshow\nmap 16 0 32 16\n");

            Assert.Contains("Give your school a name and a motto.", Printed(output, "show", 0));
            string game = Printed(output, "show", 1);
            Assert.Contains("-- Hud", game);
            Assert.Contains("Test High  Learn and grow", game);
            // The starting funds of the default map and the first grant's advance.
            Assert.Equal(520000, Number(game, @"Funds:  ([\d,]+)"));
            Assert.Equal(2, Regex.Matches(game, @"\n  Worker ").Count);
            Assert.Contains("zone EnterExitZone", Printed(output, "map", 0));
            Assert.Contains("zone WorkersQuartersZone", Printed(output, "map", 0));
            Assert.True(File.Exists(Path.Combine(saves, "Saves", "Test High.xml")));
        }

        [Fact]
        public void WorkersBuildTheOrderedWallsAndTheClassroomIsUsable()
        {
            string output = Session.Play(CLASSROOM + "map 22 5 7 7\nshow\n");

            string map = Printed(output, "map", 0);
            Assert.Contains(" 5 ###|###", map);
            Assert.Contains("11 #######", map);
            Assert.Contains(" 7 #:a:a:#", map);
            Assert.Contains("a StudentChair", map);
            Assert.Contains("zone ClassZone", map);
            Assert.DoesNotContain("(unusable)", map);
            Assert.Contains("Freshmen Classroom", Printed(output, "show", 0));
            Assert.True(Number(Printed(output, "show", 0), @"Funds:  ([\d,]+)") < 520000);
        }

        [Fact]
        public void TwoAdjoiningRoomsOrderedTogetherAreBothBuilt()
        {
            // Walls close the rooms before their doors are built, so a wall on the top row is out of reach for a
            // while; the worker that gave up on it tries it again once a wait runs out with nothing to do.
            string output = Session.Play(NEW_SCHOOL + "click BuildToggle\nclick Wall\ndrag 22 5 24 5\ndrag 26 5 36 5\ndrag 22 11 36 11\n"
                + "drag 22 6 22 10\ndrag 36 6 36 10\ndrag 37 5 38 5\ndrag 40 5 43 5\ndrag 37 11 43 11\ndrag 43 6 43 10\nclick Floor\n"
                + "drag 23 6 35 10\ndrag 37 6 42 10\n"
                + "click Door\ntile 25 5\nclick\ntile 39 5\nclick\nclick BuildToggle\nkey 3\nwait 260\nmap 22 5 22 7\n");

            string map = Printed(output, "map", 0);
            Assert.Contains("11 ######################", map);
            Assert.Contains(" 5 ###|#############|####", map);
        }

        [Fact]
        public void AClassroomZonedBeforeItsWallsStandBecomesUsableOnceTheyDo()
        {
            // With this seed nothing in the zone changes after its room is closed: only the finished labelling tells it so.
            string output = Session.Play(NEW_SCHOOL + "seed 2\nclick BuildToggle\nclick Wall\ndrag 22 5 24 5\ndrag 26 5 28 5\n"
                + "drag 22 11 28 11\ndrag 22 6 22 10\ndrag 28 6 28 10\nclick Floor\ndrag 23 6 27 10\nclick Door\ntile 25 5\nclick\nkey 3\nwait 40\n"
                + "click ZonesToggle\nclick Classroom\nclick Freshman\ndrag 23 6 27 10\nclick ObjectsToggle\nclick Student chair\ntile 24 7\n"
                + "click\nwait 60\nmap 22 5 7 7\n");

            string map = Printed(output, "map", 0);
            Assert.Contains(" 5 ###|###", map);
            Assert.Contains("zone ClassZone", map);
            Assert.DoesNotContain("(unusable)", map);
        }

        [Fact]
        public void AHiredTeacherJoinsTheClassroomAndCompletesTheFirstGrant()
        {
            string output = Session.Play(TEACHER + "show\n");

            string screen = Printed(output, "show", 0);
            Assert.Contains("Teachers:  1", screen);
            // The teacher stands in the classroom (23 6 to 27 10), where it was dropped.
            Match teacher = Regex.Match(screen, @"\n  Teacher [A-Za-z ]+ at (\d+) (\d+)\n");
            Assert.InRange(int.Parse(teacher.Groups[1].Value), 23, 27);
            Assert.InRange(int.Parse(teacher.Groups[2].Value), 6, 10);
            Assert.Contains("You can start the school year.", screen);
            Assert.Contains("[StartSchoolYear] Start school year", screen);
        }

        [Fact]
        public void StartingTheYearEnrolsStudentsWhoComeToClassTheNextDay()
        {
            string output = Session.Play(TEACHER + "click StartSchoolYear\nwait 1\nshow\nwait 40\nshow\n");

            string started = Printed(output, "show", 0);
            Assert.True(Number(started, @"Students:  (\d+)") > 0);
            Assert.DoesNotContain("[StartSchoolYear]", started);
            // In the next morning's class the students sit on the classroom's two chairs.
            string inClass = Printed(output, "show", 1);
            Assert.Contains("Day 2, ", inClass);
            Assert.Matches(@"\n  Student [A-Za-z ]+ at 24 7\n", inClass);
            Assert.Matches(@"\n  Student [A-Za-z ]+ at 26 7\n", inClass);
        }

        [Fact]
        public void StartingTheYearEnrolsNoStudentsIntoAClassroomWhoseWallsAreNotBuiltYet()
        {
            string output = Session.Play(CLASSROOM + "click BuildToggle\nclick Wall\ndrag 31 5 33 5\ndrag 35 5 37 5\ndrag 31 11 37 11\n"
                + "drag 31 6 31 10\ndrag 37 6 37 10\nclick Floor\ndrag 32 6 36 10\nclick BuildToggle\nclick ZonesToggle\nclick Classroom\nclick Freshman\ndrag 32 6 36 10\n"
                + "click ObjectsToggle\nclick Student chair\ntile 33 7\nclick\n"
                + TEACHER.Substring(CLASSROOM.Length) + "click StartSchoolYear\nwait 1\nshow\n");

            string started = Printed(output, "show", 0);
            Assert.DoesNotContain("error:", output);
            Assert.Equal(2, Number(started, @"Students:  (\d+)"));
            Assert.DoesNotContain("[StartSchoolYear]", started);
        }

        [Fact]
        public void ADayPassesAndItsCashflowIsPaid()
        {
            string output = Session.Play(TEACHER + "click StartSchoolYear\nwait 1\nshow\nwait 190\nshow\n");

            string started = Printed(output, "show", 0);
            string later = Printed(output, "show", 1);
            Assert.True(Number(later, @"Day (\d+),") > Number(started, @"Day (\d+),"));
            Assert.NotEqual(Number(started, @"Funds:  ([\d,]+)"), Number(later, @"Funds:  ([\d,]+)"));
        }

        [Fact]
        public void ASavedGameComesBackWhenLoaded()
        {
            string output = Session.Play(CLASSROOM + "click ObjectsToggle\nframes 2\nkey Escape\nclick SettingsPanel/Save\nclick SavePanel/Save\n"
                + "click Yes\nclick Ok\nclick SavePanel/Back\nclick SettingsPanel/Close\nclick ZonesToggle\nclick Library\ndrag 30 8 33 11\n"
                + "map 16 0 32 16\nclick ZonesToggle\nframes 2\nkey Escape\nclick SettingsPanel/Load\nclick Test High\nclick LoadPanel/Load\nwait 4\n"
                + "show\nmap 16 0 32 16\n");

            Assert.Contains("zone LibraryZone", Printed(output, "map", 0));
            string loaded = Printed(output, "map", 1);
            Assert.DoesNotContain("zone LibraryZone", loaded);
            Assert.Contains("zone ClassZone", loaded);
            Assert.Contains(" 7       #:a:a:#", loaded);
            Assert.Contains("Test High  Learn and grow", Printed(output, "show", 0));
        }
    }
}
