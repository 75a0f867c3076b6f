// Stand-in for the Discord Game SDK's core object: the Discord client app is not running here, so it connects to nothing and
// only queues the SDK's callbacks and events until RunCallbacks delivers them, as the SDK does.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum CreateFlags : ulong { Default = 0, NoRequireDiscord = 1 }

    public enum LogLevel { Error = 1, Warn, Info, Debug }

    public delegate void SetLogHookHandler(LogLevel level, string message);

    public class Discord : IDisposable
    {
        /// <summary>Stand-in only: the last activity the game sent with UpdateActivity (null until one is sent).</summary>
        public static Activity? LastActivity;

        readonly ActivityManager activityManager;
        readonly Queue<Action> pending = new Queue<Action>();
        bool disposed;

        public Discord(long clientId, ulong flags) { activityManager = new ActivityManager(this); }

        // Nothing here ever has anything to report, so the hook is never called.
        public void SetLogHook(LogLevel minLevel, SetLogHookHandler callback) { }

        public ActivityManager GetActivityManager() => activityManager;

        internal void Queue(Action callback) { lock (pending) pending.Enqueue(callback); }

        public void RunCallbacks()
        {
            if (disposed) return;
            activityManager.TakeSimulated();
            int count;
            lock (pending) count = pending.Count;
            for (int i = 0; i < count; i++)
            {
                Action callback;
                lock (pending) callback = pending.Dequeue();
                callback();
            }
        }

        public void Dispose() { disposed = true; lock (pending) pending.Clear(); }
    }
}
