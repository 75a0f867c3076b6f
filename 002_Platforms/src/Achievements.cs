/// <summary>
/// Lists the achievements, each pinned to a fixed integer from 0 to 19, so a name always maps to
/// the same number.
/// </summary>
public enum Achievements
{
    Apple = 0,
    DropItem = 1,
    FourthWall = 2,
    Escape = 3,
    CheatedEnding = 4,
    ShopItem = 5,
    EndlessHighScore = 6,
    Lockdown = 7,
    FourthWallFarm = 8,
    REFLEXGLITCH = 9,
    ThreeAM = 10,
    BaldiRolled = 11,
    MazeTimeout = 12,
    BirthdayBashEnding = 13,
    Detention99 = 14,
    LegendaryApple = 15,
    JohnnySale = 16,
    undefined = 17,
    SecretEnding = 18,
    HardestAndGoodReward = 19
}
