// Stand-in for Unity's UnityEngine.Object (null semantics of destroyed objects, Instantiate, Destroy, FindObjectOfType);
// not rebuilt, only what the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => (other == null || other is Object) && this == (other as Object);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        // The object goes at the end of the frame in which Time.time reaches now + t.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                EngineHost.destroyQueue.Add((obj, Time.time + t));
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }
    }

    // Copies objects as Unity does: serialized fields, with references inside the copied hierarchy remapped.
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool world, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root;
            EngineHost.building++;
            try
            {
                root = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (source.transform.parent != null && parent == null)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (world)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
            }
            finally
            {
                EngineHost.building--;
            }
            EngineHost.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelfFlag = source.activeSelf;
            go.tag = source.tag;
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c is Transform st)
                {
                    if (st is RectTransform srt)
                    {
                        go.AddComponent<RectTransform>().sizeDelta = srt.sizeDelta;
                    }
                    go.transform.CopyLocal(st);
                    map[st] = go.transform;
                }
                else
                {
                    Component copy = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).enabledFlag = b.enabledFlag;
                    }
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Engine types keep all their state; game types only what Unity serializes.
        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool inEngine = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (!inEngine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(target, CloneValue(f.GetValue(source), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // A one-dimensional array of lists, or a list of lists, counts as serializable
                // here because only the element type is checked, unlike Unity, which does not
                // serialize nested collections.
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType
                && (t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
        }

        internal static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object m) ? m : o;
            }
            if (v is Events.UnityEventBase e)
            {
                return e.CloneFor(map);
            }
            if (v is Delegate d)
            {
                return CloneDelegate(d, map);
            }
            Type t = v.GetType();
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CloneValue(a.GetValue(i), map), i);
                }
                return r;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object x in list)
                {
                    r.Add(CloneValue(x, map));
                }
                return r;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                IDictionary r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry x in dict)
                {
                    r[x.Key] = CloneValue(x.Value, map);
                }
                return r;
            }
            // A struct comes back as it is, so any object reference inside it still points into
            // the original hierarchy, unlike Unity, which remaps such references to the copies as
            // it does for plain fields.
            if (t.IsValueType || !Serializable(t))
            {
                return v;
            }
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map);
            return copy;
        }

        // A listener set up by the host stands for one set in the editor: it follows the copy, as Unity's do.
        static Delegate CloneDelegate(Delegate d, Dictionary<object, object> map)
        {
            object target = d.Target, copy = target;
            if (target is Object o)
            {
                copy = map.TryGetValue(o, out object m) ? m : o;
            }
            else if (target != null && target.GetType().IsDefined(typeof(CompilerGeneratedAttribute)))
            {
                copy = RuntimeHelpers.GetUninitializedObject(target.GetType());
                foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = f.GetValue(target);
                    f.SetValue(copy, value is Object fo && map.TryGetValue(fo, out object fm) ? fm : value);
                }
            }
            return ReferenceEquals(copy, target) ? d : Delegate.CreateDelegate(d.GetType(), copy, d.Method);
        }
    }
}
