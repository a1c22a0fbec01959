// Stand-in for Unity's built-in components as plain state (nothing is drawn or heard): camera
// projection, renderers and materials, meshes (CombineMeshes really combines), text meshes,
// particles, audio (PlayOneShot logs the clip), the Animator (states with lengths, a default
// state, animation events sent as messages when the state's time passes them), legacy Animation,
// and the inspector attributes, which do nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Only a perspective camera is modelled, with p.z as the distance along the view
            // direction; unlike Unity, there is no orthographic mode.
            float nx = p.x / pixelWidth * 2 - 1, ny = p.y / pixelHeight * 2 - 1;
            var local = new Vector3(nx * TanHalf * aspect * p.z, ny * TanHalf * p.z, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(0.5f, 0.5f, 0);
            return new Vector3((local.x / (local.z * TanHalf * aspect) + 1) / 2, (local.y / (local.z * TanHalf) + 1) / 2, local.z);
        }
    }

    public class Texture : Object
    {
        public Texture() { }
        public Texture(string name) { this.name = name; }
    }
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }
    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        [NonSerialized] bool instanced;
        [NonSerialized] bool? visible;

        public Material sharedMaterial
        {
            get
            {
                // A renderer with no materials gets a new Default-Material here, where Unity
                // returns null.
                if (sharedMaterials == null || sharedMaterials.Length == 0) sharedMaterials = new[] { new Material("Default-Material") };
                return sharedMaterials[0];
            }
            set { sharedMaterials = new[] { value }; instanced = false; }
        }
        /// <summary>This renderer's own copy of its material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = new[] { new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } };
                    instanced = true;
                }
                return sharedMaterials[0];
            }
            set { sharedMaterial = value; instanced = true; }
        }
        public bool isVisible => visible == true;

        /// <summary>OnBecameInvisible: a renderer whose object leaves the main camera's view is told once.</summary>
        internal static void CheckVisibility()
        {
            var cam = Camera.main;
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var r in go.components.OfType<Renderer>().ToArray())
                {
                    if (!r.enabled) continue;
                    bool now = false;
                    if (cam != null)
                    {
                        var v = cam.WorldToViewportPoint(r.transform.position);
                        // A renderer counts as visible when its transform's position lies inside
                        // the main camera's viewport, whereas Unity tests the renderer's bounds
                        // against every camera, the scene view included.
                        now = v.z > cam.nearClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
                    }
                    bool was = r.visible == true;
                    r.visible = now;
                    if (was && !now) Engine.SendMessage(go, "OnBecameInvisible", null, false);
                    if (!was && now) Engine.SendMessage(go, "OnBecameVisible", null, false);
                }
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool flipX, flipY;
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float startWidth = 1, endWidth, time = 5;
        /// <summary>How often the trail was cleared (nothing is drawn, so this is all Clear does).</summary>
        public int timesCleared;
        public void Clear() => timesCleared++;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int vertexCount => vertices.Length;
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // Only vertex positions are combined and mergeSubMeshes is ignored, since this Mesh
            // holds no triangles, normals or UVs as Unity's does.
            vertices = combine.Where(c => c.mesh != null)
                .SelectMany(c => c.mesh.vertices.Select(v => useMatrices ? c.transform.MultiplyPoint3x4(v) : v)).ToArray();
        }
    }
    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh
        {
            get => sharedMesh ?? (sharedMesh = new Mesh { name = "Mesh" });
            set => sharedMesh = value;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        /// <summary>
        /// Play and Stop only set the flag and no particles are emitted; in Unity, isPlaying is
        /// read-only.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, volume = 1;
        public AudioClip clip;
        public bool isPlaying;
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) EngineHost.Write("[sound] " + clip.name + " on " + name + " at pitch " + pitch.ToString("0.00"));
        }
        /// <summary>
        /// Play only sets the flag and plays no sound, and isPlaying never turns false at the
        /// clip's end as it does in Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>States with lengths in seconds; events (time, method) are sent as messages to the
    /// object when the state's time passes them; time runs by deltaTime × speed while enabled.</summary>
    public class Animator : Behaviour
    {
        public class State
        {
            public string name;
            public float length = 1;
            public bool loop;
            public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        }
        class Playing
        {
            public State state;
            public string name;
            public float time, eventsUpTo;
        }

        public float speed = 1;
        public AnimatorUpdateMode updateMode;
        /// <summary>Played from the start whenever the animator is enabled.</summary>
        public string defaultState;
        Dictionary<string, State> states = new Dictionary<string, State>();
        [NonSerialized] Dictionary<int, Playing> layers = new Dictionary<int, Playing>();

        /// <summary>Host side: gives the animator a state (and its events, time in seconds → method).</summary>
        public Animator AddState(string state, float length, bool loop = false, params (float time, string method)[] events)
        {
            var s = new State { name = state, length = length, loop = loop };
            foreach (var e in events) s.events.Add(new KeyValuePair<float, string>(e.time, e.method));
            states[state] = s;
            return this;
        }

        public string currentState => layers.TryGetValue(0, out var p) ? p.name : null;
        public float currentTime => layers.TryGetValue(0, out var p) ? p.time : 0;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (layers == null) layers = new Dictionary<int, Playing>();
            // Layer -1 is taken as layer 0 here, while in Unity it means the first layer holding a
            // state of that name.
            if (layer < 0) layer = 0;
            // An unknown state name is still recorded as playing, but it never advances or fires
            // events, whereas Unity warns that the state could not be found.
            states.TryGetValue(stateName, out var s);
            layers.TryGetValue(layer, out var p);
            float length = s?.length ?? 1;
            float t = float.IsNegativeInfinity(normalizedTime) ? (p != null && p.name == stateName ? p.time : 0) : normalizedTime * length;
            layers[layer] = new Playing { state = s, name = stateName, time = t, eventsUpTo = t - 1e-4f };
        }
        /// <summary>The legacy call: stops what is playing.</summary>
        public void Stop() => layers?.Clear();

        internal override void EngineEnable()
        {
            layers = new Dictionary<int, Playing>();
            if (defaultState != null) Play(defaultState, 0, 0);
        }

        internal static void StepAll(float dt)
        {
            foreach (var a in Engine.FindComponents(typeof(Animator)).Cast<Animator>().ToList())
                if (a.live && !a.destroyed) a.Step(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : dt);
        }
        void Step(float dt)
        {
            foreach (var p in layers.Values.ToList())
            {
                if (p.state == null) continue;
                p.time += dt * speed;
                if (p.state.loop && p.time > p.state.length) p.time %= p.state.length;
                else if (p.time > p.state.length) p.time = p.state.length;
                float from = p.eventsUpTo, to = p.time;
                p.eventsUpTo = to;
                foreach (var e in p.state.events.ToList())
                    if (e.Key > from && e.Key <= to && !destroyed && go.activeInHierarchy && live)
                        Engine.SendMessage(go, e.Value, null, false);
            }
        }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class AnimationClip : Object { }
    public class AnimationState
    {
        public string name;
        public float speed = 1;
    }
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        /// <summary>Host side: adds a clip; the first becomes the default clip.</summary>
        public Animation AddClip(string clipName)
        {
            states[clipName] = new AnimationState { name = clipName };
            if (clip == null) clip = new AnimationClip { name = clipName };
            return this;
        }
        public AnimationState this[string clipName] => states.TryGetValue(clipName, out var s) ? s : null;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
        public RangeAttribute(int min, int max) { }
    }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var l in listeners.ToList())
                try { l(); }
                catch (Exception e) { Engine.LogException(e); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
    }
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    /// <summary>Scrolling moves the content left by the normalized position × scrollWidth.</summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float scrollWidth = 1000;
        float position;
        public float horizontalNormalizedPosition
        {
            get => position;
            set
            {
                position = Mathf.Clamp01(value);
                // The content moves by the fixed scrollWidth, whereas Unity derives the distance
                // from the content's width minus the viewport's.
                if (content != null) content.anchoredPosition = new Vector2(-position * scrollWidth, content.anchoredPosition.y);
            }
        }
    }
}
