// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds(Realtime), WaitUntil, WaitWhile,
// WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation, resumed by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal readonly string MethodName;
        internal object Waiting;
        internal bool Done;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner; Root = routine; Stack.Push(routine);
            string n = routine.GetType().Name;
            MethodName = n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;
        }

        internal void Wait(object y)
        {
            Waiting = y;
            if (y is WaitForSeconds w) resumeAt = Time.time + w.Seconds;
        }

        internal bool Ready()
        {
            switch (Waiting)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.Done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        float until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < until;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() { progress = 1f; isDone = true; }
    }
}
