// Stand-in for the Unity engine: vectors, turns about z (the only turns the game makes), Mathf and Random.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    // A turn about z, kept as its angle in degrees.
    public struct Quaternion
    {
        float angle;

        public static Quaternion identity { get { return new Quaternion(); } }

        /// <summary>
        /// x and y are dropped, unlike Unity, where they turn the object as well.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { angle = z }; }

        public Vector3 eulerAngles { get { return new Vector3(0f, 0f, ((angle % 360f) + 360f) % 360f); } }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion { angle = a.angle + b.angle }; }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double r = q.angle * System.Math.PI / 180.0;
            float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) { return a > b ? a : b; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }

        // The upper bound is left out.
        public static int Range(int min, int max) { return random.Next(min, max); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double r = System.Math.Sqrt(random.NextDouble()), a = random.NextDouble() * 2 * System.Math.PI;
                return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
            }
        }
    }
}
