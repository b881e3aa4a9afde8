// Stand-in for UnityEngine.SceneManagement (Unity engine): the game runs in one scene (build index 0), built by the host.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return 1; } }

        public static int sceneCountInBuildSettings { get { return 1; } }

        public static Scene GetSceneAt(int index)
        {
            if (index != 0) throw new System.ArgumentException("Invalid scene index " + index);
            return new Scene { buildIndex = 0, name = "Main" };
        }

        /// <summary>There are no other scenes in the build; Unity logs an error for an index it lacks.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex != 0) Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in the build.");
        }
    }
}
