/*
 * Spawns an ordinary worker. OnEnter places it at the path's first point facing the first
 * fragment's end and swaps the run effect for the born effect. Update plays the born clip once and
 * then changes to forward; OnExit stops the born effect.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


namespace CollectLogic.Fsm
{
    public class WorkerStateReady : WorkerStateBase
    {
        public bool isBorn;
        public WorkerStateReady(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eWorkerReady)
        {
        }

        public override void Init(params object[] pParas)
        {
        }
        public override void OnEnter(params object[] pParas)
        {
            isBorn = false;
            mWorker.mTransform.position = mWorker.mOnPath.FirstPoint;
            mWorker.mGameObejct.TurnDirectionByPoint(mWorker.mOnPath.GetFirstFragment().mEndNode);
            mWorker.StopRunEffect();
            mWorker.PlayBornEffect();
        }

        public override void OnExit(params object[] pParas)
        {
            mWorker.StopBornEffect();
        }

        public override void Update(float pDeltaTime)
        {
            if (!isBorn)
            {
                isBorn = true;
                mWorker.PlayCrossFade("born", 1.0f, 0, 0.2f);
            }
            // The animation is checked on every frame, so the change to forward happens on the
            // first frame the born clip reports done, with false as the argument.
            if (mWorker.CheckCurAnimationIsFinish())
            {
                mMachine.ChangeState("forward", false);
            }
        }
    }
}
