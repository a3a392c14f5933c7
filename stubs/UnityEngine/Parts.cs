// A plain stand-in for the Unity engine (see README.md): UI, scene loading and a straight-line
// agent, written from what the scripts call.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Slider : Component
    {
        public float maxValue = 1;
        float current;

        // Held between 0 and maxValue, as the engine's slider does.
        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0, maxValue);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // Scenes are the host's build actions (Engine.Scenes); a load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.Scenes.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.active };

        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
    }
}

namespace UnityEngine.AI
{
    // No mesh: each frame it moves its object straight at the destination, until within stoppingDistance.
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 destination;
        bool hasDestination;

        public void SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
        }

        void Update()
        {
            if (hasDestination && Vector3.Distance(transform.position, destination) > stoppingDistance)
                transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}
