using System;
using System.Collections.Generic;
using System.IO;
using Common.Math;
using Common.Query;
using Common.Utils;
using Game;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A hired janitor with a drawn route patrols it, and one without takes litter to the dumpster through
    /// a trash can, its trash to the truck and cleans dirty floors, played through the start (host/) like
    /// HostJobsTests2.
    /// </summary>
    [Collection("EngineStandIn")]
    public class JanitorRouteTests : IClassFixture<HostJobsTests2.School>, IDisposable
    {
        /// <summary>
        /// Script prefix shared by every test: it waits past the title screen, picks the "Test
        /// High" save in the load panel and waits again for it to come up.
        /// </summary>
        private const string LOAD = "seed 1\nwait 6.5\nclick TitleScreenCanvas/Load\nclick Test High\nclick LoadPanel/Load\nwait 4\n";

        /// <summary>
        /// Input is an empty reader and output goes to a StringWriter nobody reads, so commands
        /// reach the session only through Do calls made by Play.
        /// </summary>
        private readonly Session session = new Session(new StringReader(string.Empty), new StringWriter());

        public JanitorRouteTests(HostJobsTests2.School school)
        {
            // Set before Start and cleared again in Dispose, so saves written by one test land in
            // the fixture's folder and do not leak into the next test's environment.
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, school.Saves);
            session.Start();
        }

        public void Dispose()
        {
            Session.End();
            EngineStandIn.Reset();
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
        }

        /// <summary>
        /// Runs a script as one trimmed session command per line; a script ending in a newline also
        /// passes a final empty line to Do.
        /// </summary>
        private void Play(string script)
        {
            foreach (string line in script.Split('\n'))
            {
                session.Do(line.Trim());
            }
        }

        [Fact]
        public void AHiredJanitorWalksItsRouteAndCleansTheDirtAndLitterItFindsOnIt()
        {
            // Hires a janitor at (34, 4), opens the route editor and clicks the rectangle (30, 5),
            // (34, 5), (34, 8), (30, 8), ending on (30, 5) again to close it.
            Play(LOAD + "click StaffToggle\nclick Janitor\ntile 34 4\nclick\nclick Janitor routes\nclick New route\n"
                + "tile 30 5\nclick\ntile 34 5\nclick\ntile 34 8\nclick\ntile 30 8\nclick\ntile 30 5\nclick\nclick StaffToggle\nkey 3\n");
            // Dirt on the route's west leg, past the level a janitor cleans.
            ObjectsManager.AddObject("Dirt", new IntVector2(30, 7), ObjectOrientation.DOWN);
            // The DirtData is kept so its value can be read after the janitor has walked past.
            DirtData dirt = TileUtils.ResolveTile(new IntVector2(30, 7)).GetItem("Dirt").ObjectData.GetComponent<DirtData>();
            dirt.DirtValue = DirtData.DIRT_LEVEL2;
            ObjectsManager.AddObject("Litter", new IntVector2(32, 8), ObjectOrientation.DOWN);
            // Confirms the litter really sits in the "Items" layer before the janitor starts, so
            // the later null check means it was picked up.
            Assert.NotNull(TileUtils.ResolveTile(new IntVector2(32, 8)).GetItem("Items"));
            // Assert.Single both fetches the janitor and checks the hire produced exactly one.
            Janitor janitor = Assert.Single(QuerySystem.Query<IEnumerable<Janitor>>("GetAllJanitors"));
            HashSet<IntVector2> corners = new HashSet<IntVector2>();
            // 120 samples of wait 0.25 each; only tiles with x of 30 or 34 and y of 5 or 8 are
            // recorded, so the set can hold at most the four corners and reaching 4 means every
            // corner was visited.
            for (int i = 0; i < 120; i++)
            {
                Play("wait 0.25\n");
                IntVector2 position = TileUtils.ResolveTile(janitor.Character.WorldPosition).Position;
                if ((position.x == 30 || position.x == 34) && (position.y == 5 || position.y == 8))
                {
                    corners.Add(position);
                }
            }

            Assert.Equal(4, corners.Count);
            // Zero means the dirt placed at level 2 was fully cleaned, not just lowered.
            Assert.Equal(0, dirt.DirtValue);
            // The litter at (32, 8) lies on the leg between (34, 8) and (30, 8).
            Assert.Null(TileUtils.ResolveTile(new IntVector2(32, 8)).GetItem("Items"));
        }

        [Fact]
        public void AJanitorTakesLitterThroughATrashCanToTheDumpsterAndItsTrashToTheTruckAndCleansTheWalkedFloors()
        {
            // The workers' quarters floored, a dumpster in the garbage zone, a trash can, a janitor without a
            // route; saved and loaded, so the janitor works on as a pooled character given out again.
            Play(LOAD + "click BuildToggle\nclick Floor\ndrag 36 0 39 3\nclick BuildToggle\nclick ObjectsToggle\nclick Dumpster\ntile 42 0\nclick\n"
                + "click Trash can\ntile 35 1\nclick\n"
                + "click ObjectsToggle\nclick StaffToggle\nclick Janitor\ntile 34 4\nclick\nclick StaffToggle\nwait 1\nkey Escape\nclick SettingsPanel/Save\n"
                + "type SavePanel/FileName Janitor\nclick SavePanel/Save\nclick Ok\nclick SavePanel/Back\nclick SettingsPanel/Load\nclick Janitor\n"
                + "click LoadPanel/Load\nwait 4\nkey 3\n");
            // A pile of seven thrown pieces on the ground: less than a small trash can's worth.
            ObjectsManager.AddObject("Litter", new IntVector2(33, 1), ObjectOrientation.DOWN);
            // Count is set right after placing the litter; the asserts below expect exactly these
            // 7 pieces first in the can and then in the dumpster.
            TileUtils.ResolveTile(new IntVector2(33, 1)).GetItem("Items").ObjectData.GetComponent<Litter>().Count = 7;
            SimpleList<ObjectData> found = new SimpleList<ObjectData>();
            ObjectsManager.ResolveNearestObject("TrashDumpster", new IntVector2(42, 0), found);
            // Assert.Single checks the search near (42, 0) found exactly one dumpster before
            // taking its component.
            TrashDumpster dumpster = Assert.Single(found).GetComponent<TrashDumpster>();
            ObjectsManager.ResolveNearestObject("TrashCanSmall", new IntVector2(35, 1), found);
            TrashCan trashCan = Assert.Single(found).GetComponent<TrashCan>();
            // Peaks are tracked because the litter only passes through the can and the dumpster;
            // both end at 0, so final values alone could not show the 7 pieces arrived.
            int filled = 0;
            int canFilled = 0;
            // A floor tile counts as cleaned only if it was seen at DIRT_LEVEL1 or above and later
            // seen at 0, within the floored area 36..39 by 0..3.
            HashSet<IntVector2> dirty = new HashSet<IntVector2>();
            HashSet<IntVector2> cleaned = new HashSet<IntVector2>();
            // From 6:00 to past the trash truck's stop at 16:00.
            for (int i = 0; i < 85; i++)
            {
                Play("wait 1\n");
                filled = Math.Max(filled, dumpster.Content);
                canFilled = Math.Max(canFilled, trashCan.Content);
                for (int x = 36; x <= 39; x++)
                {
                    for (int y = 0; y <= 3; y++)
                    {
                        IntVector2 position = new IntVector2(x, y);
                        TileItem dirt = TileUtils.ResolveTile(position).GetItem("Dirt");
                        // A tile with no Dirt item reads as 0, so a dirt item being removed also
                        // counts as cleaning.
                        int value = dirt == null ? 0 : dirt.ObjectData.GetComponent<DirtData>().DirtValue;
                        if (value >= DirtData.DIRT_LEVEL1)
                        {
                            dirty.Add(position);
                        }
                        else if (value == 0 && dirty.Contains(position))
                        {
                            cleaned.Add(position);
                        }
                    }
                }
            }

            Assert.Null(TileUtils.ResolveTile(new IntVector2(33, 1)).GetItem("Items"));
            Assert.Equal(7, canFilled);
            Assert.Equal(0, trashCan.Content);
            Assert.Equal(7, filled);
            // Guards the final assert: the dumpster is only expected empty once the hour query
            // reports 16 or later.
            Assert.True(QuerySystem.Query<int>("GetHour") >= 16);
            Assert.Equal(0, dumpster.Content);
            Assert.NotEmpty(cleaned);
            // Walked, but not a floor.
            Assert.Null(TileUtils.ResolveTile(new IntVector2(33, 1)).GetItem("Dirt"));
        }

        [Fact]
        public void ATrashCanSavedWithLitterIsLoadedWithItAndEmptiedIntoTheDumpster()
        {
            // Places the dumpster and can with no janitor yet, so nothing can empty the can before
            // it is saved.
            Play(LOAD + "click ObjectsToggle\nclick Dumpster\ntile 42 0\nclick\nclick Trash can\ntile 35 1\nclick\nclick ObjectsToggle\nwait 1\n");
            SimpleList<ObjectData> found = new SimpleList<ObjectData>();
            ObjectsManager.ResolveNearestObject("TrashCanSmall", new IntVector2(35, 1), found);
            // Fills the can by setting Content directly to 3 so that value goes into the save.
            Assert.Single(found).GetComponent<TrashCan>().Content = 3;
            // Saves as "Can", reloads that save and only then hires a janitor at (34, 4).
            Play("key Escape\nclick SettingsPanel/Save\ntype SavePanel/FileName Can\nclick SavePanel/Save\nclick Ok\nclick SavePanel/Back\n"
                + "click SettingsPanel/Load\nclick Can\nclick LoadPanel/Load\nwait 4\nclick StaffToggle\nclick Janitor\ntile 34 4\nclick\nclick StaffToggle\nkey 3\n");
            // The can and dumpster are looked up again after the load instead of reusing
            // references from before it.
            ObjectsManager.ResolveNearestObject("TrashCanSmall", new IntVector2(35, 1), found);
            TrashCan trashCan = Assert.Single(found).GetComponent<TrashCan>();
            ObjectsManager.ResolveNearestObject("TrashDumpster", new IntVector2(42, 0), found);
            TrashDumpster dumpster = Assert.Single(found).GetComponent<TrashDumpster>();
            // The 3 pieces survived the save and load.
            Assert.Equal(3, trashCan.Content);
            Play("wait 30\n");

            // After the wait the janitor has moved all 3 pieces from the can into the dumpster.
            Assert.Equal(0, trashCan.Content);
            Assert.Equal(3, dumpster.Content);
        }
    }
}
