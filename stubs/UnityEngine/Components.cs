// Stand-in for the Unity engine's built-in components (UnityEngine): cameras, renderers, 2D
// colliders and rigidbodies with a plain physics step, the Animator that keeps its state and
// parameters, and audio sources that play for their clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }
        public static Camera main
        {
            get
            {
                return UnityHost.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float vx = (p.x - rect.x * Screen.width) / (rect.width * Screen.width);
            float vy = (p.y - rect.y * Screen.height) / (rect.height * Screen.height);
            Vector3 c = transform.position;
            // Every camera here is treated as orthographic and unrotated, mapped only by rect,
            // orthographicSize and aspect around its position, unlike Unity, which also applies
            // perspective projection and the camera's rotation.
            return new Vector3(c.x + (vx - 0.5f) * 2 * orthographicSize * aspect, c.y + (vy - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float vx = (w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f;
            float vy = (w.y - c.y) / (2 * orthographicSize) + 0.5f;
            return new Vector3(rect.x * Screen.width + vx * rect.width * Screen.width, rect.y * Screen.height + vy * rect.height * Screen.height, w.z - c.z);
        }
        internal bool Sees(Vector3 w, Vector2 extents)
        {
            Vector3 c = transform.position;
            return Math.Abs(w.x - c.x) <= orthographicSize * aspect + extents.x && Math.Abs(w.y - c.y) <= orthographicSize + extents.y;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public int sortingLayerID;
        /// <summary>Host only: half the size it draws, for telling whether a camera sees it.</summary>
        public Vector2 extents;
        public bool isVisible
        {
            get
            {
                return enabled && gameObject.activeInHierarchy &&
                    UnityHost.FindAll(typeof(Camera)).Cast<Camera>().Any(c => c.enabled && c.Sees(transform.position, extents));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public new Renderer renderer { get { return GetComponent<ParticleSystemRenderer>(); } }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual bool Contains(Vector2 p) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(offset);
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public class Collision2D
    {
        /// <summary>Host only: the other collider of a contact the host reports.</summary>
        public Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float mass = 1;
        public float inertia = 1;
        public Vector2 centerOfMass;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : UnityHost.FrameTime);
        }
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(transform.TransformDirection(relativeForce), mode);
        }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 r = position - (Vector2)transform.TransformPoint(centerOfMass);
            float torque = r.x * force.y - r.y * force.x;
            angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : UnityHost.FrameTime);
        }
        internal void Step(float dt)
        {
            if (!isKinematic) velocity += new Vector2(0, Physics2D.gravity.y * gravityScale * dt);
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.Rotate(new Vector3(0, 0, angularVelocity * dt));
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<Tuple<Collider2D, Collider2D>> ignored = new HashSet<Tuple<Collider2D, Collider2D>>();
        static readonly HashSet<Tuple<int, int>> ignoredLayers = new HashSet<Tuple<int, int>>();
        internal static void Reset() { ignored.Clear(); ignoredLayers.Clear(); }
        internal static void Step(float dt)
        {
            // This step only moves bodies by gravity and velocity; no contacts between colliders
            // are resolved, unlike Unity's 2D physics, and the ignore sets below take no part in
            // it.
            foreach (Rigidbody2D rb in UnityHost.FindAll(typeof(Rigidbody2D)).ToList()) rb.Step(dt);
        }

        /// <summary>A point test over the enabled 2D box colliders of active objects.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The ray is only a point test in this stub: direction is ignored, and the first
            // enabled collider containing origin is returned. Unity instead casts along the
            // direction and returns the nearest hit.
            foreach (Collider2D c in UnityHost.FindAll(typeof(Collider2D)).Cast<Collider2D>())
                if (c.enabled && c.Contains(origin)) return new RaycastHit2D { collider = c, point = origin };
            return new RaycastHit2D();
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) { ignored.Add(Tuple.Create(a, b)); ignored.Add(Tuple.Create(b, a)); }
            else { ignored.Remove(Tuple.Create(a, b)); ignored.Remove(Tuple.Create(b, a)); }
        }
        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) { return ignored.Contains(Tuple.Create(a, b)); }
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add(Tuple.Create(a, b)); ignoredLayers.Add(Tuple.Create(b, a)); }
            else { ignoredLayers.Remove(Tuple.Create(a, b)); ignoredLayers.Remove(Tuple.Create(b, a)); }
        }
        public static bool GetIgnoreLayerCollision(int a, int b) { return ignoredLayers.Contains(Tuple.Create(a, b)); }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string stateName) { return name == stateName; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Host only: the state the controller starts in.</summary>
        public string defaultState = "Idle";
        /// <summary>Host only: seconds each state's clip lasts; one second where not given.</summary>
        public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
        public float speed = 1;
        string state;
        double stateStart;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>Host only: every state played, in order.</summary>
        public readonly List<string> played = new List<string>();

        public string currentState { get { return state ?? defaultState; } }

        public void Play(string stateName)
        {
            if (stateName == state) return;
            state = stateName;
            stateStart = UnityHost.now;
            played.Add(stateName);
        }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = null;
            Play(stateName);
            float length;
            stateStart = UnityHost.now - normalizedTime * (clipLengths.TryGetValue(stateName, out length) ? length : 1) / (speed == 0 ? 1 : speed);
        }
        /// <summary>
        /// CrossFade switches state at once and ignores transitionDuration, unlike Unity, which
        /// blends into the new state over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        internal override void EnabledChanged()
        {
            if (enabled) { state = null; Play(defaultState); }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float length;
            if (!clipLengths.TryGetValue(currentState, out length)) length = 1;
            return new AnimatorStateInfo { name = currentState, normalizedTime = (float)((UnityHost.now - stateStart) * speed / length) };
        }

        object Get(string name) { object v; return parameters.TryGetValue(name, out v) ? v : null; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get(name) is bool && (bool)Get(name); }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return Get(name) is int ? (int)Get(name) : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return Get(name) is float ? (float)Get(name) : 0; }
    }

    public class AudioClip : Object
    {
        /// <summary>Host only: a clip of this many seconds.</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        bool playing;
        double started;

        public void Play()
        {
            playing = true;
            started = UnityHost.now;
            UnityHost.Note("sound " + (clip == null ? "(none)" : clip.name));
        }
        public void Stop() { playing = false; }
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                return loop || (UnityHost.now - started) * Math.Abs(pitch) < clip.length;
            }
        }
    }
}
