// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions (not the engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal override void OnEngineAwake() { Messages.Send(this, "Awake", null); }
        internal override void OnEngineEnable() { Messages.Send(this, "OnEnable", null); }
        internal override void OnEngineDisable() { Messages.Send(this, "OnDisable", null); }
        internal override void OnEngineDestroy() { StopAllCoroutines(); Messages.Send(this, "OnDestroy", null); }

        public void Invoke(string methodName, float time)
        {
            Engine.s_Invokes.Add(new Engine.PendingInvoke { m_Target = this, m_Method = methodName, m_Due = Time.time + Math.Max(0f, time) });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = this };
            c.m_Stack.Push(routine);
            m_Coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator e = Messages.Invoke(this, methodName, null) as IEnumerator;
            if (e == null) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return e == null ? null : StartCoroutine(e);
        }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop(); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Frame;
        internal bool m_Done;

        internal void Stop() { m_Done = true; m_Owner.m_Coroutines.Remove(this); }

        // Is the thing this coroutine waits for over? endOfFrame: the frame's end pass is running.
        internal bool Ready(bool endOfFrame)
        {
            object w = m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        internal void Advance()
        {
            m_Frame = Time.frameCount;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                return;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
