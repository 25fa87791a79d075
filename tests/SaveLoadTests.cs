using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Saving and loading a game through the start's screens.
    /// </summary>
    [Collection("EngineStandIn")]
    public class SaveLoadTests : IDisposable
    {
        private readonly string saves = Path.Combine(Path.GetTempPath(), "saveload-tests-" + Guid.NewGuid().ToString("N"));

        public SaveLoadTests()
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
        /// The workers and teachers a "show" printed, as "Worker NAME at X Y" lines in order.
        /// </summary>
        private static string[] Staff(string output, int n)
        {
            string screen = output.Split("\n> show\n")[n + 1].Split("\n> ")[0];
            return Regex.Matches(screen, @"\n  ((?:Worker|Teacher) [A-Za-z ]+ at \d+ \d+)(?=\n|$)")
                .Select(match => match.Groups[1].Value).OrderBy(line => line).ToArray();
        }

        [Fact]
        public void ALoadedGameHasTheSavedWorkersAndTeachersOnTheirTiles()
        {
            // Paused so nobody walks between the show and the save; played again at the end, so the world
            // timeline is not left stopped for later tests.
            string output = Session.Play("seed 1\nwait 6.5\nclick NewGame\nwait 3.5\ntype Name Test High\n"
                + "type Motto Learn and grow\nclick Play\nwait 4\nclick Pause\nclick StaffToggle\nclick Teacher\nclick Hire\n"
                + "tile 30 8\nclick\nclick StaffToggle\nwait 1\nshow\nkey Escape\nclick SettingsPanel/Save\n"
                + "click SavePanel/Save\nclick Yes\nclick Ok\nclick SavePanel/Back\nclick SettingsPanel/Load\nclick Test High\n"
                + "click LoadPanel/Load\nwait 4\nshow\nclick Play\n");

            string[] saved = Staff(output, 0);
            Assert.Equal(3, saved.Length);
            Assert.Single(saved, line => line.StartsWith("Teacher "));
            Assert.Equal(saved, Staff(output, 1));
        }
    }
}
