/*
 * Moves the pig back along the path's back fragments after making. mLerp moves the position across
 * one fragment, and its duration is that fragment's share of the path distance times the worker's
 * move time. mLerpForRotate tilts the pig's pitch: it starts toward the next fragment's angle at
 * preRate when that fragment slopes, and eases back to level at resumeRate on a sloped fragment. A
 * yaw turn toward the next target starts once the lerp rate passes DirRotateDistanceRate, so the
 * turn ends with the fragment. When the second-to-last fragment ends, the cart takes a random
 * path. Entering the last fragment hides the stone, submits coins and sets isRelaxing, which halts
 * Update while it stays true.
 */
using UnityEngine;
using DG.Tweening;


namespace CollectLogic.Fsm
{
    public class WorkerStatePigToolBack : WorkerStateBase
    {
        public CollectWorkerPigCart mPigCart;
        /// <summary>
        /// This is the position lerp over the current back fragment, and its rate from 0 to 1 gates
        /// every rotation trigger in this state.
        /// </summary>
        clTimerBetweenValue mLerp;

        /// <summary>
        /// This is the lerp rate at which the yaw turn toward the next target begins; 0 means the
        /// turn starts at once because it takes longer than the fragment.
        /// </summary>
        float DirRotateDistanceRate;
        bool isPreChangeDir;
        /// <summary>
        /// This factor scales delta time for the yaw rotation so that the rotation finishes before
        /// the fragment ends.
        /// </summary>
        float workerRotateFixedRate;
        /// <summary>
        /// While this is true Update returns at once; ResetLerp sets it on reaching the last back
        /// fragment.
        /// </summary>
        public bool isRelaxing;
        float relaxTime; 

        //第二层Lerp
        clTimerBetweenValue mLerpForRotate;
        /// <summary>
        /// isUping and isDowning mean the current fragment slopes and the pitch returns to level at
        /// resumeRate. isPreUping and isPreDowning mean the next fragment slopes and the pitch
        /// starts toward its angle at preRate.
        /// </summary>
        bool isUping;
        bool isDowning;
        bool isPreUping;
        bool isPreDowning;

        float preRate;
        float resumeRate;
        public WorkerStatePigToolBack(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.ePigCartHumanBack)
        {
            // OnEnter and ResetLerp reset the endpoints and the duration before either lerp is
            // started.
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one, false);
            mPigCart = (CollectWorkerPigCart)machine.mWorker;
            mLerpForRotate = new clTimerBetweenValue(0.5f, 0, 1.0f, false);
        }

        public override void OnEnter(params object[] pParas)
        {
            isUping = false;
            isDowning = false;
            isPreUping = false;
            isPreDowning = false;
            mPigCart.DirRotateStop();
            // The back index starts at 0. OnEnter runs mPigPauseBackBeginFragment and treats
            // GetBackFragment(1) as the next fragment.
            mPigCart.mCurPigPathFragmentIndex = 0;
            mPigCart.PlayPigCrossFade("move", mPigCart.GetMoveSpeed(), 0, 0.2f);
           
            CollectPathFragment mCurFragment = mPigCart.mOnPath.mPigPauseBackBeginFragment;

            mLerp.resetVector(mCurFragment.mBeginNode, mCurFragment.mEndNode);
            // Example: a 2-unit fragment on a 10-unit path with a 5 s move time lasts 2 / 10 × 5 =
            // 1 s.
            mLerp.resetTime(mCurFragment.mDistance / mWorker.mPathDistance * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;

            mPigCart.ChangePigDirectionByFragment(mCurFragment);
            if (mCurFragment.mType == PathFragmentType.MoveUp)
            {
                isUping = true;
            }
            else if (mCurFragment.mType == PathFragmentType.MoveDown)
            {
                isDowning = true;
            }
            // Only the next fragment's slope is read here, so the first fragment's tilt is set up
            // without checking how many back fragments exist.
            CollectPathFragment nextFragment = mPigCart.mOnPath.GetBackFragment(1);
            if (nextFragment.mType == PathFragmentType.MoveUp)
            {
                isPreUping = true;
                preRate = nextFragment.mHandCartPreRate;
                resumeRate = nextFragment.mHandCartResumeRate;
            }
            else if (nextFragment.mType == PathFragmentType.MoveDown)
            {
                isPreDowning = true;
                preRate = nextFragment.mHandCartPreRate;
                resumeRate = nextFragment.mHandCartResumeRate;
            }

            isPreChangeDir = false;

            mPigCart.TurnPigDir(mPigCart.mOnPath.mPigPauseBackBeginFragment.mEndNode);
            float pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigDirAngleByFragment(mPigCart.mOnPath.GetBackFragment(1)));
            // Example: a 90° turn at a rotate speed of 180°/s takes 0.5 s. Over a 1 s fragment the
            // turn starts at rate 0.5, and a turn longer than the fragment starts at rate 0.
            float pigDirRotateTime = pigDirChangeAngle / CollectWorkerBase.PigRotateSpeed * 1f;

            if (pigDirRotateTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                DirRotateDistanceRate = 1 - pigDirRotateTime / mLerp.mfAllTime;
            }
        }
        /// <summary>
        /// Sets up the fragment at mCurPigPathFragmentIndex: the lerp endpoints and duration, the
        /// slope flags, the next-fragment tilt and the rate at which the yaw turn starts. The slope
        /// flags are only set, never cleared, here; RotateCheck clears them when they fire.
        /// </summary>
        public void ResetLerp()
        {
            CollectPathFragment mCurFragment = mPigCart.mOnPath.GetBackFragment(mPigCart.mCurPigPathFragmentIndex);

            mLerp.resetVector(mCurFragment.mBeginNode, mCurFragment.mEndNode);
            mLerp.resetTime(mCurFragment.mDistance / mPigCart.mPathDistance * mPigCart.mMoveTime);
            mLerp.mbIsStarted = true;

            if (mCurFragment.mType == PathFragmentType.MoveUp)
            {
                isUping = true;
                resumeRate = mCurFragment.mHandCartResumeRate;
            }
            else if (mCurFragment.mType == PathFragmentType.MoveDown)
            {
                isDowning = true;
                resumeRate = mCurFragment.mHandCartResumeRate;
            }
            // With 5 back fragments this holds for indices 0 to 2, so the next-fragment lookup
            // reaches at most index 3 and never the fragment after the last.
            if (mPigCart.mCurPigPathFragmentIndex < mPigCart.mOnPath.GetBackFragmentCount() - 2)
            {
                CollectPathFragment nextFragment = mPigCart.mOnPath.GetBackFragment(mPigCart.mCurPigPathFragmentIndex+1);

                if (nextFragment.mType == PathFragmentType.MoveUp)
                {
                    isPreUping = true;
                    preRate = nextFragment.mHandCartPreRate;
                }
                else if (nextFragment.mType == PathFragmentType.MoveDown)
                {
                    isPreDowning = true;
                    preRate = nextFragment.mHandCartPreRate;
                }
            }

            isPreChangeDir = false;
            float pigDirChangeAngle = 0;
            // On the last fragment the yaw target is the first forward fragment. The cast requires
            // the cart machine's current state to be WorkerStatePigCartBack; that state leaves
            // relaxing while this pig state starts it. The stone is then hidden and the worker's
            // base value is submitted as coins.
            if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() - 1)
            {
                mPigCart.ChangePigDirectionByFragment(mCurFragment);
                pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigDirAngleByFragment(mPigCart.mOnPath.GetFirstFragment()));
                isRelaxing = true;
                ((WorkerStatePigCartBack)mPigCart.mAIMachine.m_CurState).isRelaxing = false;
                mPigCart.mStone.Hide();
                Single<MergeLogicManager>.m_Instance.mScene.SubmitCoin(mWorker.mBasePro);
            }
            else
            {
                pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigBackChangeDirAngle());
            }

            // On the second-to-last fragment isPreChangeDir is already true, so Update schedules
            // no yaw turn on it and changes the path when the fragment ends.
            if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() - 2)
            {
                isPreChangeDir = true;
            }
            // The same angle-to-time rule as in OnEnter decides how late in the fragment the turn
            // may begin.
            float pigDirRotateTime = pigDirChangeAngle / CollectWorkerBase.PigRotateSpeed * 1f;
            if (pigDirRotateTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                DirRotateDistanceRate = 1 - pigDirRotateTime / mLerp.mfAllTime;
            }
        }

        /// <summary>
        /// Starts a pitch lerp when the position lerp crosses a threshold. Each pitch lerp lasts
        /// exactly the time left on the fragment, e.g. crossing rate 0.8 on a 1 s fragment gives a
        /// 0.2 s lerp. Each flag is cleared as it fires, so each trigger runs once per fragment.
        /// </summary>
        public void RotateCheck()
        {
            if (isUping && mLerp.getRate() >= resumeRate)
            {
                isUping = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                float from = mPigCart.mPigObj.transform.localEulerAngles.x;
                // localEulerAngles reports values from 0 to 360, so 350 becomes -10 and the lerp
                // to 0 turns 10° instead of 350°.
                if (from > 180)
                {
                    from -= 360;
                }
                mLerpForRotate.resetFloat(from, 0);
                mLerpForRotate.mbIsStarted = true;
            }
            if (isDowning && mLerp.getRate() >= resumeRate)
            {
                isDowning = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mPigCart.mPigObj.transform.localEulerAngles.x, 0);
                mLerpForRotate.mbIsStarted = true;
            }
            // Tilts toward the next fragment's angle ahead of time, so the pig is already pitched
            // when the slope begins.
            if (isPreUping && mLerp.getRate() >= preRate)
            {
                CollectPathFragment nextFragment = mPigCart.mOnPath.GetBackFragment(mPigCart.mCurPigPathFragmentIndex + 1);
                isPreUping = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mPigCart.mPigObj.transform.localEulerAngles.x, nextFragment.mAngle);
                mLerpForRotate.mbIsStarted = true;
            }
            if (isPreDowning && mLerp.getRate() >= preRate)
            {
                CollectPathFragment nextFragment = mPigCart.mOnPath.GetBackFragment(mPigCart.mCurPigPathFragmentIndex + 1);
                isPreDowning = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mPigCart.mPigObj.transform.localEulerAngles.x, nextFragment.mAngle);
                mLerpForRotate.mbIsStarted = true;
            }
        }
        public override void Update(float pDeltaTime)
        {
            if (isRelaxing)
            {
                return;
            }
            // Both buffs scale the simulated time, so they speed up position, pitch and yaw alike.
            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            pDeltaTime *= mPigCart.GetPigAddSpeed();
            // The yaw turn fires once per fragment, when the rate first passes
            // DirRotateDistanceRate.
            if (!isPreChangeDir && mLerp.getRate() >= DirRotateDistanceRate)
            {
                isPreChangeDir = true;
                if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() - 1) 
                {
                    mPigCart.PigTurnToFragment(mPigCart.mOnPath.GetFirstFragment());
                }
                else
                {
                    mPigCart.PigTurnToFragment(mPigCart.mOnPath.GetBackFragment(mPigCart.mCurPigPathFragmentIndex + 1));
                }
                // If less time remains than the pig's rotation lerp needs, the rotation is sped up
                // to fit: 0.3 s left for a 0.6 s turn gives a factor of 2.
                float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                if (leftTime < mPigCart.mLerpForPigRotate.mfAllTime)
                {
                    workerRotateFixedRate = mPigCart.mLerpForPigRotate.mfAllTime/leftTime;
                }
                else
                {
                    workerRotateFixedRate = 1;
                }
            }
            // This runs on every frame; workerRotateFixedRate keeps its last value until the next
            // turn is scheduled.
            mPigCart.PigDirRotateUpdate(pDeltaTime * workerRotateFixedRate);
            if (mLerpForRotate.mbIsStarted)
            {
                mPigCart.SetPigRoatation(mLerpForRotate.fRun(pDeltaTime));
                if (mLerpForRotate.isFinished())
                {
                    mLerpForRotate.mbIsStarted = false;
                }
            }
            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                // The new position is applied before RotateCheck, so the thresholds are compared
                // against this frame's rate.
                mPigCart.SetPigPostion(mLerp.vRun(pDeltaTime));

                RotateCheck();

                if (mLerp.isFinished())
                {
                    // At the end of a fragment: the last one sends the pig forward again; the
                    // second-to-last one swaps to a random path before stepping to the last
                    // fragment; any other one steps to the next.
                    if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() - 1)
                    {
                        mPigCart.ChangePigState("forward", false);
                    }
                    else if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetBackFragmentCount() - 2)
                    {
                        mPigCart.ChangePath(Single<MergeLogicManager>.m_Instance.mScene.RandomPath());
                        mPigCart.mCurPigPathFragmentIndex += 1;
                        ResetLerp();
                    }
                    else
                    {
                        mPigCart.mCurPigPathFragmentIndex += 1;
                        ResetLerp();
                    }
                }
            }
        }
    }
}
