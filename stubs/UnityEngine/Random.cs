// Stand-in for Unity's Random: one seeded generator for the whole game (the host seeds it with 0 for repeatable runs).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int _seed = Environment.TickCount;
        static System.Random _generator = new System.Random(_seed);

        /// <summary>Setting it starts the sequence over from that seed.</summary>
        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                _generator = new System.Random(value);
            }
        }

        /// <summary>0..1, both ends included.</summary>
        public static float value
        {
            get { return _generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        /// <summary>min..max, both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>min..max-1 (max excluded); min when max is not above min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return _generator.Next(min, max);
        }

        /// <summary>A random direction of length 1, every direction as likely.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = (float)(_generator.NextDouble() * 2.0 * Math.PI);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }
    }
}
