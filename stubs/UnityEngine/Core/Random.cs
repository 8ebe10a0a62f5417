// Stand-in for UnityEngine (CoreModule): Random (xorshift128; seeded from the clock, or from
// the environment variable UNITY_RANDOM_SEED when set, or by Random.InitState).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] int s0;
            [SerializeField] int s1;
            [SerializeField] int s2;
            [SerializeField] int s3;
            internal State(uint a, uint b, uint c, uint d) { s0 = (int)a; s1 = (int)b; s2 = (int)c; s3 = (int)d; }
            internal uint A => (uint)s0;
            internal uint B => (uint)s1;
            internal uint C => (uint)s2;
            internal uint D => (uint)s3;
        }

        static readonly object s_Lock = new object();
        static uint s_X, s_Y, s_Z, s_W;
        static bool s_Seeded;

        static void EnsureSeeded()
        {
            if (s_Seeded) return;
            string env = Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED");
            if (!string.IsNullOrEmpty(env) && int.TryParse(env, out int seed)) Seed(seed);
            else Seed(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
        }

        static void Seed(int seed)
        {
            // Fill the state from the seed with a linear congruential step, as Mersenne-style init does.
            s_X = (uint)seed;
            s_Y = s_X * 1812433253u + 1u;
            s_Z = s_Y * 1812433253u + 1u;
            s_W = s_Z * 1812433253u + 1u;
            if ((s_X | s_Y | s_Z | s_W) == 0) s_W = 1;
            s_Seeded = true;
        }

        static uint NextUInt()
        {
            lock (s_Lock)
            {
                EnsureSeeded();
                uint t = s_X ^ (s_X << 11);
                s_X = s_Y; s_Y = s_Z; s_Z = s_W;
                s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
                return s_W;
            }
        }

        public static void InitState(int seed)
        {
            lock (s_Lock) Seed(seed);
        }

        public static State state
        {
            get { lock (s_Lock) { EnsureSeeded(); return new State(s_X, s_Y, s_Z, s_W); } }
            set { lock (s_Lock) { s_X = value.A; s_Y = value.B; s_Z = value.C; s_W = value.D; s_Seeded = true; } }
        }

        // In [0, 1], both ends included.
        public static float value => (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFF;

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Upper end excluded; when max < min the range is (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(NextUInt() % (ulong)((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(NextUInt() % (ulong)((long)minInclusive - maxExclusive)));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f, radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), angle = value * Mathf.PI * 2f, r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
    }
}
