using UnityEngine;

namespace SchoolSaves
{
    public static class Utils
    {
        public static float[] ToFloat(this Vector3 v) => new float[] { v.x, v.y, v.z };

        public static PlayerData ConvertOldToNew(global::PlayerData old) { return null; }
    }
}

namespace SchoolSaves.Data
{
}
