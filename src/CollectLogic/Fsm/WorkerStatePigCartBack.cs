/*
 * Walks the pig-cart worker's human along the path's back fragments. It starts on
 * NormalBackFirstFragment, and ResetLerp sets up each later back fragment by
 * mCurPathFragmentIndex. A heading turn in each fragment is timed with DirRotateDistanceRate. When
 * the last back fragment is set up, ResetLerp sets isRelaxing, and Update then does nothing until
 * another object clears that public field. Finishing the first fragment switches the pig to
 * "back". Finishing the last one clears the pig tool state's isRelaxing, plays the rush sound and
 * switches the human to "forward".
 */
using UnityEngine;

namespace CollectLogic.Fsm
{
    public class WorkerStatePigCartBack : WorkerStateBase
    {
        public CollectWorkerPigCart mPigCart;
        clTimerBetweenValue mLerp;
        float DirRotateDistanceRate = 0;
        bool isPreChangeDir = false;
        float workerRotateFixedRate;
        /// <summary>
        /// While this is true, Update returns at once, so no movement, turn or delta scaling
        /// happens.
        /// </summary>
        public bool isRelaxing;
        /// <summary>
        /// relaxTime is not used anywhere in this state.
        /// </summary>
        private float relaxTime;
        public WorkerStatePigCartBack(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.ePigCartHumanBack)
        {
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one, false);
            mPigCart = (CollectWorkerPigCart)machine.mWorker;
        }

        public override void OnEnter(params object[] pParas)
        {
            mWorker.PlayRunEffect();
            isRelaxing = false;
            // Stops any heading turn left over from the previous state before the new facing is
            // set.
            mPigCart.DirRotateStop();
            mPigCart.mCurPathFragmentIndex = 0;
            mPigCart.PlayCrossFade("move", mPigCart.GetMoveSpeed(),0, 0.2f);
            CollectPathFragment fragment = mPigCart.mOnPath.NormalBackFirstFragment;
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            // Example: a 6-unit fragment on a 30-unit path with mMoveTime 10 lasts 2 s.
            mLerp.resetTime((fragment.mDistance / mWorker.mPathDistance) * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;
            isPreChangeDir = false;
            // The human faces the first back fragment's end immediately. The timed turn then aims
            // toward back fragment 1.
            mPigCart.mGameObejct.TurnDirectionByPoint(mPigCart.mOnPath.NormalBackFirstFragment.mEndNode);
            float angle = Mathf.Abs(mPigCart.GetDirAngleByFragment(mPigCart.mOnPath.GetBackFragment(1)));
            float turnTime = (angle / CollectWorkerBase.DirRotateSpeed) * 1.0f;
            if (turnTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                // Example: a 30 degree turn at a DirRotateSpeed of 60 takes 0.5 s, so in the 2 s
                // fragment it starts at rate 0.75.
                DirRotateDistanceRate = 1 - (turnTime / mLerp.mfAllTime);
            }
        }

        public override void OnExit(params object[] pParas)
        {
            mWorker.StopRunEffect();
        }

        /// <summary>
        /// Called after the index is advanced. It sets up the back fragment at that index and
        /// restarts the "move" cross-fade.
        /// </summary>
        public void ResetLerp()
        {
            mPigCart.PlayCrossFade("move", mPigCart.GetMoveSpeed(),0, 0.2f);
            CollectPathFragment fragment = mPigCart.mOnPath.GetBackFragment(mPigCart.mCurPathFragmentIndex);
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            mLerp.resetTime((fragment.mDistance / mPigCart.mPathDistance) * mPigCart.mMoveTime);
            mLerp.mbIsStarted = true;
            isPreChangeDir = false;
            float angle = 0;
            // On the last back fragment, the turn aims at the forward path's first fragment, and
            // relaxing starts, which pauses Update.
            if (mPigCart.mCurPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() - 1)
            {
                angle = Mathf.Abs(mPigCart.GetDirAngleByFragment(mPigCart.mOnPath.GetFirstFragment()));
                isRelaxing = true;
            }
            else
            {
                // On other fragments, the turn aims toward the next back fragment.
                angle = Mathf.Abs(mPigCart.GetBackChangeDirAngle());
            }
            float turnTime = (angle / CollectWorkerBase.DirRotateSpeed) * 1.0f;
            if (turnTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                DirRotateDistanceRate = 1 - (turnTime / mLerp.mfAllTime);
            }
        }

        public override void Update(float pDeltaTime)
        {
            if (isRelaxing)
            {
                return;
            }
            // The buff is applied only after the relaxing check, so a paused frame uses no time.
            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            if (!isPreChangeDir)
            {
                if (mLerp.getRate() >= DirRotateDistanceRate)
                {
                    isPreChangeDir = true;
                    // Picks the same turn target that ResetLerp used for the angle, so the timing
                    // matches the turn.
                    if (mPigCart.mCurPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() -1)
                    {
                        mPigCart.TurnToFragment(mPigCart.mOnPath.GetFirstFragment());
                    }
                    else
                    {
                        mPigCart.BeginBackMoveRoate();
                    }
                    float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                    if (leftTime < mPigCart.mLerpForRotate.mfAllTime)
                    {
                        // Example: a 0.5 s turn with 0.25 s left runs at 2x.
                        workerRotateFixedRate = mPigCart.mLerpForRotate.mfAllTime / leftTime;
                    }
                    else
                    {
                        workerRotateFixedRate = 1.0f;
                    }
                }
            }
            mPigCart.DirRotateUpdate(pDeltaTime*workerRotateFixedRate);

            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mPigCart.SetPostion(mLerp.vRun(pDeltaTime));
                if (mLerp.isFinished())
                {
                    // This is not exclusive with the checks below: at index 0 the pig switches to
                    // "back" and the index still advances.
                    if (mPigCart.mCurPathFragmentIndex == 0)
                    {
                        mPigCart.ChangePigState("back");
                    }
                    // This is reached only after isRelaxing has been cleared elsewhere, because
                    // the last fragment is not walked while relaxing.
                    if (mPigCart.mCurPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() - 1)
                    {
                        ((WorkerStatePigToolBack)mPigCart.mPigAIMachine.m_CurState).isRelaxing = false;
                        mPigCart.PlayRushSound();
                        mPigCart.ChangeHumanState("forward");
                    }
                    else
                    {
                        mPigCart.mCurPathFragmentIndex++;
                        ResetLerp();
                    }
                }
            }
        }

    }
}
