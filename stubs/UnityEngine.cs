// Stand-in for Unity's engine modules (UnityEngine.CoreModule, AssetBundleModule): a plain object
// model with components, behaviours ticked by the stand-in's own call, materials and asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        protected virtual Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so a cloned GameObject shares its component list
        /// and transform with the original, whereas Unity copies the whole hierarchy with new
        /// components.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();

        public static void Destroy(Object obj)
        {
            if (!obj) return;
            // Destruction takes effect at once here; Unity delays it until the end of the current
            // frame.
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components.ToArray()) Destroy(component);
                foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                (component as MonoBehaviour)?.Call("OnDestroy");
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject() { transform = AddComponent<Transform>(); }

        public GameObject(string name) : this() { this.name = name; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.live.Add(behaviour);
                // Only Awake is sent; Unity also calls OnEnable here and Start before the first
                // update.
                behaviour.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain stored value that parenting does not make relative, whereas Unity's position is
        /// in world space and follows the parents.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

        internal void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);

        /// <summary>Stand-in only: one engine tick, FixedUpdate on every live behaviour.</summary>
        public static void TickFixedUpdate()
        {
            live.RemoveAll(behaviour => !behaviour);
            foreach (MonoBehaviour behaviour in live.ToArray())
            {
                if (behaviour) behaviour.Call("FixedUpdate");
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Shader : Object { }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Material : Object
    {
        public Shader shader;
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        protected override Object Clone()
        {
            Material copy = (Material)base.Clone();
            copy.properties = new Dictionary<string, object>(properties);
            return copy;
        }

        private T Get<T>(string property) => properties.TryGetValue(property, out object value) ? (T)value : default;

        public void SetColor(string property, Color value) => properties[property] = value;
        public Color GetColor(string property) => Get<Color>(property);
        public void SetTexture(string property, Texture value) => properties[property] = value;
        public Texture GetTexture(string property) => Get<Texture>(property);
        public void SetFloat(string property, float value) => properties[property] = value;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1f, 0f, 0f);
        public static Color magenta => new Color(1f, 0f, 1f);
        public static Color white => new Color(1f, 1f, 1f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1f };
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public class AnimationCurve
    {
        private float startTime, startValue, endTime, endValue;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { startTime = timeStart, startValue = valueStart, endTime = timeEnd, endValue = valueEnd };

        public float Evaluate(float time)
        {
            if (time <= startTime) return startValue;
            if (time >= endTime) return endValue;
            return startValue + (endValue - startValue) * (time - startTime) / (endTime - startTime);
        }
    }

    /// <summary>
    /// The bundle's art is missing: the embedded placeholder lists asset names, one a line, and each
    /// listed name loads as a blank asset of the asked type.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly HashSet<string> names = new HashSet<string>();
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            AssetBundle bundle = new AssetBundle();
            using (StreamReader reader = new StreamReader(stream))
            {
                for (string line; (line = reader.ReadLine()) != null;) bundle.names.Add(line.Trim());
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!names.Contains(name)) return null;
            string key = typeof(T).FullName + "/" + name;
            if (!loaded.TryGetValue(key, out Object asset))
            {
                asset = (T)Activator.CreateInstance(typeof(T));
                asset.name = name;
                loaded[key] = asset;
            }
            return (T)asset;
        }
    }
}

namespace UnityEngine.Networking
{
    public class NetworkIdentity : MonoBehaviour { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
