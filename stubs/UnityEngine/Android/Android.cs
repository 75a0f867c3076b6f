// Stand-in for Unity's UnityEngine.Android: the game imports this namespace but calls nothing in it.
namespace UnityEngine.Android
{
    internal static class Namespace { }
}
