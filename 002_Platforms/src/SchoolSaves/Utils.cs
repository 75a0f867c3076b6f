/*
 * Save helpers: a vector as three floats, and an old-format save (before SchoolSaves) as a new one, a
 * story round in the School with the old title, version and stamina.
 */
using UnityEngine;

namespace SchoolSaves
{
    public static class Utils
    {
        public static float[] ToFloat(this Vector3 v) => new float[] { v.x, v.y, v.z };

        public static PlayerData ConvertOldToNew(global::PlayerData old) => new PlayerData
        {
            Name = old.name,
            Version = old.version,
            Stamina = old.stamina,
            Param_ModeSelected = "story",
            Param_ModeType = "Normal",
            Param_Scene = "School"
        };
    }
}

namespace SchoolSaves.Data
{
}
