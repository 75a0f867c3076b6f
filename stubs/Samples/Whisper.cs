// Stand-in for the Whisper speech-to-text sample's namespace (Samples.Whisper): the game imports this namespace but calls nothing in it.
namespace Samples.Whisper
{
    internal static class Namespace { }
}
