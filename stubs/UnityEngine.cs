// Stand-in for the Unity engine, which can't run here: the scene's objects, the player loop (Engine, the host's side),
// coroutines, time, input, a sphere cast against box colliders and PlayerPrefs, only as far as this project calls them.
// There is no renderer or sound device: a Renderer holds its material and an AudioSource prints what it plays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        internal static List<GameObject> Scene = new List<GameObject>();
        static List<(IEnumerator Body, int Frame)> Routines = new List<(IEnumerator, int)>();

        internal static void StartRoutine(IEnumerator routine) {
            if(routine.MoveNext())
                Routines.Add((routine, Time.frameCount));
        }

        static List<MonoBehaviour> Behaviours() {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach(GameObject gameObject in Scene.ToArray())
                if(gameObject.activeSelf)
                    foreach(Component component in gameObject.Components)
                        if(component is MonoBehaviour behaviour)
                            behaviours.Add(behaviour);
            return behaviours;
        }

        static void Call(MonoBehaviour behaviour, string method) {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public static void Frame() {
            Time.frameCount++;
            // Awake runs on the first frame the object is active, not inside AddComponent as it
            // does in Unity.
            for(int stage = 0; stage < 2; stage++)
                foreach(MonoBehaviour behaviour in Behaviours())
                    if(behaviour.Stage == stage) {
                        behaviour.Stage++;
                        Call(behaviour, stage == 0 ? "Awake" : "Start");
                    }
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame.
            foreach(string method in new[] { "FixedUpdate", "Update" })
                foreach(MonoBehaviour behaviour in Behaviours())
                    if(behaviour.Stage == 2)
                        Call(behaviour, method);
            foreach(var routine in Routines.ToArray()) {
                // WaitForEndOfFrame resumes on the next frame here, not at the end of the same
                // frame as in Unity.
                if(routine.Frame == Time.frameCount || routine.Body.Current is WaitForSeconds wait && Time.time < wait.Until)
                    continue;
                if(!routine.Body.MoveNext())
                    Routines.Remove(routine);
            }
            Time.time += Time.deltaTime;
        }

        public static void Reset() {
            Scene.Clear();
            Routines.Clear();
            Input.Pressed.Clear();
            Time.time = Time.frameCount = 0;
            Time.timeScale = 1;
        }
    }

    public class GameObject {
        /// <summary>
        /// Any tag is accepted here, while Unity throws when a tag not defined in the project is
        /// assigned.
        /// </summary>
        public string name, tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform = new Transform();
        internal List<Component> Components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            Engine.Scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)Components.Find(component => component is T);
    }

    public class Transform {
        public Vector3 position, localEulerAngles;
    }

    public class Component {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component {
        internal int Stage;
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(routine);
    }

    public class WaitForSeconds {
        internal float Until;
        public WaitForSeconds(float seconds) => Until = Time.time + seconds;
    }

    public class WaitForEndOfFrame {
    }

    public static class Time {
        public static float time, timeScale = 1;
        public static int frameCount;
        /// <summary>
        /// A fixed 0.02 seconds per frame before scaling, unlike Unity's measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public enum KeyCode {
        Escape
    }

    public static class Input {
        internal static Dictionary<KeyCode, int> Pressed = new Dictionary<KeyCode, int>();
        public static void Press(KeyCode key) => Pressed[key] = Time.frameCount + 1;
        public static bool GetKeyDown(KeyCode key) => Pressed.TryGetValue(key, out int frame) && frame == Time.frameCount;
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 zero => new Vector3();
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider : Component {
        public Vector3 size;
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics {
        /// <summary>
        /// Only axis-aligned boxes are tested, and a box the sphere overlaps at the origin is hit
        /// at distance zero; Unity's sphere cast ignores colliders it starts inside.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = new RaycastHit();
            foreach(GameObject gameObject in Engine.Scene) {
                Collider collider = gameObject.GetComponent<Collider>();
                if(collider == null || !gameObject.activeSelf || (layerMask & 1 << gameObject.layer) == 0)
                    continue;
                Vector3 centre = collider.transform.position, half = collider.size * 0.5f;
                float enter = 0, exit = maxDistance;
                for(int i = 0; i < 3; i++) {
                    float low = centre[i] - half[i] - radius - origin[i], high = centre[i] + half[i] + radius - origin[i];
                    if(direction[i] == 0) {
                        if(low > 0 || high < 0)
                            exit = -1;
                        continue;
                    }
                    float near = low / direction[i], far = high / direction[i];
                    enter = Math.Max(enter, Math.Min(near, far));
                    exit = Math.Min(exit, Math.Max(near, far));
                }
                if(enter > exit)
                    continue;
                maxDistance = enter;
                Vector3 touch = origin + direction * enter;
                float Clamp(int i) => Math.Clamp(touch[i], centre[i] - half[i], centre[i] + half[i]);
                hitInfo.collider = collider;
                hitInfo.point = new Vector3(Clamp(0), Clamp(1), Clamp(2));
            }
            return hitInfo.collider != null;
        }
    }

    public static class Random {
        static System.Random Source = new System.Random();
        public static int Range(int min, int max) => Source.Next(min, max);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Values stay in memory only, unlike Unity, which saves them to disk.
        /// </summary>
        static Dictionary<string, int> Ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => Ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void DeleteAll() => Ints.Clear();
    }

    public class Renderer : Component {
        public Material material;
    }

    public class Material {
        public string name;
    }

    public class AudioClip {
        public string name;
    }

    public class AudioSource : Component {
        public AudioClip clip;
        public float pitch = 1;
        public void Play() => Debug.Log("AudioSource: play " + clip?.name + " at pitch " + pitch);
    }
}
