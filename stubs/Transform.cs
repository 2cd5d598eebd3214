// Stand-in for the game engine's Transform (not the engine itself): parent and children, local pose, and
// world position, rotation and scale through the parent chain (world scale as the product of local scales).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform par;
        internal List<Transform> children = new List<Transform>();

        protected internal Transform() { }

        public Transform parent
        {
            get => par;
            set
            {
                if (ReferenceEquals(value, par)) return;
                for (Transform t = value; !(t is null); t = t.par)
                    if (ReferenceEquals(t, this)) { Debug.LogError("Setting the parent of a transform to itself or a child is not allowed."); return; }
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                bool wasActive = go.activeInHierarchy;
                if (!(par is null)) par.children.Remove(this);
                par = value;
                if (!(value is null)) value.children.Add(this);
                lp = value is null ? wp : value.InverseTransformPoint(wp);
                lr = value is null ? wr : N(Quaternion.Inverse(value.rotation) * wr);
                ls = value is null ? ws : Div(ws, value.lossyScale);
                if (wasActive != go.activeInHierarchy) EngineHost.Refresh(go);
            }
        }

        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        /// <summary>
        /// Past the last child this throws the list's ArgumentOutOfRangeException, where Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // By name or by a path of names "a/b/c" among the children (active or not).
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = N(value); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => par is null ? lp : par.TransformPoint(lp);
            set => lp = par is null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => lr = N(par is null ? value : Quaternion.Inverse(par.rotation) * value);
        }
        /// <summary>
        /// Read-only here; Unity's eulerAngles also has a setter.
        /// </summary>
        public Vector3 eulerAngles => rotation.eulerAngles;
        /// <summary>
        /// Unity takes lossyScale from the world rotation-and-scale matrix, so for a rotated child
        /// under a non-uniformly scaled parent it differs from this plain product of local scales;
        /// here it is also internal rather than public, and the parent setter divides by it to keep
        /// a reparented object's world scale.
        /// </summary>
        internal Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 position)
        {
            for (Transform t = this; !(t is null); t = t.par) position = t.lp + t.lr * Vector3.Scale(t.ls, position);
            return position;
        }
        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = par is null ? position : par.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(lr) * (p - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
                return par is null ? m : par.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Div(Vector3.one, ls))
                    * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(lr), Vector3.one) * Matrix4x4.TRS(-lp, Quaternion.identity, Vector3.one);
                return par is null ? m : m * par.worldToLocalMatrix;
            }
        }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = lr * Quaternion.AngleAxis(angle, axis);
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = lr * Quaternion.Euler(xAngle, yAngle, zAngle);
        // The engine's old form: angle in radians about a world-space axis through the transform's own position.
        public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;

        public void Translate(Vector3 translation, Space relativeTo) =>
            position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
        public void Translate(Vector3 translation, Transform relativeTo) =>
            position = position + (relativeTo is null ? translation : relativeTo.TransformDirection(translation));
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        internal override void DestroyNow()
        {
            if (go is null || go.destroying) destroyed = true;
            else Debug.LogError("Destroying the transform component is not allowed.");
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        static Quaternion N(Quaternion q)
        {
            float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-12f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
