// Stand-in for an outside namespace named Godlike: the game imports it (PitStop.NullRotationManager) but calls nothing in it.
namespace Godlike
{
    internal static class Namespace { }
}
