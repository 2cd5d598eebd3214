// Stand-in for the game engine's GameObject (not the engine itself): a named holder of components with a
// transform, active state, tag and layer, found by name, path or tag.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool active = true, destroying;
        internal string scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Component.pending = this;
            tf = new Transform();
            Component.pending = null;
            tf.go = this;
            components.Add(tf);
            EngineHost.AddObject(this);
        }
        GameObject(bool bare) { }

        public Transform transform => tf;
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tf.par is null || tf.par.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return ReplaceTransform(componentType);
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.type != null && GetComponent(rc.type) is null) AddComponent(rc.type);
            Component c = New(componentType);
            components.Add(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        Component New(Type t)
        {
            Component.pending = this;
            try { var c = (Component)Activator.CreateInstance(t, true); c.go = this; return c; }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            finally { Component.pending = null; }
        }

        // Adding a RectTransform replaces the Transform, keeping the pose, parent and children, as the engine does.
        Component ReplaceTransform(Type t)
        {
            if (t.IsInstanceOfType(tf)) return tf;
            var nt = (Transform)New(t);
            nt.lp = tf.lp; nt.lr = tf.lr; nt.ls = tf.ls; nt.par = tf.par; nt.children = tf.children;
            if (!(nt.par is null)) nt.par.children[nt.par.children.IndexOf(tf)] = nt;
            foreach (Transform ch in nt.children) ch.par = nt;
            tf.destroyed = true;
            components[0] = tf = nt;
            return nt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in components) if (c is T t) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>()
        {
            var r = new List<T>();
            if (activeInHierarchy) Collect(this, r);
            return r.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> r)
        {
            if (!g.active) return;
            foreach (Component c in g.components) if (c is T t) r.Add(t);
            foreach (Transform ch in g.tf.children) Collect(ch.go, r);
        }

        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && EngineHost.Send(mb, methodName, value)) found = true;
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (rooted && !(go.tf.par is null))) continue;
                Transform t = parts.Length == 1 ? go.tf : go.tf.Find(rest);
                if (!(t is null) && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, or any objects that were
        /// given that string as their tag, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (GameObject go in EngineHost.LiveObjects()) if (go.tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }

        internal override void DestroyNow() => EngineHost.DestroyGameObject(this);

        // Instantiate: a copy of g and its children with memberwise copies of their components, under parent.
        internal static GameObject CloneTree(GameObject g, Transform parent, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject(false) { layer = g.layer, tag = g.tag, active = g.active, hideFlags = g.hideFlags, scene = EngineHost.loadedScene };
            go.name = g.name;
            map[g] = go;
            made.Add(go);
            foreach (Component c in g.components)
            {
                var cc = (Component)Cloner.Memberwise(c);
                cc.NewIdentity();
                cc.go = go;
                if (cc is MonoBehaviour mb) mb.awoken = mb.isOn = mb.started = false;
                if (cc is Transform t)
                {
                    go.tf = t;
                    t.children = new List<Transform>();
                    t.par = parent;
                    if (!(parent is null)) parent.children.Add(t);
                }
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform ch in g.tf.children) CloneTree(ch.go, go.tf, map, made);
            return go;
        }
    }
}
