// Stand-in for UnityEngine's coroutine types: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An AsyncOperation here always reads as done, with progress 1, so a coroutine that yields
        /// one only waits for the next frame. Unity reports the real state of the load instead.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
    }

    // Runs an iterator (and the iterators it yields) to its next yield, then waits for what was yielded.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        int resumeFrame;
        float resumeTime;
        WWW www;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.root = root;
            this.methodName = methodName;
            stack.Push(root);
        }

        internal bool Ready => Engine.frame >= resumeFrame && Time.time >= resumeTime
            && (www == null || www.Complete()) && (waitFor == null || waitFor.done);

        internal void Advance()
        {
            www = null; waitFor = null; resumeTime = 0;
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { stack.Push(nested); continue; }
                resumeFrame = Engine.inStep ? Engine.frame + 1 : Engine.frame;
                if (yielded is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                else if (yielded is WWW request) www = request;
                else if (yielded is Coroutine c) waitFor = c;
                return;
            }
        }
    }
}
