/*
 * The save of a round (Saves/*.sav): its title, the game version, the mode to load (CurrentMode, ModeType,
 * ModeSelected) and NULL's progress settings, which loading a NULL save writes back, and what the round resumes
 * with: the player's stamina, health, position and rotation, the characters' positions (in the order of
 * Characters), the notebooks (count, failed, which are still up), the items (slots, selected, which pickups still
 * lie about), the exits, spoop and finale modes, and Baldi's anger, temporary anger and wait.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SchoolSaves
{
    [Serializable]
    public class PlayerData
    {
        public string Name, Version, Param_ModeSelected, Param_ModeType, Param_Scene;
        public float Stamina, Health, BaldiAnger, BaldiTempAnger, BaldiWait;
        public string[] Params_Keys;
        public object[] Params_Values;
        public float[] PlayerRotation;
        public float[][] Positions;
        public int Notebooks, FailedNotebooks, ExitsReached, ItemSelected;
        public int[] Items;
        public bool[] NotebooksUp, ItemsActive;
        public bool SpoopMode, FinaleMode;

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
            Health = gc.player.health;
            PlayerRotation = gc.player.transform.eulerAngles.ToFloat();
            Positions = Characters(gc).Select(c => c.transform.position.ToFloat()).ToArray();
            Notebooks = gc.notebooks;
            FailedNotebooks = gc.failedNotebooks;
            NotebooksUp = gc.notebooksActive.Select(n => n.up).ToArray();
            Items = (int[])gc.item.Clone();
            ItemSelected = gc.itemSelected;
            ItemsActive = gc.itemsActive.Select(i => i.activeSelf).ToArray();
            ExitsReached = gc.exitsReached;
            SpoopMode = gc.spoopMode;
            FinaleMode = gc.finaleMode;
            BaldiAnger = gc.baldiScrpt.baldiAnger;
            BaldiTempAnger = gc.baldiScrpt.baldiTempAnger;
            BaldiWait = gc.baldiScrpt.baldiWait;
        }

        // The player and the characters whose places a save keeps, in the order of Positions.
        public static GameObject[] Characters(GameControllerScript gc) => new[] { gc.player.gameObject, gc.baldi, gc.principal, gc.playtime,
            gc.firstPrize, gc.fifthPrize, gc.beans, gc.mrsPomp, gc.gottaSweep, gc.crafters };
    }
}
