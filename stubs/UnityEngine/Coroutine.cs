// Stand-in for Unity's coroutines : a Coroutine handle and the scheduler that steps them from the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutines.Wait wait;
        internal int frame;          // first frame it may resume in
        internal double until;       // scaled time it may resume at
        internal long fixedStep;     // fixed step after which it may resume
        internal Coroutine waitFor;
        internal AsyncOperation operation;

        internal Coroutine()
        {
        }
    }

    internal static partial class Coroutines
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            Operation
        }

        internal static readonly List<Coroutine> active = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            active.Add(co);
            Step(co);
            return co;
        }

        public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in active.ToArray())
            {
                if (co.owner == (object)owner && !co.done && which(co))
                {
                    Finish(co);
                }
            }
        }

        public static void StopAllOn(GameObject go)
        {
            foreach (Coroutine co in active.ToArray())
            {
                if (!co.done && co.owner.gameObjectRef == go)
                {
                    Finish(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            if (co.done)
            {
                return;
            }
            co.done = true;
            co.stack.Clear();
            foreach (Coroutine waiting in active.ToArray())
            {
                if (!waiting.done && waiting.wait == Wait.Coroutine && waiting.waitFor == co)
                {
                    Resume(waiting);
                }
            }
        }

        // Runs the coroutine until its next yield and records what it waits on.
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                SetWait(co, y);
                return;
            }
        }

        private static void SetWait(Coroutine co, object y)
        {
            // Between frames is the start of the next one (where Unity runs input callbacks): a frame wait ends after it.
            co.frame = Time.frameCount + (Engine.inFrame ? 1 : 2);
            co.waitFor = null;
            co.operation = null;
            switch (y)
            {
                case WaitForSeconds s:
                    co.wait = Wait.Seconds;
                    co.until = Time.timeAsDouble + s.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.wait = Wait.EndOfFrame;
                    co.frame = Engine.inFrame && !Engine.pastEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                    break;
                case WaitForFixedUpdate _:
                    co.wait = Wait.FixedUpdate;
                    co.fixedStep = Engine.fixedStepCount;
                    break;
                case Coroutine other:
                    if (other.done)
                    {
                        co.wait = Wait.NextFrame;
                    }
                    else
                    {
                        co.wait = Wait.Coroutine;
                        co.waitFor = other;
                    }
                    break;
                case AsyncOperation op:
                    co.wait = Wait.Operation;
                    co.operation = op;
                    break;
                default:
                    co.wait = Wait.NextFrame;
                    break;
            }
        }

        private static void Resume(Coroutine co)
        {
            if (co.done)
            {
                return;
            }
            if (!co.owner || !co.owner.gameObjectRef.activeInHierarchy)
            {
                Finish(co);
                return;
            }
            Step(co);
        }

        // After Update: coroutines waiting on a frame, seconds, another coroutine or an operation.
        public static void RunFrame()
        {
            int frame = Time.frameCount;
            foreach (Coroutine co in active.ToArray())
            {
                if (co.done || frame < co.frame)
                {
                    continue;
                }
                bool ready = co.wait == Wait.NextFrame
                    || (co.wait == Wait.Seconds && Time.timeAsDouble >= co.until - 1e-6)
                    || (co.wait == Wait.Operation && co.operation.isDone);
                if (ready)
                {
                    Resume(co);
                }
            }
        }

        public static void RunEndOfFrame()
        {
            int frame = Time.frameCount;
            foreach (Coroutine co in active.ToArray())
            {
                if (!co.done && co.wait == Wait.EndOfFrame && frame >= co.frame)
                {
                    Resume(co);
                }
            }
        }

        public static void RunAfterFixedStep()
        {
            long step = Engine.fixedStepCount;
            foreach (Coroutine co in active.ToArray())
            {
                if (!co.done && co.wait == Wait.FixedUpdate && step > co.fixedStep)
                {
                    Resume(co);
                }
            }
        }

        public static void Compact()
        {
            active.RemoveAll(c => c.done);
        }
    }
}
