// Stand-in for the Unity engine (not Unity's code): art, sound and animation. Nothing is drawn or heard;
// each keeps the state the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public Color GetPixel(int x, int y) { return Color.clear; }
    }

    public class Sprite : Object
    {
        /// <summary>The sprite's extent around its pivot, in world units (set by the host).</summary>
        public Bounds bounds;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { name = "Snapshot" }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";

        public Bounds bounds { get { return new Bounds(transform.position + LocalBounds.center, LocalBounds.size); } }

        /// <summary>Whether the renderer's extent overlaps the main camera's view.</summary>
        public bool isVisible { get { Camera c = Camera.main; return enabled && gameObject.activeInHierarchy && c != null && c.Sees(bounds); } }

        internal virtual Bounds LocalBounds { get { return new Bounds(); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds { get { return sprite == null ? new Bounds() : sprite.bounds; } }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        public bool isPlaying { get { return startedAt >= 0 && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); } }

        public void Play() { startedAt = Time.realtimeSinceStartup; }
        public void Stop() { startedAt = -1; }
    }

    public class RuntimeAnimatorController : Object { }

    public class ScriptableObject : Object { }

    public struct AnimatorStateInfo
    {
        internal string state;

        public float length { get { return 1f; } }
        public bool IsName(string name) { return state == name; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "Idle";
        float stateTime;

        /// <summary>The state machine behaviours of its states (set by the host, as the controller would hold them).</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Enter(name);
        }

        public void Play(string stateName) { Enter(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }
        public void Play(int stateHash) { Enter(state); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }

        void Enter(string next)
        {
            foreach (StateMachineBehaviour b in behaviours.ToArray())
                b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            state = next;
            stateTime = 0;
            foreach (StateMachineBehaviour b in behaviours.ToArray())
                b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        /// <summary>Each state lasts one second and then, as with an exit-time transition, is entered again.</summary>
        void Update()
        {
            foreach (StateMachineBehaviour b in behaviours.ToArray())
                b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            stateTime += Time.deltaTime;
            if (stateTime >= GetCurrentAnimatorStateInfo(0).length)
                Enter(state);
        }
    }
}
