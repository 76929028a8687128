/*
 * Parks the pig at the start of mPigFirstFragment, facing the start of the path's first fragment,
 * and plays idle once on the first Update. This state never changes state by itself.
 */
using UnityEngine;

namespace CollectLogic.Fsm
{
    public class WorkerStatePigToolReady : WorkerStateBase
    {
        public CollectWorkerPigCart mPigCart;
        public bool isBorn;
        public WorkerStatePigToolReady(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.ePigCartToolReady)
        {
            mPigCart = (CollectWorkerPigCart)machine.mWorker;
        }

        public override void OnEnter(params object[] pParas)
        {
            mPigCart.mPigObj.transform.position = mPigCart.mOnPath.mPigFirstFragment.mBeginNode;
            mPigCart.TurnPigDir(mPigCart.mOnPath.GetFirstFragment().mBeginNode);
            isBorn = false;
        }

        public override void Update(float pDeltaTime)
        {
            // isBorn limits the idle cross-fade to a single call after entry.
            if (!isBorn)
            {
                isBorn = true;
                mPigCart.PlayPigCrossFade("idle", 1.0f, 0, 0.2f);
            }
        }
    }
}
