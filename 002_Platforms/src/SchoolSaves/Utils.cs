/*
 * Save helpers: a vector as three floats, and an old-format save (before SchoolSaves) as a new one, a
 * story round in the School with all the old save's progress.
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
            Param_Scene = "School",
            Health = old.playerHealth,
            PlayerRotation = old.playerRotation,
            Positions = new[] { old.playerPos, old.baldiPos, old.prinPos, old.playtimePos, old.firstPos, old.fifthPos, old.beansPos, old.pompPos, old.sweepPos, old.craftersPos },
            Notebooks = old.notebooks,
            FailedNotebooks = old.failedNotebooks,
            NotebooksUp = old.notebooksActive,
            Items = old.itemsHas,
            ItemSelected = old.itemSelected,
            ItemsActive = old.itemsActive,
            ExitsReached = old.exitsTaken,
            SpoopMode = old.spoopMode,
            FinaleMode = old.finaleMode,
            BaldiAnger = old.baldiAngry,
            BaldiTempAnger = old.baldiTempAngry,
            BaldiWait = old.baldiWait
        };
    }
}

namespace SchoolSaves.Data
{
}
