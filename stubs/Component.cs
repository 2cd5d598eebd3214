// Stand-in for the game engine's Component and Behaviour (not the engine itself): a part of a GameObject,
// created only by GameObject.AddComponent, with lookups forwarded to its GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] internal static GameObject pending;
        internal GameObject go = pending;

        public GameObject gameObject => go;
        public Transform transform => go?.tf;
        internal override string GetName() => go is null ? base.GetName() : go.name;
        internal override void SetName(string value) { if (go is null) base.SetName(value); else go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

        internal override void DestroyNow() => EngineHost.DestroyComponent(this);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb && !(go is null)) EngineHost.RefreshOne(mb); }
        }
    }
}
