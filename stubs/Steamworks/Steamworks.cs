// Stand-in for the Steamworks.NET namespace (Steam SDK): the game imports this namespace but calls nothing in it.
namespace Steamworks
{
    internal static class Namespace { }
}
