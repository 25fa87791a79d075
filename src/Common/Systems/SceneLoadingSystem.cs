using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Common
{
    /// <summary>
    /// Loads the scenes of a load profile additively. A profile is the text file
    /// StreamingAssets/SceneProfiles/&lt;profile&gt;.txt with one scene name a line, loaded in
    /// that order.
    /// </summary>
    public class SceneLoadingSystem : MonoBehaviour
    {
        public const string PROFILES_FOLDER = "/SceneProfiles/";

        public void Load(string profileName)
        {
            string path = Application.streamingAssetsPath + PROFILES_FOLDER + profileName + ".txt";
            foreach (string line in File.ReadAllLines(path))
            {
                string sceneName = line.Trim();
                if (sceneName.Length > 0)
                {
                    SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                }
            }
        }
    }
}
