// Stand-in for Unity's engine (UnityEngine), not Unity's own code: the built-in components and
// static classes that the scripts, the example and the tests call. No sound, rendering or physics
// happens: each keeps the state that a run can read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value) { integers[name] = value; }

        public int GetInteger(string name)
        {
            int value;
            integers.TryGetValue(name, out value);
            return value;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class Collider : Component { }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    /// <summary>No path finding: each frame it goes straight toward the destination and faces that way.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public void SetDestination(Vector3 target) { destination = target; }

        void Update()
        {
            if (destination == null)
                return;
            Vector3 way = destination.Value - transform.position;
            float left = Vector3.Distance(destination.Value, transform.position);
            float step = speed * Time.deltaTime;
            if (left == 0 || step == 0)
                return;
            transform.position = left <= step ? destination.Value : transform.position + way * (step / left);
            transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
        }
    }

    public class Camera : Behaviour
    {
        const float fieldOfView = 60f;

        /// <summary>The camera whose object is tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.objects.Find(go => go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>())?.GetComponent<Camera>(); }
        }

        /// <summary>Perspective projection onto Screen.width x Screen.height pixels, y up, z the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = MathF.Tan(fieldOfView * MathF.PI / 360f);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / (p.z * tan * aspect) + 1) * Screen.width / 2f, (p.y / (p.z * tan) + 1) * Screen.height / 2f, p.z);
        }
    }

    public class Texture : Object { }

    public struct RaycastHit { }

    public static class GUI
    {
        /// <summary>What was drawn where in the current frame, for a run to read: there is no renderer.</summary>
        public static readonly List<(Rect position, Texture image)> drawn = new List<(Rect, Texture)>();

        public static void DrawTexture(Rect position, Texture image) { drawn.Add((position, image)); }
    }

    public static class Screen
    {
        public static int height = 600;

        /// <summary>As in Unity, a script may not read it while it is constructed (its field initialisers).</summary>
        public static int width
        {
            get
            {
                if (Engine.constructing)
                    throw new InvalidOperationException("Screen.width is read while a script is constructed; read it in Start");
                return 800;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
