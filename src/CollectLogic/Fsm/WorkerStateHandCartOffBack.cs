/*
 * Moves the hand cart back along HandCartBackFragment and switches to "make" on arrival. On entry
 * the cart faces the back fragment at once. Partway along, it starts turning toward the path's
 * last fragment, timed so the turn ends on arrival. Delta time is not scaled by the move-speed
 * buff in this state.
 */
using UnityEngine;

namespace CollectLogic.Fsm
{
    public class WorkerStateHandCartOffBack : WorkerStateBase
    {
        public CollectWorkerHandCart mHandCart;
        clTimerBetweenValue mLerp;
        float DirRotateDistanceRate = 0;
        bool isPreChangeDir = false;
        float workerRotateFixedRate;
        public WorkerStateHandCartOffBack(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eHandCartWorkerOffBack)
        {
            mHandCart = (CollectWorkerHandCart)machine.mWorker;
            mLerp = new clTimerBetweenValue(0.5f, 0, 1.0f, false);
        }

        public override void OnEnter(params object[] pParas)
        {
            CollectPathFragment fragment = mHandCart.mOnPath.HandCartBackFragment;
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            // The duration is the fragment's share of the path distance times mMoveTime, as in the
            // other cart states.
            mLerp.resetTime((fragment.mDistance / mHandCart.mPathDistance) * mHandCart.mMoveTime);
            mLerp.mbIsStarted = true;
            // The cart faces the back fragment right away, while the later turn is timed from the
            // angle toward the last fragment.
            mHandCart.ChangeDirectionByCollectFragment(mHandCart.mOnPath.HandCartBackFragment);
            float angle = Mathf.Abs(mHandCart.GetDirAngleByFragment(mHandCart.mOnPath.GetLastFragment()));
            float turnTime = (angle / CollectWorkerBase.DirRotateSpeed) * 1.0f;
            // Example: a 45 degree turn at a DirRotateSpeed of 90 takes 0.5 s. In a 1 s fragment
            // it starts at rate 0.5. If the turn is longer than the fragment, it starts at once.
            if (turnTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                DirRotateDistanceRate = 1 - (turnTime / mLerp.mfAllTime);
            }
            isPreChangeDir = false;
        }

        public override void Update(float pDeltaTime)
        {
            if (!isPreChangeDir)
            {
                if (mLerp.getRate() >= DirRotateDistanceRate)
                {
                    isPreChangeDir = true;
                    // The turn is started only once per entry, because isPreChangeDir is set just
                    // before it.
                    mHandCart.TurnToFragment(mHandCart.mOnPath.GetLastFragment());
                    float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                    if (leftTime < mHandCart.mLerpForRotate.mfAllTime)
                    {
                        // Example: a 0.4 s turn with 0.1 s of the fragment left runs at 4x, so it
                        // still ends on arrival.
                        workerRotateFixedRate = mHandCart.mLerpForRotate.mfAllTime / leftTime;
                    }
                    else
                    {
                        workerRotateFixedRate = 1.0f;
                    }
                }
            }
            // This runs every frame. Before the turn starts, it uses the last
            // workerRotateFixedRate.
            mHandCart.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);
            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mHandCart.SetPostion(mLerp.vRun(pDeltaTime));
                if (mLerp.isFinished())
                {
                    Debug.Log("开始挖矿");
                    // Arrival at the end of the back fragment starts the mining state.
                    mMachine.ChangeState("make");
                }
            }
        }
    }
}
