// Stand-in for Unity's Transform: local position, rotation and scale under a parent, the world
// pose derived from them, direction and point conversions, Rotate, RotateAround, parent (setting it
// keeps the world pose), Find(name), and foreach over the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        // ---- local pose ----

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        // ---- world pose ----

        public Vector3 position
        {
            get { return (object)parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotationValue = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // The world scale, ignoring the skew that rotated non-uniform parents would give.
        internal Vector3 lossyScale
        {
            get { return (object)parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
                return (object)parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        // ---- conversions ----

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, position);
            return (object)parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (object)parentTransform == null ? position : parentTransform.InverseTransformPoint(position);
            Vector3 v = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Divide(v.x, localScaleValue.x), Divide(v.y, localScaleValue.y), Divide(v.z, localScaleValue.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        // ---- moving ----

        // Rotates by these Euler angles (degrees) about the object's own axes.
        public void Rotate(Vector3 eulerAngles)
        {
            localRotationValue = localRotationValue * Quaternion.Euler(eulerAngles);
        }

        // The old two-argument form: turns by angle radians about a world axis through the object's
        // own position.
        public void RotateAround(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        void SetParent(Transform newParent)
        {
            if (IsNull(newParent))
                newParent = null;
            if ((object)newParent == (object)parentTransform)
                return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if ((object)parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if ((object)newParent != null)
                newParent.children.Add(this);
            Engine.version++;
            position = worldPosition;
            rotation = worldRotation;
            if ((object)newParent == null)
            {
                localScaleValue = worldScale;
            }
            else
            {
                Vector3 ps = newParent.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
            }
        }

        // A child by name; inactive ones too.
        public Transform Find(string name)
        {
            // Only direct children are matched, and only by their exact name, so a path such as
            // "Arm/Hand" finds nothing in this stub, unlike Unity, whose Transform.Find follows
            // slash-separated paths down through the hierarchy.
            foreach (Transform child in children)
            {
                if (!child.destroyed && child.name == name)
                    return child;
            }
            return null;
        }

        // foreach over a Transform gives its children (as they were when the loop began).
        public IEnumerator GetEnumerator()
        {
            // The loop walks a copy of the child list, so children added or reparented during the
            // loop are not seen, unlike Unity, whose enumerator reads the live children by index
            // on each step.
            return children.ToArray().GetEnumerator();
        }
    }
}
