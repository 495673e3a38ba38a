// Stand-in for the engine's (Unity's) MonoBehaviour: Invoke by name on scaled time, coroutines (WaitForSeconds, AsyncOperation, null, nested).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<(string method, float due)> invokes = new List<(string, float)>();
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

        public void Invoke(string method, float time) => invokes.Add((method, Time.time + time));
        public void CancelInvoke(string method) => invokes.RemoveAll(i => i.method == method);
        public bool IsInvoking(string method) => invokes.Exists(i => i.method == method);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub starts and steps the coroutine even when its object is inactive, while
            // Unity logs an error and does not run it.
            var co = new Coroutine(routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; coroutines.Clear(); }

        internal override void Deactivate()
        {
            base.Deactivate();
            if (!gameObject.activeInHierarchy) StopAllCoroutines();
        }

        /// <summary>Runs the invokes that are due, in due order.</summary>
        internal void RunInvokes()
        {
            while (true)
            {
                int best = -1;
                for (int i = 0; i < invokes.Count; i++)
                    if (invokes[i].due <= Time.time + 1e-6f && (best < 0 || invokes[i].due < invokes[best].due)) best = i;
                if (best < 0 || destroyed) return;
                var inv = invokes[best];
                invokes.RemoveAt(best);
                Engine.Invoke(this, inv.method, null);
            }
        }

        internal void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (destroyed || !gameObject.activeInHierarchy) return;
                if (!co.done) co.Advance();
                if (co.done) coroutines.Remove(co);
            }
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float waitUntil;
        internal bool done;
        internal Coroutine(IEnumerator routine) { stack.Push(routine); }

        bool Waiting()
        {
            switch (waitingFor)
            {
                case float t: return Time.time < t;
                case AsyncOperation ao: return !ao.isDone;
                case Coroutine c: return !c.done;
                default: return false;
            }
        }

        /// <summary>Runs the routine to its next yield, unless what it waits for is not over.</summary>
        internal void Advance()
        {
            if (done || Waiting()) return;
            waitingFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: waitingFor = waitUntil = Time.time + w.seconds; return;
                    case IEnumerator inner: stack.Push(inner); continue;
                    case AsyncOperation ao: waitingFor = ao; return;
                    case Coroutine c: waitingFor = c; return;
                    default: return;
                }
            }
            done = true;
        }
    }
}
