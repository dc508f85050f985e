// Stand-in for the Unity engine (UnityEngine): built-in components and assets (camera, renderers, colliders, particles, LOD, audio, animator, canvas) and small static settings.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    internal static class BoundsUtil
    {
        // The world axis-aligned box around a box given in the transform's local space.
        internal static Bounds World(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(t.TransformPoint(corner));
            }
            return result;
        }
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();
        private float m_Aspect = -1f;
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;

        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                {
                    return m_Aspect;
                }
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : Screen.width / (float)Screen.height;
            }
            set { m_Aspect = value; }
        }

        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public int pixelWidth
        {
            get { return Mathf.RoundToInt(pixelRect.width); }
        }

        public int pixelHeight
        {
            get { return Mathf.RoundToInt(pixelRect.height); }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in s_Cameras)
                {
                    if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return s_Cameras.FindAll(c => c != null && c.isActiveAndEnabled).ToArray(); }
        }

        private void OnEnable()
        {
            if (!s_Cameras.Contains(this))
            {
                s_Cameras.Add(this);
            }
        }

        private void OnDisable()
        {
            s_Cameras.Remove(this);
        }

        // Half the view height at the given depth along the view direction.
        private float HalfHeight(float depthAlongView)
        {
            return orthographic ? orthographicSize : depthAlongView * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 c = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight(c.z);
            float w = h * aspect;
            return new Vector3(0.5f + c.x / (2f * w), 0.5f + c.y / (2f * h), c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = HalfHeight(position.z);
            float w = h * aspect;
            Vector3 c = new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z);
            return t.position + t.rotation * c;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public RenderMode renderMode { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Material : Object
    {
        public Material()
        {
        }

        /// <summary>
        /// Unity copies the source's shader and every property. This stub copies only the name,
        /// render queue and color.
        /// </summary>
        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                renderQueue = source.renderQueue;
                color = source.color;
            }
        }

        public int renderQueue { get; set; } = 2000;
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        private bool m_RendererEnabled = true;
        private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool m_Instanced;
        private Bounds m_LocalBounds = new Bounds(Vector3.zero, Vector3.one);

        public bool enabled
        {
            get { return m_RendererEnabled; }
            set { m_RendererEnabled = value; }
        }

        public bool isVisible
        {
            // Unity sets isVisible from camera culling, so it turns false when no camera sees the
            // bounds. This stub never tests a camera frustum: it checks only that the renderer is
            // enabled, the object is active and its LOD level, if any, draws it.
            get { return m_RendererEnabled && gameObject != null && gameObject.activeInHierarchy && LODGroup.Draws(this); }
        }

        // The mesh's box in local space; a unit cube unless the host sets it.
        public Bounds localBounds
        {
            get { return m_LocalBounds; }
            set { m_LocalBounds = value; }
        }

        public Bounds bounds
        {
            get { return BoundsUtil.World(transform, m_LocalBounds); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
                m_Instanced = false;
            }
        }

        public Material material
        {
            get
            {
                Instance();
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
                m_Instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Instanced = true;
            }
        }

        // Accessing material(s) gives this renderer its own copies, as Unity does.
        private void Instance()
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            if (m_Instanced)
            {
                return;
            }
            for (int i = 0; i < m_Materials.Length; i++)
            {
                Material source = m_Materials[i];
                Material copy = source != null ? new Material(source) : new Material();
                copy.name = (source != null ? source.name : "Default-Material") + " (Instance)";
                m_Materials[i] = copy;
            }
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                return WorldBounds();
            }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return BoundsUtil.World(transform, new Bounds(center, size));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
        }
    }

    /// <summary>
    /// Unity's physics step moves the body, applies gravity and changes velocity. This stub holds
    /// the values and never integrates them, so velocity changes only when code sets it.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
    }

    public class ParticleSystem : Component
    {
        private enum State { Stopped, Playing, Paused }

        [NonSerialized] private State m_State;
        private bool m_EmissionEnabled = true;

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool isPlaying
        {
            get { return m_State == State.Playing; }
        }

        public bool isStopped
        {
            get { return m_State == State.Stopped; }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_State = State.Playing;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_State = State.Stopped;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.m_State == State.Playing)
                {
                    ps.m_State = State.Paused;
                }
            }
        }

        /// <summary>
        /// Unity removes all live particles here. This stub keeps no particles, so the empty body
        /// leaves state and isPlaying unchanged.
        /// </summary>
        public void Clear(bool withChildren = true)
        {
        }
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        private LOD[] m_LODs = new LOD[0];
        // Each renderer of a level, with its group, wherever the renderer is moved to.
        private static readonly Dictionary<Renderer, LODGroup> s_Groups = new Dictionary<Renderer, LODGroup>();

        /// <summary>The group's size in world units, from which its height on screen is taken.</summary>
        public float size { get; set; } = 1f;

        /// <summary>The level the main camera draws: the first whose transition height the group's
        /// height on screen reaches; -1 when it is smaller than all (culled) or there is no camera.</summary>
        public int CurrentLevel
        {
            get
            {
                Camera cam = Camera.main;
                if (cam == null)
                {
                    return -1;
                }
                float distance = Vector3.Distance(cam.transform.position, transform.position);
                // The height comes only from size, distance and the main camera's field of view.
                // Unlike Unity, it applies no LOD bias and no object scale, and it ignores
                // orthographic cameras. Example: size 1, distance 2 and a 60° field of view give 1
                // / (4 × 0.577) ≈ 0.43.
                float height = size / (2f * Mathf.Max(distance, 0.001f) * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad));
                for (int i = 0; i < m_LODs.Length; i++)
                {
                    if (height >= m_LODs[i].screenRelativeTransitionHeight)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        internal static bool Draws(Renderer r)
        {
            LODGroup group;
            if (!s_Groups.TryGetValue(r, out group) || group == null)
            {
                return true;
            }
            int level = group.CurrentLevel;
            return level >= 0 && Array.IndexOf(group.m_LODs[level].renderers, r) >= 0;
        }

        public int lodCount
        {
            get { return m_LODs.Length; }
        }

        public LOD[] GetLODs()
        {
            LOD[] copy = new LOD[m_LODs.Length];
            for (int i = 0; i < copy.Length; i++)
            {
                Renderer[] r = m_LODs[i].renderers;
                copy[i] = new LOD(m_LODs[i].screenRelativeTransitionHeight, r == null ? new Renderer[0] : (Renderer[])r.Clone());
            }
            return copy;
        }

        public void SetLODs(LOD[] lods)
        {
            if (lods == null)
            {
                throw new ArgumentNullException("lods");
            }
            m_LODs = new LOD[lods.Length];
            for (int i = 0; i < lods.Length; i++)
            {
                Renderer[] r = lods[i].renderers;
                m_LODs[i] = new LOD(lods[i].screenRelativeTransitionHeight, r == null ? new Renderer[0] : (Renderer[])r.Clone());
                foreach (Renderer renderer in m_LODs[i].renderers)
                {
                    s_Groups[renderer] = this;
                }
            }
        }
    }

    public sealed class AudioClip : Object
    {
        // A placeholder clip (art and sound are not shipped) is one second of silence.
        private AudioClip()
        {
            samples = 44100;
            frequency = 44100;
            channels = 1;
        }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }

        public float length
        {
            get { return frequency > 0 ? samples / (float)frequency : 0f; }
        }

        /// <summary>
        /// The stream argument is ignored and no sample data is stored. The clip only reports its
        /// sample count, channel count and frequency, from which length is derived.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private float m_Time;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        private readonly List<float> m_OneShots = new List<float>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool playOnAwake { get; set; } = true;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = Mathf.Max(0f, value); }
        }

        public bool isPlaying
        {
            get { return (m_Playing || m_OneShots.Count > 0) && !m_Paused; }
        }

        private bool CanPlay()
        {
            if (isActiveAndEnabled)
            {
                return true;
            }
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!CanPlay())
            {
                return;
            }
            if (m_Playing)
            {
                m_Time = 0f;
            }
            m_Playing = clip != null;
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null || !CanPlay())
            {
                return;
            }
            m_OneShots.Add(clip.length);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShots.Clear();
        }

        public void Pause()
        {
            if (m_Playing || m_OneShots.Count > 0)
            {
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            if (m_Paused)
            {
                return;
            }
            float step = Time.deltaTime * pitch;
            if (m_Playing)
            {
                float length = clip != null ? clip.length : 0f;
                m_Time += step;
                if (m_Time >= length)
                {
                    if (loop && length > 0f)
                    {
                        m_Time %= length;
                    }
                    else
                    {
                        m_Playing = false;
                        m_Time = 0f;
                    }
                }
            }
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
            {
                m_OneShots[i] -= step;
                if (m_OneShots[i] <= 0f)
                {
                    m_OneShots.RemoveAt(i);
                }
            }
        }
    }

    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] m_Clips;

        protected RuntimeAnimatorController() : this(new AnimationClip[0])
        {
        }

        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            m_Clips = clips == null ? new AnimationClip[0] : (AnimationClip[])clips.Clone();
        }

        public virtual AnimationClip[] animationClips
        {
            get { return (AnimationClip[])m_Clips.Clone(); }
        }

        internal static AnimationClip FindByName(AnimationClip[] clips, string name)
        {
            foreach (AnimationClip c in clips)
            {
                if (c != null && c.name == name)
                {
                    return c;
                }
            }
            return null;
        }

        // The clip a state of this name plays, overrides applied.
        internal static AnimationClip Resolve(RuntimeAnimatorController controller, string stateName)
        {
            if (controller == null)
            {
                return null;
            }
            AnimatorOverrideController aoc = controller as AnimatorOverrideController;
            if (aoc == null)
            {
                // A state is found by a clip whose name equals the state name. Unity looks the
                // name up in the controller's state machine, where state and clip names can
                // differ.
                return FindByName(controller.animationClips, stateName);
            }
            AnimationClip original = FindByName(aoc.animationClips, stateName);
            AnimationClip over = original != null ? aoc.GetOverride(original) : null;
            return over != null ? over : Resolve(aoc.runtimeAnimatorController, stateName);
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private RuntimeAnimatorController m_Controller;
        private readonly Dictionary<AnimationClip, AnimationClip> m_Overrides = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public override AnimationClip[] animationClips
        {
            get { return m_Controller != null ? m_Controller.animationClips : new AnimationClip[0]; }
        }

        public int overridesCount
        {
            get { return animationClips.Length; }
        }

        internal AnimationClip GetOverride(AnimationClip original)
        {
            AnimationClip over;
            return original != null && m_Overrides.TryGetValue(original, out over) ? over : null;
        }

        private bool IsOriginal(AnimationClip clip)
        {
            return clip != null && Array.IndexOf(animationClips, clip) >= 0;
        }

        // As Unity: the overriding clip when set, else the original clip itself.
        public AnimationClip this[AnimationClip original]
        {
            get
            {
                if (!IsOriginal(original))
                {
                    return null;
                }
                AnimationClip over = GetOverride(original);
                return over != null ? over : original;
            }
            set
            {
                if (!IsOriginal(original))
                {
                    return;
                }
                if (value == null)
                {
                    m_Overrides.Remove(original);
                }
                else
                {
                    m_Overrides[original] = value;
                }
            }
        }

        public AnimationClip this[string name]
        {
            get { return this[FindByName(animationClips, name)]; }
            set { this[FindByName(animationClips, name)] = value; }
        }

        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            if (overrides == null)
            {
                throw new ArgumentNullException("overrides");
            }
            overrides.Clear();
            foreach (AnimationClip original in animationClips)
            {
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(original, GetOverride(original)));
            }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            if (overrides == null)
            {
                throw new ArgumentNullException("overrides");
            }
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
            {
                this[pair.Key] = pair.Value;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly string m_LayerName;
        private readonly float m_NormalizedTime;
        private readonly float m_Length;

        internal AnimatorStateInfo(string name, string layerName, float normalizedTime, float length)
        {
            m_Name = name;
            m_LayerName = layerName;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
        }

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == m_LayerName + "." + m_Name);
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float length
        {
            get { return m_Length; }
        }

        public int shortNameHash
        {
            get { return m_Name == null ? 0 : Animator.StringToHash(m_Name); }
        }

        public int fullPathHash
        {
            get { return m_Name == null ? 0 : Animator.StringToHash(m_LayerName + "." + m_Name); }
        }
    }

    public class Animator : Behaviour
    {
        private class LayerState
        {
            public string Name;
            public float NormalizedTime;
        }

        private static uint[] s_CrcTable;

        private RuntimeAnimatorController m_Controller;
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                if (value == null)
                {
                    m_Layers.Clear();
                }
            }
        }

        public static int StringToHash(string name)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[i] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        private static string LayerName(int layer)
        {
            // Unity reports the layer names from the controller. This stub makes them up, so a
            // full-path check such as "Base Layer.Run" matches only on layer 0 here.
            return layer == 0 ? "Base Layer" : "Layer " + layer;
        }

        private float StateLength(string stateName)
        {
            AnimationClip clip = RuntimeAnimatorController.Resolve(m_Controller, stateName);
            return clip != null && clip.length > 0f ? clip.length : 1f;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName == null)
            {
                return;
            }
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            // In Unity, -1 means the first layer that has a state of that name. This stub always
            // plays it on layer 0 and accepts any name, even one that matches no clip.
            if (layer < 0)
            {
                layer = 0;
            }
            LayerState state;
            if (!m_Layers.TryGetValue(layer, out state))
            {
                state = new LayerState();
                m_Layers[layer] = state;
            }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state.Name != shortName)
                {
                    state.Name = shortName;
                    state.NormalizedTime = 0f;
                }
            }
            else
            {
                state.Name = shortName;
                state.NormalizedTime = normalizedTime;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state;
            if (!m_Layers.TryGetValue(layerIndex, out state) || state.Name == null)
            {
                return new AnimatorStateInfo();
            }
            return new AnimatorStateInfo(state.Name, LayerName(layerIndex), state.NormalizedTime, StateLength(state.Name));
        }

        private void Update()
        {
            foreach (LayerState state in m_Layers.Values)
            {
                if (state.Name != null)
                {
                    // Time only moves forward within the current state. This stub never runs
                    // transitions, so parameters never change state and a state ends only when
                    // Play is called again. Example: a 2 s clip at speed 1 gains 0.5 normalized
                    // time per second.
                    state.NormalizedTime += Time.deltaTime * speed / StateLength(state.Name);
                }
            }
        }

        /// <summary>
        /// Unity keeps triggers apart from bools, and a transition that uses a trigger resets it.
        /// Here the trigger becomes a bool that stays true until SetBool clears it, and GetBool
        /// with the same name reads it.
        /// </summary>
        public void SetTrigger(string name)
        {
            m_Bools[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        /// <summary>
        /// An unknown parameter name gives the default value, false, 0 or 0f, and the getters log
        /// nothing. Unity warns that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            m_Ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_Ints.TryGetValue(name, out value) ? value : 0;
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored, and the sprite keeps only its texture and rect. Unity
            // stores the pivot and exposes it on the sprite.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }

    public static class RectTransformUtility
    {
        private static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin, direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = Vector3.forward;
            }
            else
            {
                origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
                direction = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane + 1f)) - origin;
            }
            Vector3 normal = rect.rotation * Vector3.back;
            float denominator = Vector3.Dot(direction, normal);
            if (Mathf.Abs(denominator) < 1e-6f)
            {
                return false;
            }
            float distance = Vector3.Dot(rect.position - origin, normal) / denominator;
            if (cam != null && distance < 0f)
            {
                return false;
            }
            worldPoint = origin + direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }
}
