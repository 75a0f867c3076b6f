// Stand-in for the Modern UI Pack's namespace (Michsky.MUIP): the game imports this namespace but calls nothing in it.
namespace Michsky.MUIP
{
    internal static class Namespace { }
}
