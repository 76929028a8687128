/*
 * Moves the hand cart along HandCartGoFragment again, this time after mining. On arrival it calls
 * CarUp, waits for the "carUp" animation to finish, and then switches the machine to "back". The
 * heading turn toward the fragment's own direction is scheduled with DirRotateDistanceRate, so it
 * ends as the cart arrives. Delta time is not scaled by the move-speed buff here.
 */
using UnityEngine;

namespace CollectLogic.Fsm
{
    public class WorkerStateHandCartOn : WorkerStateBase
    {
        public CollectWorkerHandCart mHandCart;
        clTimerBetweenValue mLerp;
        float DirRotateDistanceRate = 0;
        bool isPreChangeDir = false;
        float workerRotateFixedRate;
        bool isCheckCartUpAnimation;
        public WorkerStateHandCartOn(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eHandCartWorkerOn)
        {
            mHandCart = (CollectWorkerHandCart)machine.mWorker;
            mLerp = new clTimerBetweenValue(0.5f, 0, 1.0f, false);
        }

        public override void OnEnter(params object[] pParas)
        {
            CollectPathFragment fragment = mHandCart.mOnPath.HandCartGoFragment;
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            // Example: a 5-unit fragment on a 25-unit path with mMoveTime 10 lasts 2 s.
            mLerp.resetTime((fragment.mDistance / mHandCart.mPathDistance) * mHandCart.mMoveTime);
            mLerp.mbIsStarted = true;
            isPreChangeDir = false;
            // The turn is timed from the angle toward this fragment itself, which is the direction
            // TurnToFragment aims for below.
            float angle = Mathf.Abs(mHandCart.GetDirAngleByFragment(mHandCart.mOnPath.HandCartGoFragment));
            float turnTime = (angle / CollectWorkerBase.DirRotateSpeed) * 1.0f;
            if (turnTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                // Example: a 60 degree turn at a DirRotateSpeed of 120 takes 0.5 s, so in the 2 s
                // fragment it begins at rate 0.75.
                DirRotateDistanceRate = 1 - (turnTime / mLerp.mfAllTime);
            }
            // Cleared on entry so a finished "carUp" from an earlier trip is not mistaken for this
            // one.
            isCheckCartUpAnimation = false;
        }

        public override void Update(float pDeltaTime)
        {
            if (!isPreChangeDir)
            {
                if (mLerp.getRate() >= DirRotateDistanceRate)
                {
                    Debug.Log("state CartOff rotateRate:" + DirRotateDistanceRate.ToString());
                    isPreChangeDir = true;
                    mHandCart.TurnToFragment(mHandCart.mOnPath.HandCartGoFragment);
                    float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                    if (leftTime < mHandCart.mLerpForRotate.mfAllTime)
                    {
                        // With less time left than the turn needs, the turn is sped up by the
                        // ratio of the two times.
                        workerRotateFixedRate = mHandCart.mLerpForRotate.mfAllTime / leftTime;
                    }
                    else
                    {
                        workerRotateFixedRate = 1.0f;
                    }
                }
            }
            // The check runs before the movement, so the frame that changes to "back" returns
            // without rotating or moving.
            if(isCheckCartUpAnimation && mHandCart.CheckCurAnimationIsFinishByStateName("carUp"))
            {
                isCheckCartUpAnimation = false;
                Debug.Log("推车抬起动作完成");
                mMachine.ChangeState("back");
                return;
            }
            mHandCart.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);
            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mHandCart.SetPostion(mLerp.vRun(pDeltaTime));
                // CarUp is started once, when the lerp first reports finished. The flag then polls
                // its animation on later frames.
                if (mLerp.isFinished())
                {
                    mHandCart.CarUp();
                    isCheckCartUpAnimation = true;
                }
            }
        }
    }
}
