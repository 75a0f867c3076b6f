/*
 * Runs an action once after a delay given in seconds, using a one-shot System.Timers.Timer, so the
 * action runs on a thread-pool thread rather than Unity's main thread.
 */
using System.Timers;
using System;

namespace Platforms.Internal
{
    internal class DelayedTask
    {
        Timer timer;
        Action DelayedAction;

        internal DelayedTask(float seconds, Action action)
        {
            // Converts seconds to milliseconds, so 0.5 gives 500.
            var timePeriod = seconds * 1000;
            timer = new Timer();
            timer.Interval = timePeriod;
            timer.AutoReset = false;
            timer.Elapsed += Elapsed;
            DelayedAction = action;
            timer.Start();
        }

        private void Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Stop();
            timer.Dispose();
            DelayedAction.Invoke();
        }
    }
}
