// Stand-in for an outside namespace named Extensions (the game's own is Platforms.Extensions): the game imports this namespace but calls nothing in it.
namespace Extensions
{
    internal static class Namespace { }
}
