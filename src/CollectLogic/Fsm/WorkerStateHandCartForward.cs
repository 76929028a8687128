/*
 * Moves a hand-cart worker forward along its path one fragment at a time. mLerp interpolates the
 * position, and a second lerp, mLerpForRotate, tilts the cart body on slopes. For each ordinary
 * fragment, ResetLerp sets the duration to the fragment's share of the total path distance times
 * mMoveTime. It also flags the current and next slope fragments and computes
 * DirRotateDistanceRate, the lerp progress at which the heading turn must begin so that it ends
 * with the fragment. Update advances both lerps, starts the heading turn once that rate is
 * reached, and calls RotateCheck for the tilt. At each fragment end it picks the next setup:
 * ResetLerp, ResetLerpForCartOff for the second-to-last fragment, or a switch to "offGo".
 */
using UnityEngine;
using CollectLogic.Fsm;

namespace CollectLogic.Fsm
{
    public class WorkerStateHandCartForward : WorkerStateBase
    {
        public CollectWorkerHandCart mHandCart;
        /// <summary>
        /// Position lerp from the fragment's begin node to its end node. Its rate, from 0 to 1,
        /// drives every timing decision in this state.
        /// </summary>
        clTimerBetweenValue mLerp;
        /// <summary>
        /// Pitch lerp for the cart body. RotateCheck starts it, and Update applies it through
        /// SetCarRoatation until it finishes.
        /// </summary>
        clTimerBetweenValue mLerpForRotate;
        /// <summary>
        /// Lerp rate at which the heading turn must begin, so that a turn lasting angle /
        /// DirRotateSpeed ends with the fragment. A value of 0 means the turn starts at once.
        /// </summary>
        float DirRotateDistanceRate = 0;
        /// <summary>
        /// Set once the heading turn for the current fragment has been started, so Update starts it
        /// only once per fragment.
        /// </summary>
        bool isPreChangeDir = false;
        /// <summary>
        /// Multiplier on delta time for DirRotateUpdate. It is above 1 when less time is left in
        /// the fragment than the turn needs.
        /// </summary>
        float workerRotateFixedRate;
        /// <summary>
        /// isUping and isDowning mark the current fragment as a slope. RotateCheck clears each one
        /// when it starts lerping the tilt back to 0.
        /// </summary>
        bool isUping;
        bool isDowning;
        /// <summary>
        /// isPreUping and isPreDowning mark the next fragment as a slope. RotateCheck clears each
        /// one when it starts tilting toward that fragment's angle.
        /// </summary>
        bool isPreUping;
        bool isPreDowning;
        float preRate;
        /// <summary>
        /// Lerp rate on a slope fragment after which the tilt starts returning to level.
        /// </summary>
        float resumeRate;
        public WorkerStateHandCartForward(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eHandCartWorkerFoward)
        {
            // These ranges are replaced by resetVector and resetFloat before either lerp is run.
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one, false);
            mLerpForRotate = new clTimerBetweenValue(0.5f, 0.0f, 1.0f, false);
            // The cast requires the machine's worker to be a CollectWorkerHandCart; any other type
            // throws InvalidCastException.
            mHandCart = (CollectWorkerHandCart)machine.mWorker;

        }

        public override void Init(params object[] pParas)
        {
        }

        public override void OnEnter(params object[] pParas)
        {
            mHandCart.PlayRunEffect();
            // pParas[0] must be a boxed bool. The slope flags below are cleared in both cases, but
            // with true the fragment index, lerps and animations are left as they were.
            bool isKeepDir = (bool)pParas[0];
            isUping = false;
            isDowning = false;
            isPreUping = false;
            isPreDowning = false;
            if (isKeepDir)
            {
            }
            else
            {
                // The index must be 0 before ResetLerp reads the current fragment from it.
                mHandCart.mCurPathFragmentIndex = 0;
                ResetLerp();
                mHandCart.ChangeDirection();
                // The worker and the cart both cross-fade to "move" at the worker's move speed.
                mHandCart.PlayCrossFade("move", mHandCart.GetMoveSpeed(),0, 0.2f);
                mHandCart.PlayCarCrossFade("move", mHandCart.GetMoveSpeed(),0,0.2f);
            }
        }

        public override void OnExit(params object[] pParas)
        {
            mHandCart.StopRunEffect();
        }


        /// <summary>
        /// Sets up the last forward fragment (index count-2). It works like ResetLerp, but it sets
        /// no slope flags and times the turn from GetOffDirAngle, toward the direction used by
        /// TurnToCartOff.
        /// </summary>
        public void ResetLerpForCartOff()
        {
            CollectPathFragment fragment = mHandCart.mOnPath.GetFragment(mHandCart.mCurPathFragmentIndex);
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            // Example: a 4-unit fragment on a 20-unit path with mMoveTime 10 lasts 4 / 20 * 10 = 2
            // s.
            mLerp.resetTime((fragment.mDistance / mHandCart.mPathDistance) * mHandCart.mMoveTime);
            mLerp.mbIsStarted = true;
            isPreChangeDir = false;
            float angle = Mathf.Abs(mHandCart.GetOffDirAngle());
            // Example: a 90 degree turn at a DirRotateSpeed of 180 takes 0.5 s.
            float turnTime = (angle / CollectWorkerBase.DirRotateSpeed) * 1.0f;
            if (turnTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                // Continuing the example, with a 2 s fragment the rate is 1 - 0.5 / 2 = 0.75, so
                // the turn starts at 75 % of the fragment. A turn longer than the fragment gives 0
                // instead, and Update then speeds it up.
                DirRotateDistanceRate = 1 - (turnTime / mLerp.mfAllTime);
            }
        }
        public void ResetLerp()
        {
            CollectPathFragment fragment = mHandCart.mOnPath.GetFragment(mHandCart.mCurPathFragmentIndex);
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            mLerp.resetTime((fragment.mDistance / mHandCart.mPathDistance) * mHandCart.mMoveTime);
            mLerp.mbIsStarted = true;
            // The slope flags are only set here; RotateCheck is what clears them.
            if (fragment.mType == PathFragmentType.MoveUp)
            {
                isUping = true;
                resumeRate = fragment.mHandCartResumeRate;
            }
            else if (fragment.mType == PathFragmentType.MoveDown)
            {
                isDowning = true;
                resumeRate = fragment.mHandCartResumeRate;
            }
            // Looks ahead only while the next fragment is not the last one. Example: with 5
            // fragments, indexes 0 to 2 inspect fragments 1 to 3.
            if(mHandCart.mCurPathFragmentIndex < mHandCart.mOnPath.GetFragmentCount() - 2)
            {
                CollectPathFragment NextFragment = mHandCart.mOnPath.GetFragment(mHandCart.mCurPathFragmentIndex + 1);
                if (NextFragment.mType == PathFragmentType.MoveUp)
                {
                    isPreUping = true;
                    // preRate is shared by both slope directions; a later fragment overwrites it.
                    preRate = NextFragment.mHandCartPreRate;
                }
                else if (NextFragment.mType == PathFragmentType.MoveDown)
                {
                    isPreDowning = true;
                    preRate = NextFragment.mHandCartPreRate;
                }
            }
            isPreChangeDir = false;
            // The heading turn is timed from GetChangeDirAngle, toward the next fragment, which
            // BeginMoveRoate later starts.
            float angle = Mathf.Abs(mHandCart.GetChangeDirAngle());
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


        /// <summary>
        /// Called every frame after the position advances. Each flag fires once, when the lerp rate
        /// crosses its threshold, and starts mLerpForRotate for the fragment's remaining time, so
        /// the tilt ends with the fragment. Example: at rate 0.8 of a 2 s fragment, the tilt runs
        /// 0.4 s. The pre-slope branches run last, so if several flags fire in one frame, their
        /// target wins.
        /// </summary>
        public void RotateCheck()
        {
            if (isUping)
            {
                if (mLerp.getRate() >= resumeRate)
                {
                    isUping = false;
                    mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                    float beginAngle = mHandCart.mHandCartObj.transform.localEulerAngles.x;
                    // localEulerAngles.x lies between 0 and 360, so values above 180 are turned
                    // negative. This lets the lerp to 0 take the short way: 350 becomes -10,
                    // giving -10 to 0 rather than 350 to 0.
                    if (beginAngle > 180)
                    {
                        beginAngle -= 360;
                    }
                    mLerpForRotate.resetFloat(beginAngle, 0);
                    mLerpForRotate.mbIsStarted = true;
                }
            }
            if (isDowning)
            {
                if (mLerp.getRate() >= resumeRate)
                {
                    isDowning = false;
                    mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                    mLerpForRotate.resetFloat(mHandCart.mHandCartObj.transform.localEulerAngles.x, 0);
                    mLerpForRotate.mbIsStarted = true;
                }
            }
            
            if (isPreUping)
            {
                if (mLerp.getRate() >= preRate)
                {
                    CollectPathFragment NextPartFragment = mHandCart.mOnPath.GetFragment(mHandCart.mCurPathFragmentIndex + 1);
                    isPreUping = false;
                    mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                    // The target pitch is the next fragment's mAngle, reached as this fragment
                    // ends.
                    mLerpForRotate.resetFloat(mHandCart.mHandCartObj.transform.localEulerAngles.x, NextPartFragment.mAngle);
                    mLerpForRotate.mbIsStarted = true;

                    Debug.Log("isPreUping: begin:" + (mHandCart.mHandCartObj.transform.localEulerAngles.x).ToString()
                        + " end:" + NextPartFragment.mAngle.ToString());
                }
            }
            if (isPreDowning)
            {
                if (mLerp.getRate() >= preRate)
                {
                    CollectPathFragment NextPartFragment = mHandCart.mOnPath.GetFragment(mHandCart.mCurPathFragmentIndex + 1);
                    isPreDowning = false;
                    mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                    mLerpForRotate.resetFloat(mHandCart.mHandCartObj.transform.localEulerAngles.x, NextPartFragment.mAngle);
                    mLerpForRotate.mbIsStarted = true;

                    Debug.Log("isPreDowning: begin:" + (mHandCart.mHandCartObj.transform.localEulerAngles.x).ToString()
                        + " end:" + NextPartFragment.mAngle.ToString());
                }
            }
        }

        public override void Update(float pDeltaTime)
        {
            // The global move-speed buff scales position, heading and tilt alike.
            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            if (!isPreChangeDir)
            {
                if (mLerp.getRate() >= DirRotateDistanceRate)
                {
                    isPreChangeDir = true;
                    // On the last forward fragment the worker turns toward the cart-off direction;
                    // otherwise it turns toward the next fragment.
                    if (mHandCart.mCurPathFragmentIndex == mHandCart.mOnPath.GetFragmentCount() - 2)
                    {
                        mHandCart.TurnToCartOff();
                    }
                    else
                    {
                        mHandCart.BeginMoveRoate();
                    }
                    float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                    if (leftTime < mHandCart.mLerpForRotate.mfAllTime)
                    {
                        // When less time is left than the turn needs, the turn is sped up by that
                        // ratio. Example: a 0.6 s turn with 0.3 s left runs at 2x. leftTime is
                        // never 0 here because the lerp has not finished yet.
                        workerRotateFixedRate = mHandCart.mLerpForRotate.mfAllTime / leftTime;
                    }
                    else
                    {
                        workerRotateFixedRate = 1.0f;
                    }
                }
            }
            // This runs every frame. Until a turn has first been started, workerRotateFixedRate is
            // still 0 and DirRotateUpdate receives zero time.
            mHandCart.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);

            if (mLerpForRotate.mbIsStarted)
            {
                mHandCart.SetCarRoatation(mLerpForRotate.fRun(pDeltaTime));
                if (mLerpForRotate.isFinished())
                {
                    mLerpForRotate.mbIsStarted = false;
                }
            }

            // Skipped once the lerp has finished and no new fragment was set up.
            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mHandCart.SetPostion(mLerp.vRun(pDeltaTime));
                RotateCheck();
                // Example with 6 fragments: finishing fragments 0 to 2 calls ResetLerp for
                // fragments 1 to 3. Finishing fragment 3 calls ResetLerpForCartOff for fragment 4.
                // Finishing fragment 4 sets the index to 5 and changes to "offGo".
                if (mLerp.isFinished())
                {
                    if (mHandCart.mCurPathFragmentIndex == mHandCart.mOnPath.GetFragmentCount() - 2)
                    {
                        // The index is advanced before the state change, so the next state sees
                        // count-1.
                        mHandCart.mCurPathFragmentIndex++;
                        mMachine.ChangeState("offGo");
                    }
                    else if (mHandCart.mCurPathFragmentIndex == mHandCart.mOnPath.GetFragmentCount() - 3)
                    {
                        mHandCart.mCurPathFragmentIndex++;
                        ResetLerpForCartOff();
                    }
                    else
                    {
                        mHandCart.mCurPathFragmentIndex++;
                        ResetLerp();
                    }
                }
            }
        }

    }
}
