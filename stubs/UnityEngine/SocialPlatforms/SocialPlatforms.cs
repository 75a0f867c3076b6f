// Stand-in for Unity's UnityEngine.SocialPlatforms: the game imports this namespace but calls nothing in it.
namespace UnityEngine.SocialPlatforms
{
    internal static class Namespace { }
}
