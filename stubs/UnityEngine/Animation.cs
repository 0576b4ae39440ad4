// Stand-in for Unity's animation (not the engine): curves evaluated from their keys, legacy Animation clips that run
// for their length, and an Animator that is a small state machine driven by triggers and state lengths. Nothing moves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Between two keys: a straight line.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float s = (t - a.time) / dt;
                return a.value + (b.value - a.value) * s;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public class AnimationState
    {
        public AnimationClip clip;
        public float time;
        internal bool m_Playing;
        internal float length { get { return clip.length; } }
        public float normalizedTime { get { return clip.length > 0 ? time / clip.length : 1f; } set { time = value * clip.length; } }
    }

    // Legacy Animation: a played clip runs in scaled time until its length is reached.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        public bool playAutomatically = true;
        public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;
        Dictionary<string, AnimationState> m_States;

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip c in clips.Concat(new[] { clip })) if (c != null) m_States[c.name] = new AnimationState { clip = c };
                }
                return m_States;
            }
        }
        public AnimationState this[string name] { get { return States.TryGetValue(name, out AnimationState s) ? s : null; } }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
        public bool isPlaying { get { return States.Values.Any(s => s.m_Playing); } }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            if (st == null) return false;
            foreach (AnimationState s in States.Values) s.m_Playing = false;
            st.m_Playing = true;
            st.time = 0;
            return true;
        }
        public void Stop() { foreach (AnimationState s in States.Values) { s.m_Playing = false; s.time = 0; } }
        public void Rewind() { foreach (AnimationState s in States.Values) s.time = 0; }

        internal override void OnEngineEnable() { if (playAutomatically) Play(); }
        internal override void OnEngineFrame()
        {
            if (!enabled) return;
            foreach (AnimationState s in States.Values.Where(s => s.m_Playing))
            {
                s.time += Time.deltaTime;
                // Every clip stops and holds its last time once its length is reached, since there
                // is no wrap mode here. In Unity, a clip whose wrap mode is Loop starts over
                // instead.
                if (s.time >= s.length) { s.time = s.length; s.m_Playing = false; }
            }
        }
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    /// <summary>
    /// Only enter, update and exit are called here. Unity's StateMachineBehaviour also has
    /// OnStateMove, OnStateIK and the state machine enter and exit callbacks.
    /// </summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Length, m_Time;
        public int shortNameHash { get { return Animator.StringToHash(m_Name); } }
        public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }
    }

    // Built by the host: the first state added is the default state. A transition with a null 'from' is from any state.
    public class RuntimeAnimatorController : Object
    {
        internal class State { public AnimationClip m_Clip; public StateMachineBehaviour[] m_Behaviours; public State m_Exit; }
        internal class Transition { public State m_From, m_To; public int m_Trigger; }
        internal List<State> m_States = new List<State>();
        internal List<Transition> m_Transitions = new List<Transition>();

        public AnimationClip[] animationClips { get { return m_States.Select(s => s.m_Clip).ToArray(); } }
        internal State Find(string name)
        {
            State s = m_States.FirstOrDefault(x => x.m_Clip.name == name);
            if (s == null) throw new ArgumentException("No state '" + name + "' in controller '" + this.name + "'");
            return s;
        }
        internal State Find(int hash) { return m_States.FirstOrDefault(s => Animator.StringToHash(s.m_Clip.name) == hash || Animator.StringToHash("Base Layer." + s.m_Clip.name) == hash); }

        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            m_States.Add(new State { m_Clip = new AnimationClip(name, length), m_Behaviours = behaviours });
        }
        public void AddTransition(string fromState, string trigger, string toState)
        {
            m_Transitions.Add(new Transition { m_From = fromState == null ? null : Find(fromState), m_To = Find(toState), m_Trigger = Animator.StringToHash(trigger) });
        }
        // When 'fromState' has run for its length it moves on to 'toState'.
        public void SetExitTransition(string fromState, string toState) { Find(fromState).m_Exit = Find(toState); }
    }

    // Each update: the state's time advances, one transition may fire (any-state and trigger transitions first, then the
    // exit-time one), new state OnStateEnter then old state OnStateExit (as in Unity), then OnStateUpdate of the current
    // state. Disabling the Animator resets it: it starts over in the default state with its triggers cleared.
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
        public float speed = 1f;
        RuntimeAnimatorController.State m_State;
        float m_Time;
        bool m_Entered;
        HashSet<int> m_Triggers = new HashSet<int>();
        Dictionary<StateMachineBehaviour, StateMachineBehaviour> m_Behaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { if (value != m_Controller) { m_Controller = value; m_Behaviours.Clear(); ResetState(); } }
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); }

        /// <summary>
        /// The layer argument is ignored, since there is only one layer, and the old state's
        /// OnStateExit runs inside this call. In Unity, Play takes effect on the animator's next
        /// update, where the exit and enter callbacks run.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            RuntimeAnimatorController.State s = m_Controller == null ? null : m_Controller.Find(stateNameHash);
            if (s == null) { Debug.LogWarning("Animator.Play: state " + stateNameHash + " not found"); return; }
            if (s != m_State || !m_Entered)
            {
                if (m_Entered) Call(m_State, 2);
                m_State = s;
                m_Entered = false;
            }
            m_Time = normalizedTime * s.m_Clip.length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            RuntimeAnimatorController.State s = m_State ?? (m_Controller != null && m_Controller.m_States.Count > 0 ? m_Controller.m_States[0] : null);
            return s == null ? new AnimatorStateInfo { m_Name = "" } : new AnimatorStateInfo { m_Name = s.m_Clip.name, m_Length = s.m_Clip.length, m_Time = m_Time };
        }

        void ResetState() { m_State = null; m_Entered = false; m_Time = 0; m_Triggers.Clear(); }
        internal override void OnEngineDisable() { ResetState(); }

        // what: 0 enter, 1 update, 2 exit
        void Call(RuntimeAnimatorController.State s, int what)
        {
            AnimatorStateInfo info = new AnimatorStateInfo { m_Name = s.m_Clip.name, m_Length = s.m_Clip.length, m_Time = m_Time };
            foreach (StateMachineBehaviour b in s.m_Behaviours)
            {
                if (b == null) continue;
                if (!m_Behaviours.TryGetValue(b, out StateMachineBehaviour mine)) m_Behaviours[b] = mine = Instantiate(b);
                try
                {
                    if (what == 0) mine.OnStateEnter(this, info, 0);
                    else if (what == 1) mine.OnStateUpdate(this, info, 0);
                    else mine.OnStateExit(this, info, 0);
                }
                catch (Exception e) { Debug.LogException(e); }
                if (!this || !isActiveAndEnabled) return;
            }
        }

        void Go(RuntimeAnimatorController.State to, float time)
        {
            RuntimeAnimatorController.State from = m_State;
            m_State = to;
            m_Time = time;
            m_Entered = true;
            Call(to, 0);
            if (this && isActiveAndEnabled && from != null) Call(from, 2);
        }

        public void Update(float deltaTime)
        {
            if (m_Controller == null || m_Controller.m_States.Count == 0) return;
            if (m_State == null) m_State = m_Controller.m_States[0];
            if (!m_Entered) { m_Entered = true; Call(m_State, 0); if (!this || !isActiveAndEnabled) return; }
            m_Time += deltaTime * speed;
            RuntimeAnimatorController.Transition t = m_Controller.m_Transitions.FirstOrDefault(x => x.m_From == null && m_Triggers.Contains(x.m_Trigger))
                ?? m_Controller.m_Transitions.FirstOrDefault(x => x.m_From == m_State && m_Triggers.Contains(x.m_Trigger));
            if (t != null) { m_Triggers.Remove(t.m_Trigger); Go(t.m_To, 0); }
            else if (m_State.m_Exit != null && m_Time >= m_State.m_Clip.length) Go(m_State.m_Exit, m_Time - m_State.m_Clip.length);
            if (this && isActiveAndEnabled) Call(m_State, 1);
        }

        internal override void OnEngineFrame()
        {
            if (enabled) Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }
}
