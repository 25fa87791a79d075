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
                Assert.NotNull(screen.GetComponent<SignalIntegrityHandler>());

                GameSignals.OPEN_YEAR_END_RESULTS_SCREEN.Dispatch();
                Assert.Equal(0, toggles);
                EngineStandIn.Frame(0.1f);
                Assert.Equal(1, toggles);

                Object.Destroy(screen);
                EngineStandIn.Frame(0.1f);
                Assert.True(screen == null);
                GameSignals.OPEN_YEAR_END_RESULTS_SCREEN.Dispatch();
                EngineStandIn.RunFrames(2, 0.1f);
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
                EngineStandIn.SetField(component, "inputLayerName", "DevSplash");
                splash.SetActive(true);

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
    }
}
