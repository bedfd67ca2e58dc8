// Stand-in for the Unity engine, not Unity's code: only what the game's scripts (src/) and the start
// (example/) use. The start registers a builder for each scene and drives the frame loop (Engine);
// nothing is drawn, a played clip is printed and print() goes to the log (standard error).
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<int, Action> scenes = new();
        public static readonly List<GameObject> objects = new();
        public static int scene;
        internal static int? next;
        internal static float time, realTime;
        internal static readonly List<Invocation> invokes = new();
        static readonly List<Routine> routines = new();
        static bool building;
        static int frame;

        // Builds scene n as the editor's file would, then wakes its active objects, as Unity loads a scene.
        public static void Load(int n)
        {
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            scene = n;
            building = true;
            scenes[n]();
            building = false;
            AwakeAll();
        }

        internal static void AwakeAll()
        {
            if (building) return;
            foreach (var b in Scripts().Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        static List<MonoBehaviour> Scripts() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // One frame of dt seconds: a click (the UI button's method), Start, Update, Invokes, coroutines, then a scene load.
        public static void Frame(float dt, bool mouse = false, bool touch = false, Action click = null)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            realTime += dt;
            Input.mouse = mouse;
            Input.touch = touch;
            foreach (var b in Scripts().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            if (click != null) Safe(click);
            foreach (var b in Scripts())
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.due > time) continue;
                if (i.rate > 0) i.due += i.rate;
                else invokes.Remove(i);
                Call(i.owner, i.method);
            }
            foreach (var r in routines.ToList())
                if (r.frame != frame && !(r.wait is WaitForEndOfFrame) && r.until <= time) Step(r);
            foreach (var r in routines.ToList())
                if (r.wait is WaitForEndOfFrame) Step(r);
            Input.mouse = Input.touch = false;
            if (next is int n)
            {
                next = null;
                Load(n);
            }
        }

        internal static void StartRoutine(IEnumerator it)
        {
            var r = new Routine { it = it };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            if (!Safe(r.it.MoveNext))
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.it.Current;
            r.until = r.wait is WaitForSeconds w ? time + w.seconds : 0;
        }

        static void Call(object target, string method)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Safe(() => m.Invoke(target, null));
        }

        // Like Unity's console, an exception in a script is logged and the game goes on.
        static bool Safe(Func<bool> a)
        {
            try { return a(); }
            catch (Exception e) { Console.Error.WriteLine("error: " + e.GetBaseException().Message); return false; }
        }

        static void Safe(Action a) => Safe(() => { a(); return true; });
    }

    class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

    class Routine { public IEnumerator it; public object wait; public float until; public int frame; }

    public class GameObject
    {
        public string name;
        public readonly List<Component> components = new();
        public readonly Transform transform;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Objects that become active get their Awake now, as in Unity.
        public void SetActive(bool value)
        {
            // Only Awake follows here; unlike Unity, no OnEnable or OnDisable is called, and
            // deactivating an object leaves its coroutines running, where Unity stops them.
            active = value;
            if (value) Engine.AwakeAll();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it runs no OnEnable or OnDisable, which Unity calls when a
        /// behaviour is enabled or disabled.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string method, float delay) => InvokeRepeating(method, delay, 0);

        public void InvokeRepeating(string method, float delay, float rate) =>
            Engine.invokes.Add(new Invocation { owner = this, method = method, due = Engine.time + delay, rate = rate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);

        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine that can be
        /// kept and passed to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(routine);

        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public enum KeyCode { Mouse0 }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // The start says what was pressed in a frame: a mouse click, or a touch that began.
    public static class Input
    {
        internal static bool mouse, touch;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && mouse;
        public static int touchCount => touch ? 1 : 0;
        /// <summary>
        /// The index is ignored, and the phase is always Began, while Unity gives the touch at that
        /// index with its actual phase.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
    }

    // Kept in memory for the whole run of the start, across scene loads.
    public static class PlayerPrefs
    {
        public static readonly Dictionary<string, object> saved = new();
        public static int GetInt(string key) => saved.GetValueOrDefault(key) as int? ?? 0;
        public static string GetString(string key) => saved.GetValueOrDefault(key) as string ?? "";
        public static void SetInt(string key, int value) => saved[key] = value;
        public static void SetString(string key, string value) => saved[key] = value;
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled camera on an active object, with no tag check, where Unity's
        /// Camera.main looks only for a camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        public float speed = 1;
    }

    public class AudioClip
    {
        public string name;
        public float length;
    }

    public class AudioSource : Behaviour
    {
        float until;
        public bool isPlaying => Engine.realTime < until;

        public void PlayOneShot(AudioClip clip)
        {
            until = Engine.realTime + clip.length;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop() => until = 0;
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public record struct Rect(float x, float y, float width, float height);

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
    }

    public class Texture2D
    {
        public int width, height;

        public Texture2D(int width, int height) => (this.width, this.height) = (width, height);

        // Takes the picture's size from the PNG's header (IHDR); nothing is decoded further.
        public void LoadImage(byte[] png) =>
            (width, height) = (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
    }

    public class Sprite
    {
        public string name;
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot is ignored and no name is set, unlike Unity, which places the sprite around
        /// that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    // A download that the game only waits for (yield return): a frame passes.
    public class WWW
    {
        /// <summary>
        /// The url is ignored and nothing is fetched, while Unity's constructor starts the request.
        /// </summary>
        public WWW(string url) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
        public Color color = new(1, 1, 1);
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The current scene goes at the end of this frame, and scene n is built in its place; like Unity,
        // a scene that is not in the build is only logged.
        public static void LoadScene(int n)
        {
            if (Engine.scenes.ContainsKey(n)) Engine.next = n;
            else System.Console.Error.WriteLine($"error: scene {n} is not in the build");
        }
    }
}
