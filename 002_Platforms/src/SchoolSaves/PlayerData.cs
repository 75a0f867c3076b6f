using System;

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

        public PlayerData(GameControllerScript gc, string title) { }
    }
}
