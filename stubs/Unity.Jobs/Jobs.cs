// Stand-in for Unity's job system handle: a scheduled job runs when its handle is completed (the
// stand-in has no worker threads). Copies of a handle share the job, so completing any copy runs it once.
using System;

namespace Unity.Jobs
{
    public partial struct JobHandle
    {
        private sealed class Job
        {
            public Action work;
            public bool done;
        }

        private Job m_job;

        // The stand-in's scheduling of a job (e.g. by MusicController)
        internal static JobHandle Schedule(Action work) => new JobHandle { m_job = new Job { work = work } };


        public void Complete()
        {
            if (m_job == null || m_job.done) return;
            m_job.done = true;
            m_job.work();
        }
    }
}
