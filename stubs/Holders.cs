// Stand-in for the game engine's cameras, renderers, materials, lights, GUI, gizmos, particles, audio and
// legacy animation (not the engine itself). Nothing is drawn, played or animated: each type keeps the values
// the game sets and gives them back. Renderer.material/materials copy a shared material into one owned by
// the renderer on first read, as the engine does. Animation time does not advance and no clip event fires.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera, on an active object, tagged "MainCamera".
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
        // Set by the engine only while a camera renders; nothing renders here.
        public static Camera current => null;

        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;

        // Pixels of the target texture, or of the screen when there is none.
        float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * TargetW, r.y * TargetH, r.width * TargetW, r.height * TargetH); }
            set => rect = new Rect(value.x / TargetW, value.y / TargetH, value.width / TargetW, value.height / TargetH);
        }
        public int pixelWidth => Mathf.RoundToInt(pixelRect.width);
        public int pixelHeight => Mathf.RoundToInt(pixelRect.height);
        public void Render() { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        Shader() { }
        // Any name gives a shader of that name (the same one each time).
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out Shader s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        internal Renderer owner; // the renderer this copy was made for by Renderer.material(s)
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; mainTextureScale = source.mainTextureScale;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Shader shader { get; set; }
        public Color color { get => colors.TryGetValue("_Color", out Color c) ? c : Color.white; set => colors["_Color"] = value; }
        public Texture mainTexture { get => textures.TryGetValue("_MainTex", out Texture t) ? t : null; set => textures["_MainTex"] = value; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public void SetColor(string name, Color value) => colors[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
    }

    public class Renderer : Component
    {
        // Never changed in place (always replaced), so a copy made by Instantiate may share it safely.
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { Material[] a = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; a[0] = value; mats = a; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }
        public Material material { get { Own(0); return sharedMaterial; } set => sharedMaterial = value; }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return sharedMaterials; }
            set => sharedMaterials = value;
        }

        // Replaces material i by a copy that belongs to this renderer, unless it already does.
        void Own(int i)
        {
            if (i >= mats.Length || mats[i] == null || ReferenceEquals(mats[i].owner, this)) return;
            Material[] a = (Material[])mats.Clone();
            a[i] = new Material(mats[i]) { owner = this };
            a[i].name = mats[i].name + " (Instance)";
            mats = a;
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        // Level 2 is what gameData reads as its lowest quality (MIN); a host or test may choose another.
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class GUI
    {
        public static void Box(Rect position, string text, GUIStyle style) { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public class GUITexture : Behaviour
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    // Legacy particles.
    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public float energy { get; set; }
        public float size { get; set; }
    }

    public class ParticleEmitter : Component
    {
        Particle[] held = new Particle[0]; // never changed in place

        public bool emit { get; set; } = true;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        // A copy of the live particles; setting keeps those with energy left (zero energy removes one).
        public Particle[] particles
        {
            get => (Particle[])held.Clone();
            set => held = value == null ? new Particle[0] : value.Where(p => p.energy > 0f).ToArray();
        }
        // Adds count particles at the emitter's position, still, with maxEnergy.
        public void Emit(int count)
        {
            if (count <= 0) return;
            var p = new Particle { position = transform.position, energy = maxEnergy, size = 0.1f };
            held = held.Concat(Enumerable.Repeat(p, count)).ToArray();
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Color32 color { get; set; }
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float size { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }
        }

        // Like the engine's, a view onto its system: setting rate writes through.
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public MinMaxCurve rate { get => system.rate; set => system.rate = value; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        Particle[] held = new Particle[0]; // never changed in place
        MinMaxCurve rate = new MinMaxCurve { constantMin = 10f, constantMax = 10f };
        bool emitting = true;

        public EmissionModule emission => new EmissionModule(this);
        public float startLifetime { get; set; } = 5f;
        public int particleCount => held.Length;
        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, held.Length);
            System.Array.Copy(held, particles, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size) => held = particles.Take(System.Math.Max(0, size)).ToArray();
    }

    public class AudioClip : Object
    {
        public float length { get; set; } // settable here: there is no sound data to measure
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float time { get; set; }
        public int timeSamples { get; set; }
        public bool isPlaying { get; private set; } // until Stop: no time passes for a sound
        public void Play() => isPlaying = true;
        public void Stop() { isPlaying = false; time = 0f; timeSamples = 0; }
    }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        List<AnimationEvent> added = new List<AnimationEvent>();
        public float length { get; set; } // settable here: there are no keyframes to measure
        public void AddEvent(AnimationEvent evt) => added.Add(evt);
    }

    public class AnimationState : TrackedReference
    {
        internal List<Transform> mixingTransforms = new List<Transform>();
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

        public string name { get; set; }
        public AnimationClip clip { get; }
        public float time { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public bool enabled { get; set; }
        public void AddMixingTransform(Transform mix) => mixingTransforms.Add(mix);
    }

    public class Animation : Behaviour, IEnumerable
    {
        // Instantiate gives a copy its own states (the core copies lists and the stand-in's data classes).
        List<AnimationState> states = new List<AnimationState>();

        // Null for a name with no clip, as in the engine.
        public AnimationState this[string name] => states.Find(s => s.name == name);

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        // Enables the state at full weight and stops the others of its layer (or all of them).
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in states)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
            s.enabled = true;
            s.weight = 1f;
            return true;
        }
        // No time passes here, so a cross-fade ends at once: the same as Play.
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() { foreach (AnimationState s in states) StopState(s); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) StopState(s); }
        public void Sample() { }
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        static void StopState(AnimationState s) { s.enabled = false; s.time = 0f; }
    }
}
