/*
 * Holds what every worker state shares: the owning machine, the worker it drives and the enum tag
 * that IsTypeOf compares against to identify the state.
 */
using UnityEngine;
using DG.Tweening;


namespace CollectLogic.Fsm
{
    public class WorkerStateBase : FsmState
    {
        public WorkerMachine mMachine;
        public CollectWorkerBase mWorker;
        public WorkerState mState;
        public WorkerStateBase(WorkerMachine machine, CollectWorkerBase worker, WorkerState state)
        {
            mMachine = machine;
            mWorker = worker;
            mState = state;

        }

        public bool IsTypeOf(WorkerState state)
        {
            return mState == state;
        }
    }
}
