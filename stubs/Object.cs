// Stand-in for the game engine's Object (not the engine itself): names, instance ids, a destroyed object
// equal to null, Destroy at the end of the frame, Instantiate as a deep copy; also HideFlags and TrackedReference.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Only None and DontSave are named in this stub. Unity's HideFlags also has members such as
    /// HideInHierarchy, NotEditable and HideAndDontSave.
    /// </summary>
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string _name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object ob ? this == ob : o is null && destroyed;
        public override int GetHashCode() => id;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object x, Object y) => x is null ? Dead(y) : y is null ? x.destroyed : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !Dead(exists);

        public static void Destroy(Object obj) { if (!Dead(obj)) EngineHost.QueueDestroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() => destroyed = true;

        /// <summary>
        /// Unity also has Instantiate overloads that take a parent Transform. This stub offers only
        /// these three forms.
        /// </summary>
        public static Object Instantiate(Object original) => Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);

        internal void NewIdentity() { id = ++nextId; destroyed = false; }

        static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (go is null)
            {
                var copy = (Object)Cloner.Memberwise(original);
                copy.NewIdentity();
                copy.name = original.name + "(Clone)";
                Cloner.Remap(copy, map);
                return copy;
            }
            var made = new List<GameObject>();
            GameObject root = GameObject.CloneTree(go, null, map, made);
            root.name = go.name + "(Clone)";
            Transform src = go.transform, t = root.transform;
            t.lp = place ? pos : src.position;
            t.lr = place ? rot : src.rotation;
            t.ls = src.lossyScale;
            foreach (GameObject g in made)
                foreach (Component c in g.components) Cloner.Remap(c, map);
            EngineHost.AddClones(made);
            return original is GameObject ? root : (Object)map[original];
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Object[] arr = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
            found.CopyTo(arr);
            return arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindSceneObjectsOfType(Type type) => FindObjectsOfType(type);
    }

    // Instantiate's copy of fields: references to objects of the copied hierarchy go to their copies; arrays,
    // lists, dictionaries and serializable data classes are copied (as the engine's serialized copy does); assets stay shared.
    static class Cloner
    {
        internal static readonly Func<object, object> Memberwise = (Func<object, object>)Delegate.CreateDelegate(typeof(Func<object, object>),
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic));
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> structRefs = new Dictionary<Type, bool>();
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsPointer || (t.IsValueType && !StructHasRefs(t));

        static bool StructHasRefs(Type t)
        {
            lock (structRefs)
            {
                if (structRefs.TryGetValue(t, out bool r)) return r;
                structRefs[t] = false;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.FieldType.IsValueType ? f.FieldType != typeof(string) : !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != t && StructHasRefs(f.FieldType)) { r = true; break; }
                return structRefs[t] = r;
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            lock (fields)
            {
                if (fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (core.Contains(t)) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!Plain(f.FieldType)) list.Add(f);
                }
                return fields[type] = list.ToArray();
            }
        }

        static bool DataClass(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || typeof(MemberInfo).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly) return true;
            string asm = t.Assembly.GetName().Name;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !asm.StartsWith("System") && !asm.StartsWith("Microsoft");
        }

        internal static void Remap(object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object v = f.GetValue(target), nv = Copy(v, map);
                if (!ReferenceEquals(v, nv) || (v != null && v.GetType().IsValueType)) f.SetValue(target, nv);
            }
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (Plain(t) || v is Delegate || v is MemberInfo) return v;
            if (t.IsValueType) { Remap(v, map); return v; }
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                var ac = (Array)a.Clone();
                map[v] = ac;
                if (a.Rank == 1 && !Plain(t.GetElementType()))
                    for (int i = 0; i < ac.Length; i++) ac.SetValue(Copy(ac.GetValue(i), map), i);
                return ac;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var l = (IList)Activator.CreateInstance(t, src.Count);
                map[v] = l;
                foreach (object e in src) l.Add(Copy(e, map));
                return l;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var src = (IDictionary)v; var d = (IDictionary)Activator.CreateInstance(t);
                map[v] = d;
                foreach (DictionaryEntry e in src) d[Copy(e.Key, map)] = Copy(e.Value, map);
                return d;
            }
            if (!DataClass(t)) return v;
            object c = Memberwise(v);
            map[v] = c;
            Remap(c, map);
            return c;
        }
    }

    public abstract class TrackedReference
    {
        public static bool operator ==(TrackedReference x, TrackedReference y) => ReferenceEquals(x, y);
        public static bool operator !=(TrackedReference x, TrackedReference y) => !ReferenceEquals(x, y);
        public static implicit operator bool(TrackedReference exists) => !(exists is null);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    }
}
