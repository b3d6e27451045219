// Stand-in for Unity's Rigidbody: a body of mass 1 that Physics.Step moves by its velocity, pulls
// down with gravity unless kinematic, spins by its torque and stops at the first solid collider.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 centerOfMass;
        public Vector3 inertiaTensor;

        // Unity's default cap on the spin speed, radians per second.
        const float maxAngularVelocity = 7f;

        internal Vector3 velocityValue;
        internal Vector3 angularVelocityValue;
        // The colliders it rested against at the last step.
        internal readonly HashSet<Collider> contacts = new HashSet<Collider>(ReferenceEqualityComparer.Instance);

        public Vector3 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; }
        }

        // The torque is added to the spin as it is (callers pass only ForceMode.Impulse).
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 w = angularVelocityValue + torque;
            if (w.magnitude > maxAngularVelocity)
                w = w.normalized * maxAngularVelocity;
            angularVelocityValue = w;
        }
    }
}
