// Stands in for the Unity engine: the frame loop that runs a scene, game time, keys, the log and the web
// requests. The renderer is not rebuilt: once each game second the loop prints what draws, as text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Frames
    {
        internal static List<GameObject> doomed = new List<GameObject>();

        // Runs one frame: the bodies move, the coroutines go on, each new MonoBehaviour starts, then each updates,
        // then what was destroyed goes; the scripts run in the order that they were made.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            List<Component> live = new List<Component>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.live)
                {
                    live.AddRange(go.components);
                }
            }
            foreach (Rigidbody2D body in live.FindAll(c => c is Rigidbody2D))
            {
                // Bodies move once per frame by that frame's deltaTime, with no gravity or
                // collisions, where Unity steps 2D physics at a fixed rate and applies gravity to
                // a Rigidbody2D by default.
                body.Move();
            }
            List<Component> behaviours = live.FindAll(c => c is MonoBehaviour);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                // Coroutines resume before Start and Update here; Unity resumes waiting coroutines
                // after Update.
                behaviour.StepRoutines();
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.gameObject.live)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.live)
                {
                    behaviour.Call("Update");
                }
            }
            foreach (GameObject go in doomed)
            {
                go.Remove();
            }
            doomed.Clear();
        }

        // Unloads the scene: every object is destroyed.
        public static void Clear()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                go.Remove();
            }
        }

        // Runs frames in real time, about 30 a second, until the program is stopped.
        public static void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            int printed = -1;
            while (true)
            {
                while (!Console.IsInputRedirected && Console.KeyAvailable)
                {
                    // Keys are named by the typed character, so the space bar gives " ", where
                    // Unity's GetKeyDown names it "space".
                    Input.Press(Console.ReadKey(true).KeyChar.ToString());
                }
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                if ((int)Time.time > printed)
                {
                    printed = (int)Time.time;
                    Print();
                }
                Thread.Sleep(33);
            }
        }

        static void Print()
        {
            Console.WriteLine("-- " + (int)Time.time + " s");
            foreach (GameObject go in GameObject.all)
            {
                string drawn = null;
                foreach (Component c in go.components)
                {
                    Text text = c as Text;
                    Image image = c as Image;
                    if (c is SpriteRenderer)
                    {
                        drawn = string.Empty;
                    }
                    else if (image != null && image.sprite != null && image.color.a > 0)
                    {
                        drawn = image.sprite.name;
                    }
                    else if (text != null && !string.IsNullOrEmpty(text.text))
                    {
                        drawn = text.text.Replace("\n", " | ");
                    }
                }
                if (drawn == null || !go.live)
                {
                    continue;
                }
                Transform t = go.transform;
                string line = (t.parent != null ? t.parent.name + "/" : "") + go.name + " " + t.position;
                if (!t.localRotation.eulerAngles.Equals(Vector3.zero))
                {
                    line += " rotation " + t.localRotation.eulerAngles;
                }
                if (!t.localScale.Equals(Vector3.one))
                {
                    line += " scale " + t.localScale;
                }
                Console.WriteLine(line + " " + drawn);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        internal static float time;
    }

    public static class Input
    {
        static HashSet<string> pressed = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>();

        // The key is down in the next frame.
        public static void Press(string key)
        {
            pressed.Add(key);
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<string>();
        }

        public static bool GetKeyDown(string key)
        {
            return down.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // An HTTP GET; its text is the body, empty when the request failed.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url)
        {
            request = client.GetStringAsync(url);
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string text
        {
            get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; }
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Animator : Component
    {
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            // The trigger stays true here; Unity resets a trigger once a transition uses it.
            parameters[name] = true;
        }

        internal override Component Copy()
        {
            Animator copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, bool>(parameters);
            return copy;
        }
    }

    // Each frame moves the body by its velocity, and the linear drag slows it until it is at rest.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;

        internal void Move()
        {
            transform.position += (Vector3)velocity * Time.deltaTime;
            velocity = velocity * (1f / (1f + drag * Time.deltaTime));
            if (velocity.magnitude < 0.01f)
            {
                velocity = new Vector2(0, 0);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public int emitted;

        public void Emit(int count)
        {
            // Only counts the particles; none are made or drawn.
            emitted += count;
        }
    }

    // An orthographic camera.
    public class Camera : Component
    {
        public static Camera main;
        public float orthographicSize = 5;

        public Camera()
        {
            // The last Camera made becomes main here; Unity's Camera.main is the first enabled
            // camera tagged MainCamera.
            main = this;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3((d.x / halfWidth + 1) * Screen.width / 2f, (d.y / halfHeight + 1) * Screen.height / 2f, d.z);
        }
    }
}
