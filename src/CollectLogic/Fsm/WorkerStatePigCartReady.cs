/*
 * Spawns a pig cart at the start of its path. OnEnter places and orients the worker, stops the run
 * effect, sets the pig to ready and starts the born effect. Update plays the born clip once and,
 * when the current animation finishes, switches both the human and the pig to forward; OnExit
 * stops the born effect.
 */
using UnityEngine;

namespace CollectLogic.Fsm
{
    public class WorkerStatePigCartReady : WorkerStateBase
    {
        public CollectWorkerPigCart mPigCart;
        public bool isBorn;
        public WorkerStatePigCartReady(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.ePigCartHumanReady)
        {
            mPigCart = (CollectWorkerPigCart)machine.mWorker;
        }

        public override void OnEnter(params object[] pParas)
        {
            mPigCart.StopRunEffect();
            isBorn = false;
            mWorker.mTransform.position = mWorker.mOnPath.FirstPoint;
            mWorker.mGameObejct.TurnDirectionByPoint(mWorker.mOnPath.GetFirstFragment().mEndNode);
            mPigCart.ChangePigState("ready");
            mWorker.PlayBornEffect();
        }

        public override void OnExit(params object[] pParas)
        {
            mWorker.StopBornEffect();
        }

        public override void Update(float pDeltaTime)
        {
            // The born clip starts on the first Update instead of in OnEnter, and isBorn keeps it
            // from restarting on every frame.
            if (!isBorn)
            {
                isBorn = true;
                mPigCart.PlayCrossFade("born", 1.0f, 0, 0.2f);
            }
            if (mPigCart.CheckCurAnimationIsFinish())
            {
                mPigCart.ChangeHumanState("forward");
                mPigCart.ChangePigState("forward", true);
            }
        }
    }
}
