// Stand-in for Unity's Ray: a half line from origin along a normalized direction.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 _origin;
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
        }

        /// <summary>Always of length 1 (or zero for a zero direction).</summary>
        public Vector3 direction
        {
            get { return _direction; }
        }

        /// <summary>The point distance units along the ray.</summary>
        public Vector3 GetPoint(float distance) { return _origin + _direction * distance; }
    }
}
