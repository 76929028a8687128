/*
 * Moves the pig forward along its path to the pause point where making happens. OnEnter starts
 * either on mPigFirstFragment with index -1 or on the path's first fragment with index 0, as its
 * bool argument selects. Each finished fragment advances the index, and ResetLerp prepares the
 * next fragment. After the second-to-last fragment PauseResetLerp runs the pause fragment, and
 * when that ends the pig idles and the human changes to make. Position, slope pitch and yaw are
 * handled the same way as when moving back: mLerp for the position, mLerpForRotate for the pitch,
 * and a yaw turn timed to end with the fragment.
 */
using UnityEngine;
using DG.Tweening;


namespace CollectLogic.Fsm
{
    public class WorkerStatePigToolForward : WorkerStateBase
    {
        public CollectWorkerPigCart mPigCart;
        clTimerBetweenValue mLerp;
        /// <summary>
        /// This is true while the pause fragment runs, and the end of that fragment starts making
        /// instead of another step.
        /// </summary>
        public bool isLast;

        /// <summary>
        /// This is the lerp rate at which the yaw turn toward the next target starts; 0 means it
        /// starts at once.
        /// </summary>
        float DirRotateDistanceRate;
        bool isPreChangeDir;
        /// <summary>
        /// This factor scales delta time so that a yaw rotation that would outlast the fragment is
        /// hurried to fit.
        /// </summary>
        float workerRotateFixedRate;

        //第二层Lerp
        clTimerBetweenValue mLerpForRotate;
        /// <summary>
        /// isUping and isDowning mean the pitch of the current fragment is reset at resumeRate.
        /// isPreUping and isPreDowning mean the pitch tilts toward the next fragment at preRate.
        /// </summary>
        bool isUping;
        bool isDowning;
        bool isPreUping;
        bool isPreDowning;

        float preRate;
        float resumeRate;

        public WorkerStatePigToolForward(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.ePigCartToolForward)
        {
            // The endpoints and duration are reset by the Reset methods before the lerp is
            // started.
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one, false);
            mPigCart = (CollectWorkerPigCart)machine.mWorker;
            mLerpForRotate = new clTimerBetweenValue(0.5f, 0, 1.0f, false);
        }
        public override void OnEnter(params object[] pParas)
        {
            // pParas[0] must be a bool; a missing or non-bool argument throws here. true starts
            // from mPigFirstFragment and false from the path's first fragment.
            bool isfirstFragment = (bool)pParas[0];
            isUping = false;
            isDowning = false;
            isPreUping = false;
            isPreDowning = false;
            if (isfirstFragment)
            {
                // With index -1, the first fragment end steps to index 0 through ResetLerp, so
                // GetFragment(0) follows mPigFirstFragment.
                mPigCart.mCurPigPathFragmentIndex = -1;
                FirstResetLerp();
                
                mPigCart.PlayPigCrossFade("move", mPigCart.GetMoveSpeed(), 0, 0.2f);
                isLast = false;
            }
            else
            {
                mPigCart.mCurPigPathFragmentIndex = 0;
                SecondResetLerp();
                mPigCart.PlayPigCrossFade("move", mPigCart.GetMoveSpeed(), 0, 0.2f);
                isLast = false;
            }
        }

        /// <summary>
        /// Covers mPigFirstFragment and aims the yaw turn at the path's first fragment. The slope
        /// flags stay cleared from OnEnter, so this fragment gets no pitch handling.
        /// </summary>
        public void FirstResetLerp()
        {
            CollectPathFragment mCurFragment = mWorker.mOnPath.mPigFirstFragment;

            mLerp.resetVector(mCurFragment.mBeginNode, mCurFragment.mEndNode);
            // The duration is the fragment's share of the path distance times the move time, e.g.
            // 3 of 12 units at 8 s gives 2 s.
            mLerp.resetTime(mCurFragment.mDistance / mWorker.mPathDistance * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;

            isPreChangeDir = false;
            float pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigDirAngleByFragment(mPigCart.mOnPath.GetFirstFragment()));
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
        /// Starts on the path's first fragment and aims the yaw turn at fragment 1. Like
        /// FirstResetLerp, it sets no slope flags, so fragment 0's own slope is not handled.
        /// </summary>
        public void SecondResetLerp()
        {
            CollectPathFragment mCurFragment = mWorker.mOnPath.GetFirstFragment();

            mLerp.resetVector(mCurFragment.mBeginNode, mCurFragment.mEndNode);
            mLerp.resetTime(mCurFragment.mDistance / mWorker.mPathDistance * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;

            isPreChangeDir = false;
            float pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigDirAngleByFragment(mPigCart.mOnPath.GetFragment(1)));
            // Example: a 45° turn at 90°/s takes 0.5 s; on a 2 s fragment the turn starts at rate
            // 1 − 0.5 / 2 = 0.75.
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
        /// Prepares the fragment at mCurPigPathFragmentIndex. On the second-to-last fragment the
        /// turn angle is measured toward the pause fragment; otherwise GetPigChangeDirAngle
        /// supplies it.
        /// </summary>
        public void ResetLerp()
        {
            CollectPathFragment mCurFragment = mWorker.mOnPath.GetFragment(mPigCart.mCurPigPathFragmentIndex);

            mLerp.resetVector(mCurFragment.mBeginNode, mCurFragment.mEndNode);
            mLerp.resetTime(mCurFragment.mDistance / mWorker.mPathDistance * mWorker.mMoveTime);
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
            // The tilt lookup runs only while two or more fragments follow; e.g. with 6 fragments
            // that is indices 0 to 3, and the next fragment is at most index 4.
            if (mPigCart.mCurPigPathFragmentIndex < mPigCart.mOnPath.GetFragmentCount() - 2)
            {
                CollectPathFragment nextFragment = mPigCart.mOnPath.GetFragment(mPigCart.mCurPigPathFragmentIndex + 1);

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
            // The second-to-last fragment leads into the pause fragment instead of the last path
            // fragment, so the turn angle is taken toward it.
            if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetFragmentCount() - 2)
            {
                pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigDirAngleByFragment(mPigCart.mOnPath.mPigPauseFragment));
            }
            else
            {
                pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigChangeDirAngle());
            }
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
        /// Runs mPigPauseFragment and marks it as last. mCurPigPathFragmentIndex is left at the
        /// second-to-last value, and isPreChangeDir is set true so Update schedules no new yaw turn
        /// on this fragment.
        /// </summary>
        public void PauseResetLerp()
        {
            isLast = true;
            CollectPathFragment mCurFragment = mWorker.mOnPath.mPigPauseFragment;

            mLerp.resetVector(mCurFragment.mBeginNode, mCurFragment.mEndNode);
            mLerp.resetTime(mCurFragment.mDistance / mWorker.mPathDistance * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;

            // No yaw turn is scheduled on the pause fragment, and workerRotateFixedRate keeps its
            // value from the previous fragment.
            isPreChangeDir = true;

            float pigDirChangeAngle = 0;
            pigDirChangeAngle = Mathf.Abs(mPigCart.GetPigDirAngleByFragment(mPigCart.mOnPath.mPigPauseBackBeginFragment));
           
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
        /// Uses the same thresholds as when moving back, but takes the next fragments from
        /// GetFragment. Each pitch lerp is timed to end with the current fragment, and each flag is
        /// cleared when it fires.
        /// </summary>
        public void RotateCheck()
        {
            if (isUping && mLerp.getRate() >= resumeRate)
            {
                isUping = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                float from = mPigCart.mPigObj.transform.localEulerAngles.x;
                // Values above 180 are mapped below zero so that the lerp to 0 takes the short
                // way, e.g. 340 becomes -20.
                if(from>180)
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
            // A tilt is only pending when ResetLerp found a sloped next fragment, so the index + 1
            // lookup stays within the path.
            if (isPreUping && mLerp.getRate() >= preRate)
            {
                CollectPathFragment nextFragment = mPigCart.mOnPath.GetFragment(mPigCart.mCurPigPathFragmentIndex + 1);
                isPreUping = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mPigCart.mPigObj.transform.localEulerAngles.x, nextFragment.mAngle);
                mLerpForRotate.mbIsStarted = true;
            }
            if (isPreDowning && mLerp.getRate() >= preRate)
            {
                CollectPathFragment nextFragment = mPigCart.mOnPath.GetFragment(mPigCart.mCurPigPathFragmentIndex + 1);
                isPreDowning = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mPigCart.mPigObj.transform.localEulerAngles.x, nextFragment.mAngle);
                mLerpForRotate.mbIsStarted = true;
            }
        }

        public override void Update(float pDeltaTime)
        {
            // Both buffs scale the time that drives position, pitch and yaw together.
            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            pDeltaTime *= mPigCart.GetPigAddSpeed();
            if (!isPreChangeDir && mLerp.getRate() >= DirRotateDistanceRate)
            {
                isPreChangeDir = true;
                // On the second-to-last fragment the yaw target is the pause fragment, or the
                // back-begin fragment when isLast, instead of the next path fragment.
                if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetFragmentCount() - 2)
                {
                    if (isLast)
                    {
                        mPigCart.PigTurnToFragment(mPigCart.mOnPath.mPigPauseBackBeginFragment);
                    }
                    else
                    {
                        mPigCart.PigTurnToFragment(mPigCart.mOnPath.mPigPauseFragment);
                    }

                }
                else
                {
                    mPigCart.PigTurnToFragment(mPigCart.mOnPath.GetFragment(mPigCart.mCurPigPathFragmentIndex + 1));
                }
                // Example: 0.25 s left for a 0.5 s pig rotation doubles the rotation speed.
                float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                if (leftTime < mPigCart.mLerpForPigRotate.mfAllTime)
                {
                    workerRotateFixedRate = mPigCart.mLerpForPigRotate.mfAllTime / leftTime;
                }
                else
                {
                    workerRotateFixedRate = 1;
                }
            }
            // This runs on every frame, even when no turn was scheduled on this fragment.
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
                // The position is applied before RotateCheck, so the thresholds see this frame's
                // rate.
                mPigCart.SetPigPostion(mLerp.vRun(pDeltaTime));

                RotateCheck();

                // At the end of a fragment: after the pause fragment, making starts; after the
                // second-to-last fragment the pause fragment runs without advancing the index;
                // after any other fragment the pig steps to the next one.
                if (mLerp.isFinished())
                {
                    if (isLast)
                    {
                        mPigCart.PlayPigCrossFade("idle", 1.0f, 0, 0.2f);
                        mPigCart.ChangeHumanState("make");
                    }
                    else if (mPigCart.mCurPigPathFragmentIndex == mPigCart.mOnPath.GetFragmentCount() - 2)
                    {
                        PauseResetLerp();
                    }
                    else
                    {
                        mPigCart.mCurPigPathFragmentIndex++;
                        ResetLerp();
                    }
                }
            }
        }
    }
}
