// Stand-in for the Discord Game SDK's activity data: plain values the game fills in and the stand-in keeps.
namespace Discord
{
    public enum ActivityPartyPrivacy { Private = 0, Public = 1 }

    public struct Activity
    {
        public string State;
        public string Details;
        public ActivityTimestamps Timestamps;
        public ActivityParty Party;
        public ActivitySecrets Secrets;
        public bool Instance;
        public uint SupportedPlatforms;
    }

    public struct ActivityTimestamps { public long Start; public long End; }

    public struct ActivityParty { public string Id; public ActivityPartySize Size; public ActivityPartyPrivacy Privacy; }

    public struct ActivityPartySize { public int CurrentSize; public int MaxSize; }

    public struct ActivitySecrets { public string Match; public string Join; public string Spectate; }

    public struct User { public long Id; public string Username; }
}
