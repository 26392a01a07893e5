// Stand-in for the Unity engine (not Unity's code): rendering, audio, animation, particle and
// lighting components as plain state holders. Nothing is drawn or heard; a sound or an animation
// only "plays" for its length in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 4, height = 4;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Font : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new Shader with that name here, whereas Unity's Shader.Find returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; foreach (var kv in source.props) props[kv.Key] = kv.Value; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset
        {
            get { return props.TryGetValue("_MainTex_ST_offset", out object v) ? (Vector2)v : Vector2.zero; }
            set { props["_MainTex_ST_offset"] = value; }
        }
        /// <summary>
        /// HasProperty always answers true here; Unity answers false for a property the material's
        /// shader does not declare.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out object v) && v is float f ? f : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material { name = "Default-Diffuse" } };
        private bool instanced;
        public int lightmapIndex = -1;
        /// <summary>Unity 4 name of the lightmap scale and offset.</summary>
        public Vector4 lightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);
        public bool castShadows, receiveShadows;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; instanced = false; }
        }
        /// <summary>The renderer's own copy of its materials, made on first use as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }
        public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } set { materials = new[] { value }; } }
        /// <summary>
        /// In Unity, isVisible means some camera currently renders this renderer; here it only
        /// checks that the renderer is enabled and its object active in the hierarchy.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public float[] layerCullDistances = new float[32];

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

        /// <summary>A ray from the camera through a screen point (perspective, Screen-sized view).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray is always built as a perspective ray that starts at the camera's position,
            // even when orthographic is set; Unity casts parallel rays for an orthographic camera.
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (position.x / Screen.width * 2f - 1f) * h * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2f - 1f) * h;
            return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1f)));
        }
    }

    public enum LightType { Spot, Directional, Point }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float range = 10f, intensity = 1f, spotAngle = 30f;
        public Color color = Color.white;
    }

    public sealed class LensFlare : Behaviour
    {
        public float brightness = 1f;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop, mute;
        public float volume = 1f, pitch = 1f;
        private bool playing;
        private float startedAt;

        /// <summary>Playing from Play() until Stop/Pause, or until its clip has run out unless looping.</summary>
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || (Time.realtimeSinceStartup - startedAt) * Math.Abs(pitch) < clip.length); }
        }
        public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Pause acts exactly as Stop here, so a later Play starts timing the clip from zero again;
        /// Unity keeps the playback position on pause.
        /// </summary>
        public void Pause() { playing = false; }
        /// <summary>
        /// PlayOneShot does nothing here; Unity plays the given clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    /// <summary>One clip of an Animation; a view lists them as {"name": ..., "length": ...}.</summary>
    [Serializable]
    public class AnimationState
    {
        public string name;
        public float length = 1f;
        public float speed = 1f;
        public WrapMode wrapMode;
        [NonSerialized] internal float startedAt = -1f;
        public AnimationClip clip { get { return new AnimationClip { name = name, length = length, wrapMode = wrapMode }; } }
        public bool enabled { get { return startedAt >= 0f; } set { if (!value) startedAt = -1f; } }
        public float time
        {
            get { return startedAt < 0f ? 0f : (Time.time - startedAt) * speed; }
            set { startedAt = Time.time - value / (speed == 0f ? 1f : speed); }
        }
        internal bool Running { get { return startedAt >= 0f && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || time < length); } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public List<AnimationState> states = new List<AnimationState>();
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public AnimationClip clip { get { return states.Count > 0 ? states[0].clip : null; } }
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public bool isPlaying { get { return states.Any(s => s.Running); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Running; }

        public bool Play() { return states.Count > 0 && Play(states[0].name); }
        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in states) o.enabled = false;
            s.time = 0f;
            return true;
        }
        /// <summary>Unity 4 overload: plays the clip mixed with the ones already playing.</summary>
        public bool Play(string name, AnimationPlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            if (mode != AnimationPlayMode.Mix) foreach (AnimationState o in states) o.enabled = false;
            s.time = 0f;
            return true;
        }
        /// <summary>
        /// No fading takes place: both CrossFade overloads play the named clip at once and stop the
        /// others, while Unity blends the clips over the fade length.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }

    public sealed class ParticleSystem : Component
    {
        public bool loop = true, playOnAwake = true;
        public bool enableEmission = true;
        public float duration = 1f, emissionRate = 10f;
        private bool playing;
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { playing = true; }
        /// <summary>
        /// isStopped turns true as soon as Stop is called, and a non-looping system never stops by
        /// itself after its duration; in Unity, Stop lets the remaining particles live out.
        /// </summary>
        public void Stop() { playing = false; }
        public void Clear() { }
        /// <summary>
        /// Neither Clear nor Emit changes any state here; in Unity, Clear removes live particles
        /// and Emit spawns the given count.
        /// </summary>
        public void Emit(int count) { }
    }

    /// <summary>Unity 4's legacy particle emitter.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public int particleCount;
        /// <summary>
        /// Each call adds exactly one particle here; Unity's legacy Emit() spawns a random count
        /// between the emitter's minimum and maximum emission.
        /// </summary>
        public void Emit() { particleCount++; }
        public void ClearParticles() { particleCount = 0; }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.white;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public Font font;
        public int fontSize;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogStartDistance, fogEndDistance = 300f, fogDensity;
        public static Color ambientLight = Color.gray;
    }

    public enum LightmapsMode { Single = 0, Dual = 1, Directional = 2 }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar, lightmapNear;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
        public static LightmapsMode lightmapsMode;
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Combine does nothing here; Unity merges the static meshes under the given root into
        /// batches.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
