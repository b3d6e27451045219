// Stand-in for Unity's Rigidbody: a body of mass 1 that Physics.Step moves by its velocity, pulls
// down with gravity unless kinematic, spins by its torque and stops at the first solid collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 centerOfMass = Vector3.zero;
        public Vector3 inertiaTensor = Vector3.one;

        // Unity's default cap on the spin speed, radians per second.
        const float maxAngularVelocity = 7f;
        // The length of one of Unity's fixed physics steps, over which a Force acts.
        const float fixedStep = 0.02f;

        internal Vector3 velocityValue;
        internal Vector3 angularVelocityValue;
        // The colliders it rested against at the last step.
        internal readonly HashSet<Collider> contacts = new HashSet<Collider>(ReferenceEqualityComparer.Instance);

        public Vector3 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; }
        }

        // The torque turns through the inertia tensor (in the body's own axes) into spin.
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 change;
            if (mode == ForceMode.VelocityChange)
            {
                change = torque;
            }
            else
            {
                Quaternion rotation = transform.rotation;
                Vector3 local = Quaternion.Inverse(rotation) * torque;
                local = new Vector3(Divide(local.x, inertiaTensor.x), Divide(local.y, inertiaTensor.y), Divide(local.z, inertiaTensor.z));
                change = rotation * local;
                if (mode == ForceMode.Force)
                    change *= fixedStep;
                else if (mode == ForceMode.Acceleration)
                    change = torque * fixedStep;
            }
            Vector3 w = angularVelocityValue + change;
            if (w.magnitude > maxAngularVelocity)
                w = w.normalized * maxAngularVelocity;
            angularVelocityValue = w;
        }

        static float Divide(float a, float b)
        {
            return Math.Abs(b) < 1e-9f ? 0f : a / b;
        }
    }
}
