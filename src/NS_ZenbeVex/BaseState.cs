/*
 * Runs one active state at a time. StateMachine holds the current BaseState, passes Unity's
 * Update, FixedUpdate and OnGUI calls to it, and counts how long that state has been active.
 * GoToState always changes state in the same order: the old state's OnExit, then the swap, then a
 * reset of the timer, then the new state's OnEnter. A state reads its elapsed time through its
 * parent machine, so PreInit must link the state to that machine before the state uses
 * m_stateTime.
 */
using NS_ZenbeVex;
using RoR2;
using UnityEngine;
using static NS_ZenbeVex.MainPlugin;
namespace NS_ZenbeVex
{
    public abstract class BaseState
    {
        protected StateMachine m_parent;

        /// <summary>
        /// This property keeps no counter of its own and reads the machine's counter instead. If
        /// PreInit has not set m_parent yet, the property throws a NullReferenceException.
        /// </summary>
        protected float m_stateTime
        {
            get { return m_parent.GetCurrentStateTime(); }
        }

        /// <summary>
        /// Stores the owning machine; m_stateTime depends on this link.
        /// </summary>
        public void PreInit(in StateMachine parent)
        {
            m_parent = parent;
        }

        // Unity Functions
        public abstract void OnEnter();
        public abstract void OnUpdate(); // Essentially Unity's Update()
        public virtual void OnFixedUpdate() { } // Essentially Unity's FixedUpdate()
        public virtual void OnGUI() { } // Esentially Unity's OnGUI()
        public abstract void OnExit();
    }

    public partial class StateMachine
    {
        protected BaseState m_currentState;
        private float m_stateTime = 0f;

        // Unity Functions
        public void Update()
        {
            if (this.GetCurrentState() != null)
            {
                GetCurrentState().OnUpdate();

                // Time advances only after OnUpdate runs. A new state therefore sees 0 during
                // OnEnter and during its first OnUpdate. FixedUpdate and OnGUI never advance the
                // time.
                m_stateTime += Time.deltaTime;
            }
        }
        public void FixedUpdate()
        {
            if (this.GetCurrentState() != null)
            {
                GetCurrentState().OnFixedUpdate();
            }
        }

        public void OnGUI()
        {
            if (this.GetCurrentState() != null)
            {
                GetCurrentState().OnGUI();
            }
        }

        public BaseState GetCurrentState()
        {
            return m_currentState;
        }
        public float GetCurrentStateTime()
        {
            return m_stateTime;
        }

        public void GoToState(BaseState newState, bool bypassInterrupt = false)
        {
            // The base check rejects a state whose runtime type matches the current state's type,
            // so asking for the state already running does nothing: OnExit and OnEnter are not
            // called and the timer is not reset. newState must not be null, because its type is
            // read here.
            if (CanGoToState(newState.GetType(), bypassInterrupt))
            {
                if (GetCurrentState() != null)
                {
                    GetCurrentState().OnExit();
                }

                m_currentState = newState;
                m_stateTime = 0f; // Reset State Time

                // A null newState never gets this far, so the null check only matters for a
                // subclass whose CanGoToState lets such a value through.
                if (GetCurrentState() != null)
                {
                    GetCurrentState().OnEnter();
                }

            }
        }

        public void GoToState(System.Type classType, bool bypassInterrupt = false)
        {
            // InstantiateState creates the instance; the normal transition rules then apply to it.
            GoToState(InstantiateState(classType), bypassInterrupt);
        }

        /// <summary>
        /// Only for subclasses.
        /// </summary>
        protected virtual bool CanGoToState(System.Type classType, bool bypassInterrupt)
        {
            if (GetCurrentState() != null)
            {
                // For example, moving from one instance of a state class to a new instance of the
                // same class is refused.
                if (GetCurrentState().GetType() == classType)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true if current state is the same instance as stateType.
        /// </summary>
        public bool IsInState(System.Type stateType)
        {
            if (GetCurrentState() != null)
            {
                // This compares exact runtime types, so a state derived from stateType does not
                // match here. IsInStateOrSubState accepts derived types as well.
                if (GetCurrentState().GetType() == stateType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// If current state is a state or a sub class of an instance stateType, returns true.
        /// </summary>
        public bool IsInStateOrSubState(System.Type stateType)
        {
            if (GetCurrentState() != null)
            {
                // IsSubclassOf is false when the two types are the same, which is why the equality
                // check is still needed.
                if (GetCurrentState().GetType() == stateType || GetCurrentState().GetType().IsSubclassOf(stateType))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
