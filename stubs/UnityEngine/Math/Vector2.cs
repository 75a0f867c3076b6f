// Stand-in for Unity's UnityEngine.Vector2 (value type): only the members the game calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Vector2, this stub has no subtraction, division, ==, != or float * Vector2
    /// operators.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        [Newtonsoft.Json.JsonIgnore] public float magnitude => MathF.Sqrt(x * x + y * y);
        [Newtonsoft.Json.JsonIgnore] public Vector2 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;

        public static float Distance(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            return MathF.Sqrt(dx * dx + dy * dy);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }
}
