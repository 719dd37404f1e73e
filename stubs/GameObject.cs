// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour; not rebuilt, only what the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, assetRoot;
        Transform tr;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            tr = (Transform)Attach(new Transform());
            EngineHost.objects.Add(this);
        }

        public Transform transform => tr;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => tr.root.gameObject.assetRoot;

        public void SetActive(bool value)
        {
            if (activeSelfFlag != value)
            {
                activeSelfFlag = value;
                EngineHost.Refresh(this);
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 == typeof(RectTransform) || GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A UI object swaps its Transform for a RectTransform, as Unity does.
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.gameObject = this;
                    rt.TakeOver(tr);
                    components[0] = rt;
                    tr.destroyed = true;
                    tr = rt;
                }
                return tr;
            }
            // A type that cannot be created, such as an abstract class, makes Activator throw
            // here, whereas Unity logs an error and returns null.
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            EngineHost.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                yield return this;
                foreach (Transform child in tr.children.ToArray())
                {
                    foreach (GameObject go in child.gameObject.Tree(includeInactive))
                    {
                        yield return go;
                    }
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy && t.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal bool awoken, enableSent, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal virtual bool IsEnabled => true;
        // Hooks for the stand-in's own components when they start or stop running.
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    EngineHost.RefreshComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
        internal override bool IsEnabled => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
