// Stand-in for Unity's coroutine types (YieldInstruction, Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// CustomYieldInstruction, AsyncOperation) — plain, stepped by UnityHost's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // Stand-in hook (no Unity member): a yielded instruction holds its coroutine while this is true.
        internal virtual bool KeepWaiting => false;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Root;
        internal bool m_Done;
        internal int m_LastFrame;
        internal WaitKind m_Kind;
        internal float m_Until;
        internal object m_WaitOn;
        internal Coroutine() { }
        internal override bool KeepWaiting => !m_Done;

        internal enum WaitKind { NextFrame, ScaledTime, Instruction }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }

    // Loading work (a scene or a resource) that UnityHost finishes on a later frame.
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        internal Func<bool> m_Finish;   // runs once per frame until it returns true (then the operation is done)

        public bool isDone => m_IsDone;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        internal override bool KeepWaiting => !m_IsDone;

        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            progress = 1f;
        }
    }
}
