/*
 * Resets a hand-cart worker to the start of its path, facing the first fragment's end node, and
 * plays its birth effect. The first Update starts the "born" animation on both the worker and the
 * cart. Once the current animation finishes, the machine changes to "forward" with false as its
 * argument. OnExit stops the birth effect.
 */
using UnityEngine;
using DG.Tweening;

namespace CollectLogic.Fsm
{
    public class WorkerStateHandCartReady : WorkerStateBase
    {
        public CollectWorkerHandCart mHandCart;
        public bool isBorn = false;
        public WorkerStateHandCartReady(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eHandCartWorkerReady)
        {
            mHandCart = (CollectWorkerHandCart)machine.mWorker;
        }

        public override void Init(params object[] pParas)
        {
        }

        public override void OnEnter(params object[] pParas)
        {
            mHandCart.VirtualShow();
            mHandCart.StopRunEffect();
            // Cleared on every entry so that the next Update starts the born animations again.
            isBorn = false;
            Debug.Log("ready enter");
            // The position and facing are set directly, with no lerp.
            mWorker.mTransform.position = mWorker.mOnPath.FirstPoint;
            mWorker.mGameObejct.TurnDirectionByPoint(mWorker.mOnPath.GetFirstFragment().mEndNode);
            mWorker.PlayBornEffect();
            Debug.Log(mWorker.mTransform.forward);
        }

        public override void OnExit(params object[] pParas)
        {
            mWorker.StopBornEffect();
        }
        public override void Update(float pDeltaTime)
        {
            // The born cross-fades start on the first Update rather than in OnEnter.
            if (!isBorn)
            {
                isBorn = true;
                mHandCart.PlayCrossFade("born", 1.0f, 0, 0.2f);
                mHandCart.PlayCarCrossFade("born", 1.0f, 0, 0.2f);
            }
            // This is checked every frame, including the frame that started "born".
            if (mHandCart.CheckCurAnimationIsFinish())
            {
                mMachine.ChangeState("forward",false);
            }
        }
    }
}
