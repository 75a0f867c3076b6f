// Stand-in for Photon's ExitGames.Client.Photon types that the game and a PUN client use: Hashtable, SendOptions, EventData.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key] { get => key != null && TryGetValue(key, out object v) ? v : null; set => base[key] = value; }
    }

    public struct SendOptions
    {
        public bool Reliability;
        public static readonly SendOptions SendReliable = new SendOptions { Reliability = true };
        public static readonly SendOptions SendUnreliable = new SendOptions();
    }

    public class EventData
    {
        public byte Code;
        public int Sender { get; set; }
        public object CustomData { get; set; }
    }
}

namespace ExitGames.Client.Photon.StructWrapping
{
    /// <summary>
    /// Empty here, while Photon's StructWrapperUtility holds extension methods for reading wrapped
    /// values.
    /// </summary>
    public static class StructWrapperUtility { }
}
