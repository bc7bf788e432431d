// Stand-in for the game engine (UnityEngine): colliders, rigidbodies, triggers and ray casts.
// Plain: bodies move by their velocity and forces in the fixed step; overlapping colliders raise
// OnTriggerEnter/Stay/Exit (when one is a trigger) or OnCollisionEnter; two bodies that meet share the
// step that brought them together by their masses, with no bounce.
// Boxes are tested as boxes aligned to the world axes, capsules as a segment with a radius.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

    public abstract class Collider : Component
    {
        bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        float Scale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        /// <summary>The shape in world space: a segment from A to B with a radius (a sphere when A == B), or a box.</summary>
        internal void Shape(out Vector3 a, out Vector3 b, out float radius, out Bounds box, out bool isBox)
        {
            a = b = transform.position; radius = 0; isBox = false; box = new Bounds(a, Vector3.zero);
            if (this is SphereCollider)
            {
                SphereCollider s = (SphereCollider)this;
                a = b = transform.TransformPoint(s.center); radius = s.radius * Scale;
            }
            else if (this is CapsuleCollider)
            {
                CapsuleCollider c = (CapsuleCollider)this;
                radius = c.radius * Scale;
                Vector3 axis = c.direction == 0 ? new Vector3(1, 0, 0) : (c.direction == 1 ? Vector3.up : Vector3.forward);
                float half = Math.Max(0, c.height / 2 - c.radius);
                a = transform.TransformPoint(c.center - axis * half); b = transform.TransformPoint(c.center + axis * half);
            }
            else if (this is BoxCollider)
            {
                BoxCollider bc = (BoxCollider)this;
                isBox = true;
                Vector3 e = bc.size / 2;
                box = new Bounds(transform.TransformPoint(bc.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    box.Encapsulate(transform.TransformPoint(bc.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            }
        }
    }

    public sealed class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
    public sealed class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
    public sealed class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f, drag;
        /// <summary>
        /// useGravity starts false here, as a plain bool. In Unity a new Rigidbody has useGravity
        /// true, so bodies here fall only when it is set.
        /// </summary>
        public bool isKinematic, useGravity;
        Vector3 force;
        Vector3? moveTo;
        internal bool sleeping;
        /// <summary>How far the last fixed step moved it.</summary>
        internal Vector3 moved;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        /// <summary>Moves there in the next fixed step.</summary>
        public void MovePosition(Vector3 position) { moveTo = position; sleeping = false; }
        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            sleeping = false;
            if (mode == ForceMode.Impulse) velocity += f / mass;
            else if (mode == ForceMode.VelocityChange) velocity += f;
            else if (mode == ForceMode.Acceleration) force += f * mass;
            else force += f;
        }
        /// <summary>No rotation is simulated: torque is taken and has no effect.</summary>
        public void AddTorque(Vector3 torque) { sleeping = false; }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; force = Vector3.zero; }

        internal void Step(float dt)
        {
            Vector3 start = position;
            if (moveTo.HasValue) { position = moveTo.Value; moveTo = null; }
            if (!isKinematic && !sleeping)
            {
                // Gravity is fixed at 9.81 downward here, while Unity takes it from
                // Physics.gravity.
                velocity += (force / mass + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
                velocity *= Math.Max(0, 1 - drag * dt);
                position += velocity * dt;
            }
            force = Vector3.zero;
            moved = position - start;
        }
    }

    public sealed class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Live()
        {
            return Engine.AllGameObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();
        }

        /// <summary>One fixed step: bodies move, then overlaps raise the trigger and collision messages.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.AllGameObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody>()).ToList())
                rb.Step(dt);
            List<Collider> all = Live();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Pairs with no body between them are skipped, as in Unity. Unlike Unity, a
                    // pair of two kinematic bodies still raises collision messages here.
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!touching.Contains((a, b)))
                    {
                        if (trigger) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
                        else
                        {
                            Vector3 rel = (ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity);
                            Tell(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = rel });
                            Tell(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = -rel });
                        }
                    }
                    else if (trigger) { Tell(a, "OnTriggerStay", b); Tell(b, "OnTriggerStay", a); }
                    if (!trigger && ra != null && rb != null && !ra.isKinematic && !rb.isKinematic) Push(ra, rb);
                }
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && !a.destroyed && !b.destroyed)
                { Tell(a, "OnTriggerExit", b); Tell(b, "OnTriggerExit", a); }
            touching = now;
        }

        /// <summary>Two bodies that overlap share the approach of the last step by their masses: the pusher is held
        /// back and the pushed moves on.</summary>
        static void Push(Rigidbody a, Rigidbody b)
        {
            Vector3 n = (b.position - a.position).normalized;
            float approach = Vector3.Dot(a.moved - b.moved, n), total = a.mass + b.mass;
            if (approach <= 0) return;
            a.position -= n * (approach * b.mass / total);
            b.position += n * (approach * a.mass / total);
        }

        static void Tell(Collider to, string message, object arg)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            // Only enabled behaviours get the message here, while Unity also sends trigger and
            // collision messages to disabled MonoBehaviours.
            foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>())
                if (mb.enabled && Engine.IsAwake(mb)) Engine.Send(mb, message, arg);
        }

        static bool Overlap(Collider x, Collider y)
        {
            Vector3 a1, b1, a2, b2; float r1, r2; Bounds box1, box2; bool isBox1, isBox2;
            x.Shape(out a1, out b1, out r1, out box1, out isBox1);
            y.Shape(out a2, out b2, out r2, out box2, out isBox2);
            if (isBox1 && isBox2)
                return box1.min.x <= box2.max.x && box2.min.x <= box1.max.x && box1.min.y <= box2.max.y && box2.min.y <= box1.max.y && box1.min.z <= box2.max.z && box2.min.z <= box1.max.z;
            if (isBox1 || isBox2)
            {
                Bounds box = isBox1 ? box1 : box2;
                Vector3 a = isBox1 ? a2 : a1, b = isBox1 ? b2 : b1; float r = isBox1 ? r2 : r1;
                for (int i = 0; i <= 8; i++)
                {
                    Vector3 p = Vector3.Lerp(a, b, i / 8f);
                    if ((ClosestInBox(box, p) - p).sqrMagnitude <= r * r) return true;
                }
                return false;
            }
            float d = float.MaxValue;
            for (int i = 0; i <= 8; i++) d = Math.Min(d, (ClosestOnSegment(a2, b2, Vector3.Lerp(a1, b1, i / 8f)) - Vector3.Lerp(a1, b1, i / 8f)).magnitude);
            return d <= r1 + r2;
        }

        static Vector3 ClosestInBox(Bounds box, Vector3 p)
        {
            Vector3 mn = box.min, mx = box.max;
            return new Vector3(Mathf.Clamp(p.x, mn.x, mx.x), Mathf.Clamp(p.y, mn.y, mx.y), Mathf.Clamp(p.z, mn.z, mx.z));
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        /// <summary>The nearest collider the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Live())
            {
                Vector3 a, b; float r; Bounds box; bool isBox;
                c.Shape(out a, out b, out r, out box, out isBox);
                // A ray that starts inside a box gets distance 0, and one inside a capsule gets
                // its exit point, so both count as hits here. Unity's Raycast does not detect
                // colliders that contain its origin. Triggers are always hit here.
                float t = isBox ? RayBox(ray, box) : RayCapsule(ray, a, b, r);
                if (t >= 0 && t < best) { best = t; hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) }; }
            }
            return hitInfo.collider != null;
        }

        static float RayBox(Ray ray, Bounds box)
        {
            float tmin = 0, tmax = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] mn = { box.min.x, box.min.y, box.min.z }, mx = { box.max.x, box.max.y, box.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < mn[i] || o[i] > mx[i]) return -1; continue; }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }

        /// <summary>The ray against a sphere swept from a to b, sampled along the segment.</summary>
        static float RayCapsule(Ray ray, Vector3 a, Vector3 b, float r)
        {
            float best = -1;
            for (int i = 0; i <= 8; i++)
            {
                Vector3 c = Vector3.Lerp(a, b, i / 8f), oc = ray.origin - c;
                float bq = Vector3.Dot(oc, ray.direction), cq = oc.sqrMagnitude - r * r, disc = bq * bq - cq;
                if (disc < 0) continue;
                float t = -bq - (float)Math.Sqrt(disc);
                if (t < 0) t = -bq + (float)Math.Sqrt(disc);
                if (t >= 0 && (best < 0 || t < best)) best = t;
            }
            return best;
        }
    }
}
