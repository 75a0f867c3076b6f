/*
 * The save of a round (Saves/*.sav): its title, the game version, the player's stamina, the mode to load
 * (CurrentMode, ModeType, ModeSelected) and NULL's progress settings, which loading a NULL save writes back.
 */
using System;
using UnityEngine;

namespace SchoolSaves
{
    [Serializable]
    public class PlayerData
    {
        public string Name, Version, Param_ModeSelected, Param_ModeType, Param_Scene;
        public float Stamina;
        public string[] Params_Keys;
        public object[] Params_Values;

        public PlayerData() { }

        public PlayerData(GameControllerScript gc, string title)
        {
            Name = title;
            Version = Application.version;
            Stamina = gc.player.stamina;
            Param_ModeSelected = Settings.GetString("CurrentMode", "story");
            Param_ModeType = Settings.GetString("ModeType", "Normal");
            Param_Scene = Settings.GetString("ModeSelected", "School");
            Params_Keys = new[] { "NULL_FirstTime", "NULL_Discovery" };
            Params_Values = new object[] { Settings.GetInt("NULL_FirstTime"), Settings.GetBool("NULL_Discovery") };
        }
    }
}
