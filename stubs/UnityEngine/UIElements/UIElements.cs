// Stand-in for Unity's UnityEngine.UIElements: the game imports this namespace but calls nothing in it.
namespace UnityEngine.UIElements
{
    internal static class Namespace { }
}
