/*
 * Counts down from a maximum time while running, advanced by the deltaTime the caller passes to
 * Update. The timer moves through Uninitialised, Idle, Running and Completed: SetMaxTime makes it
 * Idle, Restart refills the time and makes it Running, and reaching zero through Update or Elapse
 * makes it Completed. m_OnUpdate fires on each running tick, m_OnElapsed fires on completion and
 * m_OnRestarted fires on each restart. A looping timer restarts itself straight after m_OnElapsed
 * fires.
 */
using System;
using UnityEngine;
using static NS_ZenbeVex.MainPlugin;

namespace NS_ZenbeVex
{
    public class Timer
    {
        // Variables
        private float m_currentTime;
        private float m_maxTime;
        private ETimerState m_timerState;
        private bool m_looping;

        public Action m_OnElapsed;
        public Action m_OnRestarted;
        public Action m_OnUpdate;

        // Constructor
        public Timer(Action onElapsed = null, Action onRestarted = null, Action onUpdate = null, bool looping = false)
        {
            // This constructor sets no max time, so the state stays at the enum default,
            // Uninitialised. Restart refuses to start until SetMaxTime is called.
            m_OnElapsed += onElapsed;
            m_OnRestarted += onRestarted;
            m_OnUpdate += onUpdate;
            m_looping = looping;
        }

        public Timer(float maxTime, Action onElapsed = null, Action onRestarted = null, Action onUpdate = null, bool looping = false)
        {
            SetMaxTime(maxTime);
            m_timerState = ETimerState.Idle;
            m_OnElapsed += onElapsed;
            m_OnRestarted += onRestarted;
            m_OnUpdate += onUpdate;
            m_looping = looping;
        }
        //End

        // Methods
        public void Restart()
        {
            // Restart is the only way to start the timer; Unpause only resumes an Idle timer.
            if (m_timerState == ETimerState.Uninitialised)
            {
                DebugLog("Can't start time, its uninitialised");
                return;
            }
            m_timerState = ETimerState.Running;
            // The time counts down from the maximum, so current time is the time left. Restart
            // also works from Completed, and it resets a timer that is already running.
            m_currentTime = m_maxTime;
            if (m_OnRestarted != null)
            {
                m_OnRestarted();
            }
        }

        public void SetPaused(bool paused)
        {
            if (paused)
            {
                Pause();
            }
            else
            {
                Unpause();
            }
        }

        public void Pause()
        {
            // Pause and Unpause only switch between Running and Idle; a Completed or Uninitialised
            // timer is left as it is.
            if (m_timerState == ETimerState.Running)
            {
                m_timerState = ETimerState.Idle;
            }
        }

        public void Unpause()
        {
            if (m_timerState == ETimerState.Idle)
            {
                m_timerState = ETimerState.Running;
            }
        }

        public void SetMaxTime(float maxTime)
        {
            m_maxTime = maxTime;
            if (m_timerState == ETimerState.Uninitialised)
            {
                m_timerState = ETimerState.Idle;
            }
        }

        public float GetMaxTime()
        {
            return m_maxTime;
        }

        public void AddCurrentTime(float amount)
        {
            // The time is clamped to the range 0 to the max, so adding more than remains stops at
            // the maximum. Reaching 0 this way does not fire m_OnElapsed until the next Update
            // while running.
            SetCurrentTime(m_currentTime + amount);
        }

        private void SetCurrentTime(float amount)
        {
            m_currentTime = amount;
            m_currentTime = Mathf.Clamp(m_currentTime, 0f, m_maxTime);
        }

        public void Elapse()
        {
            if (m_timerState == ETimerState.Running)
            {
                // Elapse only acts while running and sets the time to 0 before m_OnElapsed fires.
                // On a looping timer, the handlers see the Completed state before Restart refills
                // the time and calls m_OnRestarted.
                SetCurrentTime(0f);
                m_timerState = ETimerState.Completed;
                if (m_OnElapsed != null)
                {
                    m_OnElapsed();
                }
                if (m_looping)
                {
                    this.Restart();
                }
            }
        }

        public float GetRatio()
        {
            // A zero max time gives a ratio of 0 instead of dividing by zero.
            if (Mathf.Approximately(m_maxTime, 0f))
            {
                return 0f;
            }
            // This is the fraction of time remaining. With a max of 4 and 1 left, it gives 0.25,
            // and GetRatioInverse gives 0.75 elapsed.
            return m_currentTime / m_maxTime;
        }

        public float GetRatioInverse()
        {
            return 1f - GetRatio();
        }

        public void Update(float deltaTime)
        {
            if (m_timerState == ETimerState.Running)
            {
                // m_OnUpdate fires on the tick that reaches zero, before Elapse runs, so it sees
                // the time at 0 while the state is still Running.
                m_currentTime = Mathf.Clamp(m_currentTime - deltaTime, 0f, m_maxTime);
                if (m_OnUpdate != null)
                {
                    m_OnUpdate();
                }
                if (m_currentTime <= 0f)
                {
                    this.Elapse();
                }
            }
        }

        public bool IsRunning()
        {
            return m_timerState == ETimerState.Running;
        }

        public bool HasElapsed()
        {
            return m_timerState == ETimerState.Completed;
        }

        // Enum
        public enum ETimerState : int
        {
            Uninitialised = 0,
            Idle = 1,
            Running = 2,
            Completed = 3
        }
    }
}
