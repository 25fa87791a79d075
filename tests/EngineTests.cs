/*
 * Exercises engine lifecycle behaviour on single components: listeners added through
 * SignalIntegrityHandler and dropped on destroy, a coroutine resuming on the next frame, waiting
 * in scaled time, and a tile build plus button press in the A* scene. Each test adds its own
 * counter to a static signal and removes it in finally, so a failed assertion leaves nothing
 * subscribed. The constructor resets EngineStandIn before every test.
 */
using Common.Signal;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine lifecycle the game's components rely on, shown through first-commit components.
    /// </summary>
    [Collection("Engine")]
    public class EngineTests
    {
        public EngineTests()
        {
            EngineStandIn.Reset();
        }

        [Fact]
        public void SignalHandlerComponentListensFromAwakeUntilDestroyedAndItsCoroutineResumesNextFrame()
        {
            int toggles = 0;
            Signal.SignalListener count = parameters => toggles++;
            GameSignals.TOGGLE_EXAM_RESULTS_ON.AddListener(count);
            try
            {
                GameObject screen = new GameObject("YearEndScreen");
                screen.AddComponent<YearEndScreenHandler>();
                // Adding YearEndScreenHandler also brings a SignalIntegrityHandler onto the
                // object.
                Assert.NotNull(screen.GetComponent<SignalIntegrityHandler>());

                GameSignals.OPEN_YEAR_END_RESULTS_SCREEN.Dispatch();
                // The dispatch starts a coroutine that toggles on the next frame, not during the
                // dispatch.
                Assert.Equal(0, toggles);
                EngineStandIn.Frame(0.1f);
                Assert.Equal(1, toggles);

                Object.Destroy(screen);
                EngineStandIn.Frame(0.1f);
                // Unity's overloaded == reports a destroyed object as null once the frame has
                // processed the Destroy.
                Assert.True(screen == null);
                GameSignals.OPEN_YEAR_END_RESULTS_SCREEN.Dispatch();
                EngineStandIn.RunFrames(2, 0.1f);
                // After destruction the listener is gone, so two more frames still show a single
                // toggle.
                Assert.Equal(1, toggles);
            }
            finally
            {
                GameSignals.TOGGLE_EXAM_RESULTS_ON.RemoveListener(count);
            }
        }

        [Fact]
        public void SplashWaitsItsDurationInScaledTimeBeforeRequestingTheTransition()
        {
            int requests = 0;
            Signal.SignalListener count = parameters => requests++;
            GameSignals.REQUEST_SCENE_TRANSITION.AddListener(count);
            try
            {
                GameObject splash = new GameObject("DevSplash");
                splash.SetActive(false);
                DevSplash component = splash.AddComponent<DevSplash>();
                // Set before activation; finally pops the DevSplash input layer this name refers
                // to.
                EngineStandIn.SetField(component, "inputLayerName", "DevSplash");
                splash.SetActive(true);

                // 2.5 scaled seconds is short of the duration, the 20 frames at scale 0 add none,
                // then 0.8 more seconds crosses it, so the duration lies between 2.5 and 3.3
                // scaled seconds.
                EngineStandIn.RunFrames(25, 0.1f);
                Assert.Equal(0, requests);
                Time.timeScale = 0f;
                EngineStandIn.RunFrames(20, 0.1f);
                Assert.Equal(0, requests);
                Time.timeScale = 1f;
                EngineStandIn.RunFrames(8, 0.1f);
                Assert.Equal(1, requests);
            }
            finally
            {
                GameSignals.REQUEST_SCENE_TRANSITION.RemoveListener(count);
                InputLayerUtils.PopInputLayer("DevSplash");
            }
        }

        [Fact]
        public void AStarTestSceneColoursEachTileApartAndItsGoButtonColoursThePath()
        {
            // The A* test scene: 5 x 5 tiles copied from one prefab, start (0, 0), target (4, 0),
            // a wall at x = 2 open at the top.
            GameObject tilePrefab = new GameObject("TilePrefab");
            tilePrefab.AddComponent<JalnoRix.Test.TestTile>();
            tilePrefab.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            // global:: selects the A* scene's TileGrid rather than Game.TileGrid.
            global::TileGrid scene = new GameObject("TileGrid").AddComponent<global::TileGrid>();
            EngineStandIn.SetField(scene, "tilePrefab", tilePrefab);
            EngineStandIn.SetField(scene, "tileSize", 1f);
            EngineStandIn.SetField(scene, "gridWidth", 5);
            EngineStandIn.SetField(scene, "gridHeight", 5);
            EngineStandIn.SetField(scene, "targetX", 4);
            EngineStandIn.SetField(scene, "unreachableTiles", new[]
            {
                new JalnoRix.Test.TilePosition(2, 0), new JalnoRix.Test.TilePosition(2, 1),
                new JalnoRix.Test.TilePosition(2, 2), new JalnoRix.Test.TilePosition(2, 3),
            });
            // Tiles are found by the name Tile(x, y), and their colour is read from the renderer's
            // material.
            System.Func<int, int, Color> colour = (x, y) => GameObject.Find($"Tile({x}, {y})").GetComponent<Renderer>().material.color;

            // One frame builds the grid: start green, target red, wall tiles blue, and the wall's
            // open tile (2, 4) white.
            EngineStandIn.Frame(0.1f);
            Assert.Equal(Color.green, colour(0, 0));
            Assert.Equal(Color.red, colour(4, 0));
            Assert.Equal(Color.blue, colour(2, 0));
            Assert.Equal(Color.white, colour(2, 4));

            // Go colours the path yellow; it must pass the gap at (2, 4), while the start keeps
            // green.
            EngineStandIn.PressButton("Go");
            Assert.Equal(Color.yellow, colour(2, 4));
            Assert.Equal(Color.yellow, colour(4, 0));
            Assert.Equal(Color.green, colour(0, 0));
        }
    }
}
