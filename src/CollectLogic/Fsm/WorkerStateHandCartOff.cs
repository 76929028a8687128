/*
 * Moves the hand cart along the path's HandCartGoFragment. When the cart arrives, this state calls
 * CarDown, waits for the "carDown" animation to finish, and then switches the machine to
 * "offBack". The fragment's duration is its share of the total path distance times mMoveTime.
 * Unlike the forward state, delta time is not scaled by the move-speed buff here.
 */
using UnityEngine;

namespace CollectLogic.Fsm
{
    public class WorkerStateHandCartOff : WorkerStateBase
    {
        public CollectWorkerHandCart mHandCart;
        clTimerBetweenValue mLerp;
        bool isPreChangeDir = false;
        float DirRotateDistanceRate = 0;
        float workerRotateFixedRate;
        bool isCheckCartDownAnimation;
        /// <summary>
        /// count is not used anywhere in this state.
        /// </summary>
        int count = 0;
        public WorkerStateHandCartOff(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eHandCartWorkerOff)
        {
            mHandCart = (CollectWorkerHandCart)machine.mWorker;
            // The float range given here is replaced by resetVector in OnEnter.
            mLerp = new clTimerBetweenValue(0.5f, 0, 1.0f, false);
        }

        public override void OnEnter(params object[] pParas)
        {
            mHandCart.PlayCrossFade("roleMove", 1.0f, 0, 0.2f);
            CollectPathFragment fragment = mHandCart.mOnPath.HandCartGoFragment;
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            // Example: a 3-unit fragment on a 30-unit path with mMoveTime 10 lasts 1 s.
            mLerp.resetTime((fragment.mDistance / mHandCart.mPathDistance) * mHandCart.mMoveTime);
            mLerp.mbIsStarted = true;
            // Because this is set to true, the turn block in Update does not run on this entry,
            // and workerRotateFixedRate keeps whatever value it last had.
            isPreChangeDir = true;
        }

        public override void Update(float pDeltaTime)
        {
            if (!isPreChangeDir)
            {
                if (mLerp.getRate() >= DirRotateDistanceRate)
                {
                    Debug.Log("state CartOff rotateRate:" + DirRotateDistanceRate.ToString());
                    isPreChangeDir = true;
                    mHandCart.TurnToFragment(mHandCart.mOnPath.GetBackFragment(0));
                    float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                    if (leftTime < mHandCart.mLerpForRotate.mfAllTime)
                    {
                        workerRotateFixedRate = mHandCart.mLerpForRotate.mfAllTime / leftTime;
                    }
                    else
                    {
                        workerRotateFixedRate = 1.0f;
                    }
                }
            }
            // The check runs before the movement, so the frame that switches to "offBack" returns
            // without another DirRotateUpdate.
            if (isCheckCartDownAnimation && mHandCart.CheckCurAnimationIsFinishByStateName("carDown"))
            {
                isCheckCartDownAnimation = false;
                mMachine.ChangeState("offBack");
                return;
            }
            mHandCart.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);
            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mHandCart.SetPostion(mLerp.vRun(pDeltaTime));
                // The lerp finishes only once, so CarDown is started a single time. The flag then
                // lets later frames poll its animation.
                if (mLerp.isFinished())
                {
                    Debug.Log("off 到达");
                    mHandCart.CarDown();
                    isCheckCartDownAnimation = true;
                }
            }
        }
    }
}
