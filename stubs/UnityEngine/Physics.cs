// Stand-in for Unity's Physics, RaycastHit and Collision: ray, sphere and overlap tests against the
// enabled colliders of active objects, trigger enter/exit messages, and bodies that fall under
// gravity until they meet a solid collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        Vector3 _point;
        Vector3 _normal;
        float _distance;
        Collider _collider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            _point = point;
            _normal = normal;
            _distance = distance;
            _collider = collider;
        }

        public Vector3 point { get { return _point; } }
        public Vector3 normal { get { return _normal; } }
        public float distance { get { return _distance; } }
        public Collider collider { get { return _collider; } }
    }

    public class Collision
    {
        Vector3 _impactForceSum;

        internal Collision(Vector3 impactForceSum)
        {
            _impactForceSum = impactForceSum;
        }

        // The impulse of the impact: the speed the body had when it struck (mass 1).
        public Vector3 impactForceSum { get { return _impactForceSum; } }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly bool[,] ignored = new bool[32, 32];

        // Trigger pairs that overlapped at the last step.
        static readonly Dictionary<long, TriggerPair> touching = new Dictionary<long, TriggerPair>();

        struct TriggerPair
        {
            public Collider a, b;
        }

        // ---- ray tests ----

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(ray, 0f, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = ray.direction;
            if (dir.sqrMagnitude == 0f)
                return hits.ToArray();
            foreach (Collider c in Colliders(layerMask))
            {
                float d;
                Vector3 n;
                if (c.GetShape().Raycast(ray.origin, dir, distance, 0f, out d, out n))
                    hits.Add(new RaycastHit(ray.GetPoint(d), n, d, c));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        // A sphere of that radius swept along the ray; the hit point is on the collider's surface.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(ray, radius, out hitInfo, distance, layerMask);
        }

        // Keeps contacts and triggers between two layers from happening (both ways), as the
        // project's collision matrix does. Ray tests are not affected.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = ray.direction;
            if (dir.sqrMagnitude == 0f)
                return false;
            bool found = false;
            float best = distance;
            foreach (Collider c in Colliders(layerMask))
            {
                float d;
                Vector3 n;
                if (c.GetShape().Raycast(ray.origin, dir, best, radius, out d, out n) && (!found || d < best))
                {
                    found = true;
                    best = d;
                    hitInfo = new RaycastHit(ray.GetPoint(d) - n * radius, n, d, c);
                }
            }
            return found;
        }

        // Enabled colliders of active objects whose layer is in the mask.
        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.Live<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                    result.Add(c);
            }
            return result;
        }

        static bool Ignored(Collider a, Collider b)
        {
            return ignored[a.gameObject.layer & 31, b.gameObject.layer & 31];
        }

        // A clean engine for E3's statics: no trigger pairs, no ignored layer pairs, listener volume
        // 1, shader level of detail unlimited.
        internal static void Reset()
        {
            touching.Clear();
            Array.Clear(ignored, 0, ignored.Length);
            AudioListener.Reset();
            Shader.globalMaximumLOD = int.MaxValue;
        }

        // ---- the step, once a frame before Start and Update ----

        internal static void Step()
        {
            float dt = Time.deltaTime;
            if (dt > 0f)
                MoveBodies(dt);
            UpdateTriggers();
        }

        class Entry
        {
            public Collider collider;
            public Rigidbody body;
            public Shape shape;
        }

        static List<Entry> Entries()
        {
            List<Entry> entries = new List<Entry>();
            foreach (Collider c in Object.Live<Collider>())
            {
                if (!c.enabled)
                    continue;
                Entry e = new Entry();
                e.collider = c;
                e.body = c.attachedRigidbody;
                e.shape = c.GetShape();
                entries.Add(e);
            }
            return entries;
        }

        static long Key(Collider a, Collider b)
        {
            int x = Math.Min(a.id, b.id), y = Math.Max(a.id, b.id);
            return ((long)x << 32) | (uint)y;
        }

        // Every overlapping pair of which one is a trigger and one moves with a Rigidbody (not the
        // same one), on layers that may meet: OnTriggerEnter when it begins, OnTriggerExit when it
        // ends or one of them is disabled, destroyed or deactivated. Both sides are told, each
        // collider's object and its body's object, with the other collider.
        static void UpdateTriggers()
        {
            List<Entry> entries = Entries();
            Dictionary<long, TriggerPair> now = new Dictionary<long, TriggerPair>();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                if ((object)a.body == null)
                    continue;
                for (int j = 0; j < entries.Count; j++)
                {
                    Entry b = entries[j];
                    if (i == j || (!a.collider.isTrigger && !b.collider.isTrigger))
                        continue;
                    // Pairs of two bodies are seen from the first one only.
                    if ((object)b.body != null && (j < i || (object)b.body == (object)a.body))
                        continue;
                    if (Ignored(a.collider, b.collider) || !Shape.Overlap(a.shape, b.shape))
                        continue;
                    TriggerPair p = new TriggerPair();
                    p.a = a.collider;
                    p.b = b.collider;
                    now[Key(a.collider, b.collider)] = p;
                }
            }

            List<TriggerPair> exits = new List<TriggerPair>();
            foreach (KeyValuePair<long, TriggerPair> kv in touching)
            {
                if (!now.ContainsKey(kv.Key))
                    exits.Add(kv.Value);
            }
            List<TriggerPair> enters = new List<TriggerPair>();
            foreach (KeyValuePair<long, TriggerPair> kv in now)
            {
                if (!touching.ContainsKey(kv.Key))
                    enters.Add(kv.Value);
            }
            touching.Clear();
            foreach (KeyValuePair<long, TriggerPair> kv in now)
                touching[kv.Key] = kv.Value;

            foreach (TriggerPair p in exits)
            {
                Tell(p.a, "OnTriggerExit", p.b);
                Tell(p.b, "OnTriggerExit", p.a);
            }
            foreach (TriggerPair p in enters)
            {
                // An earlier message may have removed one of them.
                if (!p.a || !p.b)
                    continue;
                Tell(p.a, "OnTriggerEnter", p.b);
                if (p.a && p.b)
                    Tell(p.b, "OnTriggerEnter", p.a);
            }
        }

        static void Tell(Collider self, string message, object arg)
        {
            if (!self || !self.gameObject)
                return;
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            if (go.active)
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body && (object)body.gameObject != (object)go && body.gameObject.active)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // Each non-kinematic body moves by its velocity (gravity adding to it) and spins by its
        // angular velocity. Moving into a solid collider that it was not already inside stops it just
        // before, and on the first contact both objects get OnCollisionEnter.
        static void MoveBodies(float dt)
        {
            List<Rigidbody> bodies = Object.Live<Rigidbody>();
            if (bodies.Count == 0)
                return;
            List<Entry> entries = null;
            foreach (Rigidbody body in bodies)
            {
                if (!body || body.isKinematic)
                    continue;
                if (body.useGravity)
                    body.velocityValue += gravity * dt;
                Vector3 delta = body.velocityValue * dt;
                Vector3 spin = body.angularVelocityValue;
                if (delta.sqrMagnitude == 0f && spin.sqrMagnitude == 0f)
                    continue;
                if (entries == null)
                    entries = Entries();
                Transform t = body.transform;

                List<Entry> own = new List<Entry>();
                List<Entry> others = new List<Entry>();
                foreach (Entry e in entries)
                {
                    if (!e.collider || e.collider.isTrigger)
                        continue;
                    if ((object)e.body == (object)body)
                        own.Add(e);
                    else
                        others.Add(e);
                }
                foreach (Entry e in own)
                    e.shape = e.collider.GetShape();
                // Colliders it is already inside do not hold it, unless it rests against them.
                List<Entry> free = new List<Entry>();
                foreach (Entry o in others)
                {
                    if (body.contacts.Contains(o.collider) || !Overlaps(own, o, Vector3.zero))
                        free.Add(o);
                }

                if (spin.sqrMagnitude > 0f)
                {
                    t.rotation = Quaternion.AngleAxis(spin.magnitude * dt * Mathf.Rad2Deg, spin.normalized) * t.rotation;
                    foreach (Entry e in own)
                        e.shape = e.collider.GetShape();
                }
                if (delta.sqrMagnitude == 0f)
                    continue;

                Collider blocker = null;
                float reach = 1f;
                foreach (Entry o in free)
                {
                    if (Overlaps(own, o, delta))
                    {
                        blocker = o.collider;
                        break;
                    }
                }
                if (blocker != null)
                {
                    // The furthest part of the move that touches none of them.
                    float lo = 0f, hi = 1f;
                    for (int k = 0; k < 12; k++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        bool hit = false;
                        foreach (Entry o in free)
                        {
                            if (Overlaps(own, o, delta * mid))
                            {
                                hit = true;
                                blocker = o.collider;
                                break;
                            }
                        }
                        if (hit) hi = mid; else lo = mid;
                    }
                    reach = lo;
                }

                t.position = t.position + delta * reach;
                if (blocker == null)
                {
                    body.contacts.Clear();
                    continue;
                }
                // Mass 1: the impulse is the speed it struck with.
                Vector3 impact = body.velocityValue;
                body.velocityValue = Vector3.zero;
                body.angularVelocityValue = Vector3.zero;
                bool first = !body.contacts.Contains(blocker);
                body.contacts.Clear();
                body.contacts.Add(blocker);
                if (first)
                {
                    if (body.gameObject.active)
                        body.gameObject.SendMessage("OnCollisionEnter", new Collision(impact), SendMessageOptions.DontRequireReceiver);
                    if (blocker && blocker.gameObject.active)
                        blocker.gameObject.SendMessage("OnCollisionEnter", new Collision(-impact), SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static bool Overlaps(List<Entry> own, Entry other, Vector3 offset)
        {
            foreach (Entry e in own)
            {
                if (Ignored(e.collider, other.collider))
                    continue;
                if (Shape.Overlap(e.shape.Moved(offset), other.shape))
                    return true;
            }
            return false;
        }
    }
}
