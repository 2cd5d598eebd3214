// Stand-in for the game engine's physics (not the engine itself): colliders, rigidbodies and joints hold
// their values; queries (Raycast, RaycastAll, Linecast, SphereCast, OverlapSphere) test the world-space
// axis-aligned bounds boxes of the scene's active, enabled colliders. No simulation, no collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static float sleepVelocity { get; set; } = 0.14f;

        /// <summary>
        /// Every query here must be given maxDistance and a layer mask. Unity also has overloads
        /// that default them to infinity and to the default raycast layers.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
            => Cast(origin, direction, maxDistance, 0f, layerMask).Count > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => First(Cast(origin, direction, maxDistance, 0f, layerMask), out hitInfo);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layermask)
            => Cast(origin, direction, maxDistance, 0f, layermask).ToArray();
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
            => Cast(start, end - start, (end - start).magnitude, 0f, layerMask).Count > 0;
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
            => First(Cast(start, end - start, (end - start).magnitude, 0f, layerMask), out hitInfo);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => First(Cast(origin, direction, maxDistance, radius, layerMask), out hitInfo);

        // The engine's OverlapSphere without a mask tests every layer (AllLayers), unlike the ray queries.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var result = new List<Collider>();
            foreach (var c in Candidates(AllLayers))
            {
                c.WorldBox(out var mn, out var mx);
                if ((Clamp(position, mn, mx) - position).sqrMagnitude <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        static IEnumerable<Collider> Candidates(int mask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        // All hits along the ray, nearest first. radius > 0: a sphere swept along the ray (box grown by it).
        // A box that already holds the origin is not reported, as the engine does not report it.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, int mask)
        {
            var hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-12f || float.IsNaN(len)) return hits;
            Vector3 d = direction / len, grow = new Vector3(radius, radius, radius);
            foreach (var c in Candidates(mask))
            {
                c.WorldBox(out var mn, out var mx);
                if (!RayBox(origin, d, mn - grow, mx + grow, out float t, out Vector3 n) || t > maxDistance) continue;
                Vector3 at = origin + d * t;
                hits.Add(new RaycastHit { point = radius > 0f ? Clamp(at, mn, mx) : at, normal = n, distance = t, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 mn, Vector3 mx, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f; int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(mn, i), hi = Get(mx, i);
                if (Math.Abs(di) < 1e-12f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di, s = di > 0f ? -1f : 1f;
                if (t1 > t2) { float k = t1; t1 = t2; t2 = k; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            t = tmin;
            normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            return true;
        }

        static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        internal static Vector3 Clamp(Vector3 p, Vector3 mn, Vector3 mx)
            => new Vector3(Math.Min(Math.Max(p.x, mn.x), mx.x), Math.Min(Math.Max(p.y, mn.y), mx.y), Math.Min(Math.Max(p.z, mn.z), mx.z));
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// Empty in this stub. Unity's PhysicMaterial also carries friction and bounciness settings.
    /// </summary>
    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public Bounds bounds { get { WorldBox(out var mn, out var mx); return new Bounds((mn + mx) * 0.5f, mx - mn); } }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual void WorldBox(out Vector3 mn, out Vector3 mx) { mn = mx = transform.position; }

        // Lengths of the transform's local axes in world space (the scale through the parent chain).
        internal Vector3 AxisScale()
        {
            Vector3 o = transform.TransformPoint(Vector3.zero);
            return new Vector3((transform.TransformPoint(new Vector3(1, 0, 0)) - o).magnitude,
                (transform.TransformPoint(new Vector3(0, 1, 0)) - o).magnitude, (transform.TransformPoint(new Vector3(0, 0, 1)) - o).magnitude);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override void WorldBox(out Vector3 mn, out Vector3 mx)
        {
            if (sharedMesh == null) { base.WorldBox(out mn, out mx); return; }
            Bounds b = sharedMesh.bounds;
            Vector3 lo = b.min, hi = b.max;
            mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); mx = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
                mn = new Vector3(Math.Min(mn.x, p.x), Math.Min(mn.y, p.y), Math.Min(mn.z, p.z));
                mx = new Vector3(Math.Max(mx.x, p.x), Math.Max(mx.y, p.y), Math.Max(mx.z, p.z));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// This stub's SphereCollider has no center, so the sphere always sits at the transform's
        /// position. Unity's has a local center offset.
        /// </summary>
        internal override void WorldBox(out Vector3 mn, out Vector3 mx)
        {
            Vector3 s = AxisScale(), c = transform.position;
            float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
            Vector3 e = new Vector3(r, r, r);
            mn = c - e; mx = c + e;
        }
    }

    // The controller's capsule stays upright (world Y) whatever the rotation, as in the engine.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }

        // Moves by the horizontal part of speed (the engine ignores its y) times Time.deltaTime. No gravity and no
        // collision (there is no ground test), so it never reports being grounded.
        public bool SimpleMove(Vector3 speed)
        {
            if (!enabled) return false;
            Vector3 v = new Vector3(speed.x, 0f, speed.z);
            transform.position = transform.position + v * Time.deltaTime;
            velocity = Time.deltaTime > 0f ? v : Vector3.zero;
            return false;
        }

        internal override void WorldBox(out Vector3 mn, out Vector3 mx)
        {
            Vector3 s = AxisScale(), c = transform.TransformPoint(center);
            float r = radius * Math.Max(s.x, s.z), h = Math.Max(height * s.y * 0.5f, r);
            Vector3 e = new Vector3(r, h, r);
            mn = c - e; mx = c + e;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 _velocity;
        bool sleeping;
        public Vector3 velocity { get => _velocity; set { _velocity = value; if (value != Vector3.zero) sleeping = false; } }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;

        // A force over one physics step: velocity changes by force * Time.fixedDeltaTime / mass (kinematic bodies
        // ignore forces). AddForceAtPosition's torque is not modelled.
        public void AddForce(Vector3 force)
        {
            if (isKinematic || mass <= 0f) return;
            // Here the velocity changes at once. Unity holds the force until the next physics
            // step, so its velocity reads unchanged straight after AddForce.
            _velocity = _velocity + force * (Time.fixedDeltaTime / mass);
            sleeping = false;
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
        public bool IsSleeping() => sleeping;
        public void Sleep() { sleeping = true; _velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;
    }

    /// <summary>
    /// Unity's enum also has Free. This stub names only Locked and Limited, so ConfigurableJoint
    /// casts the number to stand for Free.
    /// </summary>
    public enum ConfigurableJointMotion { Locked = 0, Limited = 1 }

    /// <summary>
    /// Only limit is kept here. Unity's SoftJointLimit also has bounciness and contactDistance.
    /// </summary>
    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public bool enablePreprocessing { get; set; } = true;
        /// <summary>
        /// Nothing in this stub breaks a joint, so breakForce and breakTorque are only stored. In
        /// Unity, a joint pushed past them is removed and OnJointBreak is sent.
        /// </summary>
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
    }

    public class FixedJoint : Joint { }

    public class CharacterJoint : Joint
    {
        public bool enableProjection { get; set; }
    }

    public class ConfigurableJoint : Joint
    {
        const ConfigurableJointMotion Free = (ConfigurableJointMotion)2; // the engine's default, Free
        public ConfigurableJointMotion xMotion { get; set; } = Free;
        public ConfigurableJointMotion yMotion { get; set; } = Free;
        public ConfigurableJointMotion zMotion { get; set; } = Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = Free;
        public SoftJointLimit angularYLimit { get; set; }
        public SoftJointLimit highAngularXLimit { get; set; }
        public SoftJointLimit lowAngularXLimit { get; set; }
    }

    // Nothing sends collision messages; the setters let a test build one.
    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Rigidbody rigidbody { get; set; }
        public Vector3 impactForceSum { get; set; }
        public Vector3 relativeVelocity { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }
}
