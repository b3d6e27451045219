// Stand-in for Unity's coroutine types (YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame) and the scheduler that resumes coroutines and fires Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every started coroutine in one shared list and steps it through its IEnumerator: Start
    /// runs it up to its first yield, SetWait turns the yielded value into a wait kind and a resume
    /// frame, and the engine's frame calls RunFrame after Update and RunEndOfFrame after LateUpdate
    /// to resume the ones that are ready. A coroutine that yields another coroutine joins that
    /// one's waiter list and is stepped from Finish when it ends. Invoke entries live in a second
    /// list that RunInvokes fires. Stopping only sets done or cancelled flags, and each list is
    /// pruned after its pass.
    /// </summary>
    public class YieldInstruction
    {
    }

    // A running coroutine; yielding it waits until it ends.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;   // set when started by name (StopCoroutine(name) stops it)
        internal bool done;
        internal WaitKind kind;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine awaited;
        internal WWW www;
        internal List<Coroutine> waiters;

        internal Coroutine()
        {
        }
    }

    // Waits this many seconds of game time (scaled by Time.timeScale).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Resumes after LateUpdate, at the end of the frame.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame()
        {
        }
    }

    internal enum WaitKind
    {
        NextFrame, Seconds, EndOfFrame, Coroutine, Www
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float rate;    // <= 0: once
            internal bool cancelled;
        }

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            GameObject go = owner.owner;
            // An inactive or destroyed owner gives null with nothing logged in this stub, unlike
            // Unity, which logs an error when a coroutine is started on an inactive object.
            if (owner.destroyed || owner.dying || (object)go == null || go.destroyed || go.dying || !go.activeSelf)
                return null;
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.methodName = methodName;
            running.Add(co);
            Step(co);
            return co;
        }

        static bool OwnerAlive(Coroutine co)
        {
            MonoBehaviour mb = co.owner;
            return !mb.destroyed && !mb.dying && !mb.owner.destroyed && mb.owner.activeSelf;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.done)
                    return;
                bool moved;
                Engine.callbackDepth++;
                try
                {
                    moved = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.ReportException(e, co.owner, co.methodName ?? co.routine.GetType().Name);
                    Finish(co);
                    return;
                }
                finally
                {
                    Engine.callbackDepth--;
                }
                if (co.done)
                    return;   // stopped while it ran
                if (!moved)
                {
                    Finish(co);
                    return;
                }
                object yielded = co.routine.Current;
                Coroutine other = yielded as Coroutine;
                if (other != null && other != co)
                {
                    if (other.done)
                        continue;
                    co.kind = WaitKind.Coroutine;
                    co.awaited = other;
                    if (other.waiters == null)
                        other.waiters = new List<Coroutine>();
                    other.waiters.Add(co);
                    return;
                }
                SetWait(co, yielded);
                return;
            }
        }

        static void SetWait(Coroutine co, object yielded)
        {
            co.awaited = null;
            co.www = null;
            co.resumeFrame = Engine.frameCount + 1;
            if (yielded is WaitForSeconds)
            {
                co.kind = WaitKind.Seconds;
                co.resumeTime = Engine.time + ((WaitForSeconds)yielded).seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                co.kind = WaitKind.EndOfFrame;
                if (Engine.beforeEndOfFrame)
                    co.resumeFrame = Engine.frameCount;
            }
            else if (yielded is WWW)
            {
                co.kind = WaitKind.Www;
                co.www = (WWW)yielded;
            }
            else
            {
                co.kind = WaitKind.NextFrame;   // null, 0 or anything else
            }
        }

        // The routine ended (or threw): coroutines waiting for it go on at once.
        static void Finish(Coroutine co)
        {
            co.done = true;
            List<Coroutine> waiters = co.waiters;
            co.waiters = null;
            if (waiters == null)
                return;
            foreach (Coroutine w in waiters)
            {
                if (!w.done && w.kind == WaitKind.Coroutine && w.awaited == co && OwnerAlive(w))
                {
                    w.awaited = null;
                    Step(w);
                }
            }
        }

        // The coroutine pass of the frame, after Update.
        internal static void RunFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                    continue;
                if (!OwnerAlive(co))
                {
                    co.done = true;
                    continue;
                }
                bool ready = false;
                switch (co.kind)
                {
                    case WaitKind.NextFrame:
                        ready = Engine.frameCount >= co.resumeFrame;
                        break;
                    case WaitKind.Seconds:
                        ready = Engine.frameCount >= co.resumeFrame && Engine.time + 1e-5 >= co.resumeTime;
                        break;
                    case WaitKind.Www:
                        ready = Engine.frameCount >= co.resumeFrame && co.www.isDone;
                        break;
                }
                if (ready)
                    Step(co);
            }
            running.RemoveAll(c => c.done);
        }

        // After LateUpdate: the coroutines waiting for the end of this frame.
        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.kind != WaitKind.EndOfFrame || Engine.frameCount < co.resumeFrame)
                    continue;
                if (!OwnerAlive(co))
                {
                    co.done = true;
                    continue;
                }
                Step(co);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopNamed(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner) && co.methodName == methodName)
                    co.done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner))
                    co.done = true;
            }
        }

        // A destroyed behaviour: its coroutines and Invokes stop.
        internal static void Forget(MonoBehaviour owner)
        {
            StopAll(owner);
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.owner, owner))
                    e.cancelled = true;
            }
        }

        // ---- Invoke ----

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.owner, owner) && e.methodName == methodName)
                    e.cancelled = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.methodName = methodName;
            e.due = Engine.time + time;
            e.rate = repeatRate;
            invokes.Add(e);
        }

        // Fires the due Invokes (their objects may be inactive: Invoke goes on, as in Unity).
        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled)
                    continue;
                if (e.owner.destroyed || e.owner.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (Engine.time + 1e-5 < e.due)
                    continue;
                if (e.rate > 0f)
                    e.due += e.rate;
                else
                    e.cancelled = true;
                MethodInfo method = null;
                foreach (MethodInfo m in Messages.Find(e.owner.GetType(), e.methodName))
                {
                    if (m.GetParameters().Length == 0)
                    {
                        method = m;
                        break;
                    }
                }
                // A method that is missing or takes parameters is skipped silently in this stub,
                // unlike Unity, which logs an error when an Invoke's method cannot be called.
                if (method != null)
                    Messages.Invoke(e.owner, method, null);
            }
            invokes.RemoveAll(x => x.cancelled);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running)
                co.done = true;
            running.Clear();
            invokes.Clear();
        }
    }
}
