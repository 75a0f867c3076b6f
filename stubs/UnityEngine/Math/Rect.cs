// Stand-in for Unity's UnityEngine.Rect (value type): only the members the game calls.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Rect also has position, center, xMin/xMax, yMin/yMax and Contains, which are absent
    /// from this stub.
    /// </summary>
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        [JsonIgnore]
        public Vector2 size
        {
            get => new Vector2(width, height);
            set
            {
                width = value.x;
                height = value.y;
            }
        }
    }
}
