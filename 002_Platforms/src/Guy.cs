/// <summary>
/// Declares an NPC subclass that adds no members of its own.
/// </summary>
public class Guy : NPC
{
}
