// Stand-in for Unity Standard Assets' image effects namespace: the game imports this namespace but calls nothing in it.
namespace UnityStandardAssets.ImageEffects
{
    internal static class Namespace { }
}
