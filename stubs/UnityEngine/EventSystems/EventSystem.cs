// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the scene's event system object. The Host plays its
// part, calling the handler interfaces of the objects it points at: a handler it sends runs in the next frame, before
// the scripts' Update, where the engine's event system runs first.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly Queue<Action> pending = new Queue<Action>();

        /// <summary>Runs a handler in the next frame, before Update.</summary>
        public static void Send(Action handler) => pending.Enqueue(handler);

        internal static void Process()
        {
            while (pending.Count > 0)
            {
                try { pending.Dequeue()(); }
                catch (Exception ex) { Debug.LogException(ex is System.Reflection.TargetInvocationException t ? t.InnerException : ex); }
            }
        }
    }
}
