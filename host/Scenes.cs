using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scenes the start can load, each built in code. The first scene loads the others: those named
    /// by the LoadProfile game variable's profile (StreamingAssets/SceneProfiles).
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The scene the player starts.
        /// </summary>
        public const string MAIN = "Main";

        /// <summary>
        /// Registers every scene's builder with the engine.
        /// </summary>
        public static void Register()
        {
            EngineStandIn.RegisterScene(MAIN, () => new MainScene().Build());
            EngineStandIn.RegisterScene("DevSplash", () => new DevSplashScene().Build());
            EngineStandIn.RegisterScene("Game", () => new GameScene().Build());
        }
    }

    /// <summary>
    /// The first scene: the loader of the profile's scenes.
    /// </summary>
    internal sealed class MainScene : SceneBuilder
    {
        public void Build()
        {
            GameObject loader = Root("MainScenesLoader");
            Component system = Add(loader, "SceneLoadingSystem");
            Add(loader, "MainScenesLoaderHandler", "loadingSystem", system);
            Wake();
        }
    }

    /// <summary>
    /// The splash shown for a few seconds before the title screen.
    /// </summary>
    internal sealed class DevSplashScene : SceneBuilder
    {
        public void Build()
        {
            GameObject splash = Canvas("DevSplash");
            Add(splash, "DevSplash", "inputLayerName", "DevSplash", "duration", 3f);
            Picture(splash, "Logo");
            Wake();
        }
    }
}
