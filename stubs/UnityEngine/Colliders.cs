// Stand-in for Unity's colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider): shapes in
// their object's own rotated and scaled space that Physics tests rays and overlaps against.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // A fresh number per instance (clones too): orders trigger pairs.
        static int lastId;
        internal readonly int id = ++lastId;

        // This collider in world space: a box (center and three half-edge vectors) or a sphere.
        internal abstract Shape GetShape();

        // The first Rigidbody on this object or one of its parents, as Unity attaches it.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                    t = t.parent;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Shape GetShape()
        {
            return Shape.Box(transform, center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            return Shape.Sphere(transform, center, radius);
        }
    }

    // Treated as the box around it: radius across, height along its direction (0 x, 1 y, 2 z).
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Shape GetShape()
        {
            float d = 2f * Math.Abs(radius);
            float h = Math.Max(Math.Abs(height), d);
            Vector3 size = new Vector3(d, d, d);
            if (direction == 0) size.x = h;
            else if (direction == 2) size.z = h;
            else size.y = h;
            return Shape.Box(transform, center, size);
        }
    }

    // A collider's shape in world space. A box is a parallelepiped: center plus or minus each of the
    // three half-edge vectors (the local box axes through the object's rotation and scale).
    internal struct Shape
    {
        public bool sphere;
        public Vector3 center;
        public Vector3 a0, a1, a2;   // half-edge vectors of a box
        public float radius;         // of a sphere
        public Vector3 min, max;     // world bounds

        public static Shape Box(Transform t, Vector3 localCenter, Vector3 size)
        {
            Shape s = new Shape();
            s.center = t.TransformPoint(localCenter);
            s.a0 = (t.TransformPoint(localCenter + new Vector3(1f, 0f, 0f)) - s.center) * (Math.Abs(size.x) * 0.5f);
            s.a1 = (t.TransformPoint(localCenter + new Vector3(0f, 1f, 0f)) - s.center) * (Math.Abs(size.y) * 0.5f);
            s.a2 = (t.TransformPoint(localCenter + new Vector3(0f, 0f, 1f)) - s.center) * (Math.Abs(size.z) * 0.5f);
            Vector3 e = new Vector3(
                Math.Abs(s.a0.x) + Math.Abs(s.a1.x) + Math.Abs(s.a2.x),
                Math.Abs(s.a0.y) + Math.Abs(s.a1.y) + Math.Abs(s.a2.y),
                Math.Abs(s.a0.z) + Math.Abs(s.a1.z) + Math.Abs(s.a2.z));
            s.min = s.center - e;
            s.max = s.center + e;
            return s;
        }

        // The radius grows with the largest of the object's scales, as Unity does.
        public static Shape Sphere(Transform t, Vector3 localCenter, float radius)
        {
            Shape s = new Shape();
            s.sphere = true;
            s.center = t.TransformPoint(localCenter);
            float scale = Math.Max((t.TransformPoint(localCenter + new Vector3(1f, 0f, 0f)) - s.center).magnitude,
                Math.Max((t.TransformPoint(localCenter + new Vector3(0f, 1f, 0f)) - s.center).magnitude,
                    (t.TransformPoint(localCenter + new Vector3(0f, 0f, 1f)) - s.center).magnitude));
            s.radius = Math.Abs(radius) * scale;
            Vector3 e = new Vector3(s.radius, s.radius, s.radius);
            s.min = s.center - e;
            s.max = s.center + e;
            return s;
        }

        public Shape Moved(Vector3 offset)
        {
            Shape s = this;
            s.center += offset;
            s.min += offset;
            s.max += offset;
            return s;
        }

        public Vector3 Axis(int i)
        {
            return i == 0 ? a0 : (i == 1 ? a1 : a2);
        }

        public static bool BoundsOverlap(Shape a, Shape b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x
                && a.min.y <= b.max.y && b.min.y <= a.max.y
                && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        // Touching counts as overlapping.
        public static bool Overlap(Shape a, Shape b)
        {
            if (!BoundsOverlap(a, b))
                return false;
            if (a.sphere && b.sphere)
            {
                float r = a.radius + b.radius;
                return (a.center - b.center).sqrMagnitude <= r * r;
            }
            if (a.sphere)
                return SphereBox(a, b);
            if (b.sphere)
                return SphereBox(b, a);
            return BoxBox(a, b);
        }

        // The box point nearest the sphere's center, found along the box's own axes.
        static bool SphereBox(Shape s, Shape box)
        {
            Vector3 d = s.center - box.center;
            Vector3 nearest = box.center;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = box.Axis(i);
                float len = axis.magnitude;
                if (len < 1e-9f)
                    continue;
                Vector3 unit = axis / len;
                float p = Vector3.Dot(d, unit);
                if (p > len) p = len;
                if (p < -len) p = -len;
                nearest += unit * p;
            }
            return (s.center - nearest).sqrMagnitude <= s.radius * s.radius;
        }

        // Separating axis test: the face normals of both boxes and the cross products of their edges.
        static bool BoxBox(Shape a, Shape b)
        {
            Vector3 d = b.center - a.center;
            if (Separated(Vector3.Cross(a.a1, a.a2), a, b, d)) return false;
            if (Separated(Vector3.Cross(a.a2, a.a0), a, b, d)) return false;
            if (Separated(Vector3.Cross(a.a0, a.a1), a, b, d)) return false;
            if (Separated(Vector3.Cross(b.a1, b.a2), a, b, d)) return false;
            if (Separated(Vector3.Cross(b.a2, b.a0), a, b, d)) return false;
            if (Separated(Vector3.Cross(b.a0, b.a1), a, b, d)) return false;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    if (Separated(Vector3.Cross(a.Axis(i), b.Axis(j)), a, b, d)) return false;
            return true;
        }

        static bool Separated(Vector3 axis, Shape a, Shape b, Vector3 d)
        {
            float len = axis.magnitude;
            if (len < 1e-9f)
                return false;
            axis /= len;
            float ra = Math.Abs(Vector3.Dot(a.a0, axis)) + Math.Abs(Vector3.Dot(a.a1, axis)) + Math.Abs(Vector3.Dot(a.a2, axis));
            float rb = Math.Abs(Vector3.Dot(b.a0, axis)) + Math.Abs(Vector3.Dot(b.a1, axis)) + Math.Abs(Vector3.Dot(b.a2, axis));
            return Math.Abs(Vector3.Dot(d, axis)) > ra + rb + 1e-6f;
        }

        // The nearest entry of a ray (unit direction) into the shape grown by inflate, within
        // maxDistance. A ray that starts inside finds nothing, as in Unity.
        public bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (sphere)
                return RaySphere(origin, dir, maxDistance, radius + inflate, out distance, out normal);

            Vector3 b0 = Grow(a0, inflate), b1 = Grow(a1, inflate), b2 = Grow(a2, inflate);
            // Rows of the inverse of [b0 b1 b2]: they give the box coordinates (-1..1) of a point.
            Vector3 r0 = Vector3.Cross(b1, b2);
            Vector3 r1 = Vector3.Cross(b2, b0);
            Vector3 r2 = Vector3.Cross(b0, b1);
            float det = Vector3.Dot(b0, r0);
            if (Math.Abs(det) < 1e-12f)
                return false;
            r0 /= det; r1 /= det; r2 /= det;
            Vector3 o = origin - center;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int face = -1;
            float faceSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                Vector3 r = i == 0 ? r0 : (i == 1 ? r1 : r2);
                float u = Vector3.Dot(r, o);
                float du = Vector3.Dot(r, dir);
                if (Math.Abs(du) < 1e-12f)
                {
                    if (u < -1f || u > 1f)
                        return false;
                    continue;
                }
                float t1 = (-1f - u) / du;
                float t2 = (1f - u) / du;
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    face = i;
                    faceSign = sign;
                }
                if (t2 < tFar)
                    tFar = t2;
                if (tNear > tFar)
                    return false;
            }
            if (face < 0 || tNear < 0f || tNear > maxDistance)
                return false;
            distance = tNear;
            normal = ((face == 0 ? r0 : (face == 1 ? r1 : r2)) * faceSign).normalized;
            return true;
        }

        static Vector3 Grow(Vector3 axis, float by)
        {
            if (by <= 0f)
                return axis;
            float len = axis.magnitude;
            if (len < 1e-9f)
                return axis;
            return axis * ((len + by) / len);
        }

        bool RaySphere(Vector3 origin, Vector3 dir, float maxDistance, float r, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 o = origin - center;
            float b = Vector3.Dot(o, dir);
            float c = o.sqrMagnitude - r * r;
            if (c < 0f)
                return false;   // starts inside
            float disc = b * b - c;
            if (disc < 0f || b > 0f)
                return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f || t > maxDistance)
                return false;
            distance = t;
            normal = (o + dir * t).normalized;
            return true;
        }
    }
}
