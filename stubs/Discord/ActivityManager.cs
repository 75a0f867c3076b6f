// Stand-in for the Discord Game SDK's activity manager: keeps what the game sends and answers Ok; the join, spectate and
// join-request events come only from the stand-in's Simulate* calls.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum Result { Ok, NotRunning }

    public enum ActivityJoinRequestReply { No, Yes, Ignore }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);
        public delegate void SendRequestReplyHandler(Result result);
        public delegate void ActivityJoinHandler(string secret);
        public delegate void ActivitySpectateHandler(string secret);
        public delegate void ActivityJoinRequestHandler(ref User user);

        public event ActivityJoinHandler OnActivityJoin;
        public event ActivitySpectateHandler OnActivitySpectate;
        public event ActivityJoinRequestHandler OnActivityJoinRequest;

        /// <summary>Stand-in only: the last join-request reply the game sent with SendRequestReply (null until one is sent).</summary>
        public static (long UserId, ActivityJoinRequestReply Reply)? LastRequestReply;

        static readonly Queue<Action<ActivityManager>> simulated = new Queue<Action<ActivityManager>>();
        readonly Discord owner;

        internal ActivityManager(Discord owner) { this.owner = owner; }

        public void RegisterCommand(string command) { }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            Discord.LastActivity = activity;
            owner.Queue(() => callback?.Invoke(Result.Ok));
        }

        public void SendRequestReply(long userId, ActivityJoinRequestReply reply, SendRequestReplyHandler callback)
        {
            LastRequestReply = (userId, reply);
            owner.Queue(() => callback?.Invoke(Result.Ok));
        }

        /// <summary>Stand-in only: a friend joins through the game's invite; OnActivityJoin gets the secret during the next RunCallbacks.</summary>
        public static void SimulateJoin(string secret) => Simulate(m => m.OnActivityJoin?.Invoke(secret));

        /// <summary>Stand-in only: a friend spectates through the invite; OnActivitySpectate gets the secret during the next RunCallbacks.</summary>
        public static void SimulateSpectate(string secret) => Simulate(m => m.OnActivitySpectate?.Invoke(secret));

        /// <summary>Stand-in only: a user asks to join; OnActivityJoinRequest gets them during the next RunCallbacks.</summary>
        public static void SimulateJoinRequest(User user) => Simulate(m => m.OnActivityJoinRequest?.Invoke(ref user));

        static void Simulate(Action<ActivityManager> raise) { lock (simulated) simulated.Enqueue(raise); }

        internal void TakeSimulated()
        {
            lock (simulated) while (simulated.Count > 0) { var raise = simulated.Dequeue(); owner.Queue(() => raise(this)); }
        }
    }
}
