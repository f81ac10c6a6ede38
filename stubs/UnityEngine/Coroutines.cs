// Stand-in for Unity's coroutine and Invoke scheduling: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForFixedUpdate, WaitForEndOfFrame, AsyncOperation, and the scheduler the Engine's frame drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return CheckDone(); }
        }

        // A scene load reports 0.9 until it is activated, as Unity does.
        public float progress
        {
            get { return CheckDone() ? 1f : 0.9f; }
        }

        /// <summary>
        /// The base operation ignores this flag: it is done as soon as done is set. In Unity, a
        /// scene load whose flag is false stays unfinished at progress 0.9 until the flag is set
        /// back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        internal virtual bool CheckDone()
        {
            return done;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            Fixed,
            EndOfFrame,
            Operation,
            Nested
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal WaitKind wait;
        internal int readyFrame;
        internal int readyFixedStep;
        internal long waitSerial;
        internal double resumeTime;
        internal AsyncOperation operation;
        internal Coroutine child;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    internal static class Scheduler
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public double rate;         // < 0: once
            public bool cancelled;
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static long serial;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (!owner.Alive || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            return Begin(owner, routine);
        }

        // The first step runs at once, as in Unity.
        private static Coroutine Begin(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.done)
            {
                return;     // stopped from inside its own step
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            Await(co, co.routine.Current);
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in co.waiters.ToArray())
            {
                if (!w.done && w.wait == Coroutine.WaitKind.Nested && ReferenceEquals(w.child, co))
                {
                    Advance(w);
                }
            }
            co.waiters.Clear();
        }

        private static void Await(Coroutine co, object yielded)
        {
            co.readyFrame = Engine.frameCount + 1;
            co.readyFixedStep = Engine.fixedSteps + 1;
            co.waitSerial = ++serial;
            co.operation = null;
            co.child = null;
            switch (yielded)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.WaitKind.Seconds;
                    co.resumeTime = Engine.gameTime + w.seconds;
                    break;
                case WaitForFixedUpdate _:
                    co.wait = Coroutine.WaitKind.Fixed;
                    break;
                case WaitForEndOfFrame _:
                    co.wait = Coroutine.WaitKind.EndOfFrame;
                    break;
                case AsyncOperation op:
                    co.wait = Coroutine.WaitKind.Operation;
                    co.operation = op;
                    break;
                case Coroutine c:
                    WaitOn(co, c);
                    break;
                case IEnumerator e:
                    WaitOn(co, Begin(co.owner, e));
                    break;
                default:
                    co.wait = Coroutine.WaitKind.NextFrame;     // null and anything else
                    break;
            }
        }

        private static void WaitOn(Coroutine co, Coroutine c)
        {
            if (c.done)
            {
                co.wait = Coroutine.WaitKind.NextFrame;
                return;
            }
            co.wait = Coroutine.WaitKind.Nested;
            co.child = c;
            c.waiters.Add(co);
        }

        private static bool Runnable(Coroutine co)
        {
            if (co.done)
            {
                return false;
            }
            if (!co.owner.Alive)
            {
                co.done = true;
                return false;
            }
            return true;
        }

        // After Update: coroutines waiting on a frame, on time, on an operation or a stopped child,
        // then the Invokes that came due.
        internal static void ResumeFrame()
        {
            int n = running.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = running[i];
                if (!Runnable(co) || Engine.frameCount < co.readyFrame)
                {
                    continue;
                }
                switch (co.wait)
                {
                    case Coroutine.WaitKind.NextFrame:
                        Advance(co);
                        break;
                    case Coroutine.WaitKind.Seconds:
                        if (Engine.gameTime + Engine.Epsilon >= co.resumeTime)
                        {
                            Advance(co);
                        }
                        break;
                    case Coroutine.WaitKind.Operation:
                        if (co.operation.isDone)    // a web request is waited for here
                        {
                            Advance(co);
                        }
                        break;
                    case Coroutine.WaitKind.Nested:
                        if (co.child.done)
                        {
                            Advance(co);
                        }
                        break;
                }
            }
            RunInvokes();
        }

        internal static void ResumeFixed()
        {
            int n = running.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = running[i];
                if (Runnable(co) && co.wait == Coroutine.WaitKind.Fixed && Engine.fixedSteps >= co.readyFixedStep)
                {
                    Advance(co);
                }
            }
        }

        internal static void ResumeEndOfFrame()
        {
            long mark = serial;
            int n = running.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = running[i];
                if (Runnable(co) && co.wait == Coroutine.WaitKind.EndOfFrame && co.waitSerial <= mark)
                {
                    Advance(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, owner))
            {
                routine.done = true;
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner) && ReferenceEquals(co.routine, routine))
                {
                    co.done = true;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo m = Engine.FindMethod(owner.GetType(), methodName, false);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            if (repeatRate == 0f || (repeatRate > 0f && repeatRate < 0.00001f))
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            invokes.Add(new InvokeEntry
            {
                owner = owner,
                name = methodName,
                method = m,
                due = Engine.gameTime + time,
                rate = repeatRate
            });
        }

        // Invokes go on while the object is inactive or the behaviour disabled; they end with the object.
        private static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                InvokeEntry e = invokes[i];
                if (e.cancelled)
                {
                    continue;
                }
                if (!e.owner.Alive)
                {
                    e.cancelled = true;
                    continue;
                }
                if (Engine.gameTime + Engine.Epsilon < e.due)
                {
                    continue;
                }
                if (e.rate > 0)
                {
                    e.due += e.rate;
                }
                else
                {
                    e.cancelled = true;
                }
                Engine.Call(e.owner, e.method, null);
            }
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.name == methodName))
                {
                    e.cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (!e.cancelled && ReferenceEquals(e.owner, owner) && (methodName == null || e.name == methodName))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Compact()
        {
            running.RemoveAll(c => c.done);
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}
