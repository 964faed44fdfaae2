// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour: plain; the animator holds its current state, and with blank clips each played state is entered on the next frame and counts as complete.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Runs each frame (as Unity's animator does), so it takes part in the frame loop.</summary>
    public class Animator : MonoBehaviour
    {
        private readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        private string m_State;
        private bool m_Entered;

        /// <summary>The controller's behaviour of this type; the blank controller holds one of each type asked for.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (var b in m_Behaviours) if (b is T t) return t;
            var made = ScriptableObject.CreateInstance<T>();
            m_Behaviours.Add(made);
            return made;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (m_State != null && m_Entered)
                foreach (var b in m_Behaviours.ToArray()) b.OnStateExit(this, Info, 0);
            m_State = stateName;
            m_Entered = false;
        }

        private AnimatorStateInfo Info => new AnimatorStateInfo { m_Name = m_State, normalizedTime = m_Entered ? 1f : 0f, length = 0f };

        /// <summary>Held until a transition would use it; the blank controller has none.</summary>
        public void SetTrigger(string name) => m_Triggers.Add(name);
        private readonly HashSet<string> m_Triggers = new HashSet<string>();

        private void Update()
        {
            if (m_State == null) return;
            if (!m_Entered)
            {
                m_Entered = true;
                foreach (var b in m_Behaviours.ToArray()) b.OnStateEnter(this, Info, 0);
                return;
            }
            foreach (var b in m_Behaviours.ToArray()) b.OnStateUpdate(this, Info, 0);
        }
    }
}
