// Stand-in for the MIDI player kit's namespace: the game only imports it (a namespace exists through a type).
namespace MidiPlayerTK
{
    internal static class Namespace { }
}
