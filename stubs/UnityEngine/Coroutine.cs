// Stand-ins for Unity's coroutine and yield-instruction types; UnityStandIn.Engine resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingFor;
        int yieldFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { done = true; stack.Clear(); }

        internal bool ReadyToResume(bool endOfFrame) {
            if (waitingFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || UnityStandIn.Engine.FramesRun <= yieldFrame) return false;
            switch (waitingFor) {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Advance() {
            while (stack.Count > 0 && !done) {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                object y = top.Current;
                yieldFrame = UnityStandIn.Engine.FramesRun;
                waitingFor = y;
                switch (y) {
                    case CustomYieldInstruction c: if (c.keepWaiting) return; continue;
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                    case Coroutine c when c.done: continue;
                    case AsyncOperation op when op.isDone: continue;
                    default: return;
                }
            }
            done = true;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting {
            get {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Finish() {
            progress = 1;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
