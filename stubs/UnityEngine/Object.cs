// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// ScriptableObject and Resources. Lifecycle and frames are run by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        string objectName = string.Empty;
        [NonSerialized]
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = EngineHost.Clone(original, parent, out var root);
            root.transform.position = position;
            root.transform.rotation = rotation;
            return EngineHost.Wake(root, clone);
        }

        public static void Destroy(Object obj)
        {
            EngineHost.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineHost.LiveObjects().SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // This stub marks the root of the target's hierarchy. Unity applies DontDestroyOnLoad
            // only to root objects and logs a warning for a child.
            var go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>
        /// This stub gives the bare name. Unity's Object.ToString adds the type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal readonly List<Component> components = new List<Component>();
        [NonSerialized]
        internal bool isActive = true;
        [NonSerialized]
        internal bool isPrefab;
        [NonSerialized]
        internal bool keptOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            EngineHost.Register(this);
        }

        public Transform transform { get; }

        public bool activeSelf => isActive;

        public bool activeInHierarchy => isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool IsPrefab => transform.root.gameObject.isPrefab;

        public void SetActive(bool value)
        {
            if (isActive == value)
            {
                return;
            }
            isActive = value;
            if (value)
            {
                EngineHost.WakeHierarchy(this);
            }
            else
            {
                EngineHost.StopCoroutines(this);
            }
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = Attach((T)Activator.CreateInstance(typeof(T), true));
            EngineHost.WakeOne(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub this is a plain field, so setting it runs no callbacks. In Unity, enabled
        /// is a property whose changes call OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool awoken;
        [NonSerialized]
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }
    }

    public class Transform : Component
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        [NonSerialized]
        Transform parentTransform;
        [NonSerialized]
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }

        public Vector3 position
        {
            // World position here applies only the parents' rotation and position, never
            // localScale. Unity also multiplies by the parents' scale.
            get => parentTransform == null ? localPos : parentTransform.position + parentTransform.rotation * localPos;
            set => localPos = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        internal void Link(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        internal void CopyLocal(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            localScale = from.localScale;
        }

        /// <summary>
        /// This stub keeps world position and rotation but not scale. Unity's SetParent, with
        /// worldPositionStays left true, also changes localScale to keep the world scale.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var worldPos = position;
            var worldRot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPos;
            rotation = worldRot;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Here this only constructs the object. Unity's CreateInstance also calls Awake and
        /// OnEnable on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    /// <summary>Loads a ScriptableObject asset: Resources/NAME.json beside the program, its keys the serialized field names, its values strings.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // In this stub any type that is not a ScriptableObject gives null. Unity's
            // Resources.Load also loads prefabs, textures and other asset types.
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                return null;
            }
            var asset = Activator.CreateInstance(typeof(T), true);
            using (var json = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (var property in json.RootElement.EnumerateObject())
                {
                    var field = EngineHost.SerializedFields(typeof(T)).First(f => f.Name == property.Name);
                    field.SetValue(asset, property.Value.GetString());
                }
            }
            return (T)asset;
        }
    }
}
