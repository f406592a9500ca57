// Stand-in for UnityEngine.SceneManagement (Unity engine, not rebuilt): the active scene's build
// index; LoadScene sets it and loads no content.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;

        static SceneManager()
        {
            Host.Resetting += () => active = default(Scene);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            active = new Scene { buildIndex = sceneBuildIndex };
        }
    }
}
