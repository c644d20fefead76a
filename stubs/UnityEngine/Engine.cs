// Stand-in for Unity's engine (UnityEngine): physics, rendering, particles, audio, assets, web and
// devices, each as plain as the scripts allow. A device or a renderer does nothing; values set on
// them are kept.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static bool isPlaying => true;
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public enum KeyCode { UpArrow, DownArrow }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Here the first Camera found counts as main. Unity's Camera.main is the first enabled
        /// camera tagged MainCamera, a tag this stub never checks.
        /// </summary>
        public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The boxes are centred on the object's position and are neither scaled nor rotated.
        /// Unity's box collider also applies its center offset and the transform's scale and
        /// rotation.
        /// </summary>
        internal bool Overlaps(BoxCollider other)
        {
            var d = transform.position - other.transform.position;
            var reach = (size + other.size) * 0.5f;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
        }
    }

    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        /// <summary>The body does not turn, so local axes are world axes.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) =>
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + torque, maxAngularVelocity);
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect textureRect;
        public Texture2D texture;
    }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        static readonly List<string> properties = new List<string>();

        /// <summary>Only shaders that the project holds are found.</summary>
        public static Shader Find(string name) => loaded.TryGetValue(name, out var shader) ? shader : null;

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }

        internal static string PropertyName(int id) => properties[id];
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal readonly Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetFloat(int nameID, float value) => values[Shader.PropertyName(nameID)] = value;
        public void SetInt(string name, int value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetTexture(string name, Texture2D value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
    }

    public class Renderer : Component
    {
        Material own;

        /// <summary>The renderer's own material, made on first use.</summary>
        public Material material => own ??= new Material(null);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        /// <summary>One pixel a unit: the sprite's rect, scaled by the object.</summary>
        public Bounds bounds => new Bounds(transform.position, new Vector3(sprite.textureRect.width * transform.localScale.x, sprite.textureRect.height * transform.localScale.y, 0));
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public float startLifetime, remainingLifetime;
            public Vector3 position, velocity;
        }

        public struct EmitParams
        {
            public float startLifetime;
            public Vector3 position, velocity;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float simulationSpeed { get => system.speed; set => system.speed = value; }
        }

        float speed = 1;
        List<Particle> particles = new List<Particle>();

        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only the flag changes: particles come only from Emit. In Unity, Play also starts the
        /// system's own emission.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public void Emit(EmitParams emit, int count)
        {
            for (int i = 0; i < count; i++)
                particles.Add(new Particle { startLifetime = emit.startLifetime, remainingLifetime = emit.startLifetime, position = emit.position, velocity = emit.velocity });
        }

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int size) => particles = new List<Particle>(buffer[..size]);

        /// <summary>Each frame particles age and move by their velocity, at the simulation speed; the dead are dropped.</summary>
        void Update()
        {
            float step = Time.deltaTime * speed;
            for (int i = 0; i < particles.Count; i++)
            {
                var p = particles[i];
                p.remainingLifetime -= step;
                p.position += p.velocity * step;
                particles[i] = p;
            }
            particles.RemoveAll(p => p.remainingLifetime <= 0);
        }
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing: it records that it plays.</summary>
    public class AudioSource : Behaviour
    {
        internal int plays;
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; plays++; }
        public void Stop() => isPlaying = false;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Makes the real HTTP request, GET or POST with the given bytes; text is the body, empty on failure.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text { get; } = "";

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            try
            {
                // The request completes inside the constructor, blocking the caller for up to ten
                // seconds. Unity's WWW runs in the background and is awaited by yielding it.
                var response = postData == null ? http.GetAsync(url).Result : http.PostAsync(url, new ByteArrayContent(postData)).Result;
                text = response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e) { Debug.Log(url + ": " + e.GetBaseException().Message); }
        }
    }
}
