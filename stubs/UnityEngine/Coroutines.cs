// Stand-in for the game engine's coroutines and yield instructions (not the real engine): iterators
// stepped frame by frame by the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines as stacks of iterators. Start steps a new one at once up to its first yield.
    /// If the object is destroyed, inactive or an asset, it logs an error instead and returns a
    /// coroutine already done. Step records what the yield waits for and runs yielded iterators
    /// inline. Resume, given a phase, ends coroutines whose owner is destroyed or inactive, steps
    /// those Ready for that phase, and drops the finished ones. Stop only marks coroutines done, so
    /// they leave the list at the next Resume.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Game time: scaled by Time.timeScale.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal object waitOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal long yieldTick;
        internal bool done;
    }

    internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Until }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            if (owner.destroyed || owner.go.destroyed || !owner.go.activeInHierarchy || owner.go.IsAsset)
            {
                Debug.LogError("Coroutine not started: the game object '" + owner.name + "' is inactive");
                co.done = true;
                return co;
            }
            running.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                co.waitOn = y;
                co.yieldFrame = Engine.CurrentFrame;
                co.yieldTick = Engine.tick;
                switch (y)
                {
                    case WaitForSeconds w:
                        co.wait = Wait.Seconds;
                        co.resumeAt = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Wait.Fixed;
                        return;
                    case Coroutine _:
                    case WWW _:
                    case AsyncOperation _:
                        co.wait = Wait.Until;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.wait = Wait.Frame;
                        return;
                }
            }
        }

        static bool Ready(Coroutine co, Wait phase)
        {
            switch (co.wait)
            {
                case Wait.Frame:
                    return phase == Wait.Frame && Engine.frameCount > co.yieldFrame;
                case Wait.Seconds:
                    return phase == Wait.Frame && Engine.frameCount > co.yieldFrame && Time.time >= co.resumeAt;
                case Wait.EndOfFrame:
                    return phase == Wait.EndOfFrame && co.yieldTick < Engine.tick;
                case Wait.Fixed:
                    return phase == Wait.Fixed && co.yieldTick < Engine.tick;
                default:
                    if (phase != Wait.Frame || co.yieldTick >= Engine.tick) return false;
                    switch (co.waitOn)
                    {
                        case Coroutine c: return c.done;
                        case WWW w: return w.isDone;
                        case AsyncOperation a: return a.isDone;
                        default: return true;
                    }
            }
        }

        internal static void Resume(Wait phase)
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co, phase)) Step(co);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in running.ToList())
            {
                if (ReferenceEquals(co.owner, owner) && which(co)) co.done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

        internal static void Clear()
        {
            running.Clear();
        }
    }
}
