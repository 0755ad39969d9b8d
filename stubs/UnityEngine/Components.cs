// Stand-in for the Unity engine's Animator (logs each trigger), AudioSource (keeps a playing state),
// LineRenderer (keeps its two positions and colours), Sprite and SceneManager.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
            Debug.Log("Animator " + Path(gameObject) + ": " + name);
        }

        static string Path(GameObject gameObject)
        {
            var parent = gameObject.transform.parent;
            return parent == null ? gameObject.name : Path(parent.gameObject) + "/" + gameObject.name;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>A disabled source does not play.</summary>
        public void Play()
        {
            isPlaying = enabled;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class LineRenderer : Component
    {
        private Vector3 start, end;

        public Color startColor { get; set; }
        public Color endColor { get; set; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index == 0) start = position;
            else end = position;
        }

        public Vector3 GetPosition(int index)
        {
            return index == 0 ? start : end;
        }
    }

    public class Sprite : Object { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>On the next frame every object not kept is destroyed and the scene is built again.</summary>
        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.RequestLoad();
        }
    }
}
