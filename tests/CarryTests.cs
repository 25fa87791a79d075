/*
 * Drives a whole game Session through a scripted list of commands, one Session.Do per line, then
 * checks the kitchen refrigerator and food counter through ObjectsManager lookups. The constructor
 * points the persistent data path at the fixture's Saves folder before any session starts. Dispose
 * ends the session, resets EngineStandIn and clears the variable, so the next test starts with no
 * session, no world objects and no data path.
 */
using System;
using System.IO;
using Common.Math;
using Common.Signal;
using Common.Utils;
using Game;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Food crates carried by workers from the delivery truck into a refrigerator.
    /// </summary>
    [Collection("EngineStandIn")]
    public class CarryTests : IClassFixture<HostJobsTests2.School>, IDisposable
    {
        public CarryTests(HostJobsTests2.School school)
        {
            // Set per test instance, so the session's persistent data path is the shared School
            // fixture's Saves folder.
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, school.Saves);
        }

        public void Dispose()
        {
            // Order of teardown: the session first, then the world, then the environment variable.
            Session.End();
            EngineStandIn.Reset();
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
        }

        [Fact]
        public void AWorkerCarriesTheDeliveredCrateIntoTheKitchensRefrigerator()
        {
            // The session's reader is empty and its writer is never read; every command comes
            // through Do below.
            Session session = new Session(new StringReader(string.Empty), new StringWriter());
            session.Start();
            // The script loads the "Test High" save and walls x 22..28, y 5..11 with a door at
            // (25, 5) and floor inside. It zones the inside as a kitchen and places the
            // refrigerator at (23, 10), the food counter at (25, 8), a sink and a plate counter.
            // It then puts a cook at (30, 4) and waits.
            string script = "seed 1\nwait 6.5\nclick TitleScreenCanvas/Load\nclick Test High\nclick LoadPanel/Load\nwait 4\n"
                + "click BuildToggle\nclick Wall\ndrag 22 5 24 5\ndrag 26 5 28 5\ndrag 22 11 28 11\ndrag 22 6 22 10\n"
                + "drag 28 6 28 10\nclick Floor\ndrag 23 6 27 10\nclick Door\ntile 25 5\nclick\nclick BuildToggle\nkey 3\nwait 80\n"
                + "click ZonesToggle\nclick Kitchen\ndrag 23 6 27 10\nclick ZonesToggle\nclick ObjectsToggle\n"
                + "click Refrigerator\ntile 23 10\nclick\nclick Food counter\ntile 25 8\nclick\nclick Kitchen sink\ntile 27 10\nclick\n"
                + "click Plate counter\ntile 27 6\nclick\nclick ObjectsToggle\nclick StaffToggle\nclick Cook\ntile 30 4\nclick\n"
                + "click StaffToggle\nwait 30";
            SimpleList<ObjectData> found = new SimpleList<ObjectData>();
            foreach (string line in script.Split('\n'))
            {
                session.Do(line);
            }
            // ResolveNearestObject fills found; Assert.Single requires exactly one refrigerator
            // near (23, 10), and it must still be empty before the crate arrives.
            ObjectsManager.ResolveNearestObject("Refrigerator", new IntVector2(23, 10), found);
            Refrigerator refrigerator = Assert.Single(found).GetComponent<Refrigerator>();
            Assert.Equal(0, refrigerator.ContentAmount);

            session.Do("wait 40");

            // What the crate brought is in the refrigerator, or cooked by the cook onto the food counter (which
            // FoodManager empties at the day's end).
            found.Clear();
            ObjectsManager.ResolveNearestObject("FoodCounter", new IntVector2(25, 8), found);
            // The refrigerator's content plus the counter's food must equal
            // Refrigerator.MAX_CONTENT, so whatever the cook has moved to the counter still counts
            // toward one full crate.
            Assert.Equal(Refrigerator.MAX_CONTENT, refrigerator.ContentAmount + Assert.Single(found).GetComponent<FoodCounter>().FoodCount);
        }

    }
}
