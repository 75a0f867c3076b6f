/// <summary>
/// Names four animal kinds with fixed integer values 0 to 3.
/// </summary>
public enum AnimalType
{
    Chicken = 0,
    Cow = 1,
    Pig = 2,
    Sheep = 3
}
