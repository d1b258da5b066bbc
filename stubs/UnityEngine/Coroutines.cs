// A stand-in for the Unity engine: coroutines and the yield instructions that the game uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    /// <summary>A running routine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private int _yieldFrame;
        private float _resumeAt;
        private Func<bool> _until;
        private Coroutine _waitFor;
        internal bool done;

        internal Coroutine(IEnumerator routine) => _stack.Push(routine);

        internal void Step(bool first)
        {
            if (done) return;
            try
            {
                if (!first && (Time.frameCount <= _yieldFrame || Time.time + 1e-4f < _resumeAt ||
                               _until != null && !_until() || _waitFor != null && !_waitFor.done))
                    return;
                _resumeAt = 0;
                _until = null;
                _waitFor = null;
                while (_stack.Count > 0)
                {
                    var top = _stack.Peek();
                    if (!top.MoveNext())
                    {
                        _stack.Pop();
                        continue;
                    }

                    if (top.Current is IEnumerator nested)
                    {
                        _stack.Push(nested);
                        continue;
                    }

                    _yieldFrame = Time.frameCount;
                    if (top.Current is WaitForSeconds wait) _resumeAt = Time.time + wait.seconds;
                    _until = (top.Current as WaitUntil)?.predicate;
                    _waitFor = top.Current as Coroutine;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log($"{e.GetType().Name} in a coroutine: {e.Message}");
            }

            done = true;
        }
    }
}
