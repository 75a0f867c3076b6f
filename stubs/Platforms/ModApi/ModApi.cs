// Stand-in for the Platforms.ModApi namespace that LoadingAccessories imports (a namespace exists through a type).
namespace Platforms.ModApi
{
    internal static class Namespace { }
}
