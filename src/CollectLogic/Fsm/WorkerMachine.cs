/*
 * Moves collect workers along their paths through states run by a WorkerMachine, which holds the
 * worker every state uses. WorkerStateForward walks the forward fragments of mOnPath and changes
 * to the make state before the final one. The back states walk the back fragments. After the
 * second-to-last one they switch to a random scene path, submit a coin, pause one second, walk the
 * last fragment, then change to forward with false, restarting at fragment 0. Each fragment gets a
 * length-based share of mMoveTime. Turns start early enough to end with the fragment.
 * WorkerStateHandCartBack also tilts the cart on slopes.
 */
using UnityEngine;
namespace CollectLogic.Fsm
{
    /// <summary>
    /// Machine for one worker. The states read mWorker from it in their constructors, so it must be
    /// set before any state is built.
    /// </summary>
    public class WorkerMachine : FsmMachine
    {
        public CollectWorkerBase mWorker;
        public WorkerMachine(CollectWorkerBase worker)
        {
            mWorker = worker;
        }
    }

    /// <summary>
    /// Return trip of a normal worker. It casts the worker to CollectWorkerNormal, so building it
    /// for another worker type throws.
    /// </summary>
    public class WorkerStateBack : WorkerStateBase
    {
        public CollectWorkerNormal mNormal;
        clTimerBetweenValue mLerp;
        /// <summary>
        /// Fragment progress, from 0 to 1, at which the early turn starts; 0 means turn at once.
        /// </summary>
        float DirRotateDistanceRate = 0;
        /// <summary>
        /// Set once the early turn for the current fragment has begun, or when that fragment needs
        /// none.
        /// </summary>
        bool isPreChangeDir = false;
        /// <summary>
        /// Multiplier on the turn's time step. It stays 0 until the first early turn, so no turning
        /// happens before it.
        /// </summary>
        float workerRotateFixedRate = 0;
        /// <summary>
        /// True while the worker pauses after submitting; Update does nothing else until relaxTime
        /// runs out.
        /// </summary>
        public bool isRelaxing;
        float relaxTime;
        public WorkerStateBack(WorkerMachine machine) : base(machine, machine.mWorker,
            WorkerState.eWorkerBack)
        {
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one);
            mNormal = (CollectWorkerNormal)mWorker;
        }
        public override void Init(params object[] pParas)
        {
        }
        /// <summary>
        /// pParas[0] must be a bool. With true the current fragment and timers are kept. With false
        /// the trip restarts at the first back fragment.
        /// </summary>
        public override void OnEnter(params object[] pParas)
        {
            mWorker.PlayRunEffect();
            bool IsKeepDir = (bool)pParas[0];
            mWorker.PlayCrossFade("move", mWorker.GetMoveSpeed(), 0, 0.2f);
            if (IsKeepDir)
            {
            }
            else
            {
                mWorker.mCurPathFragmentIndex = 0;

                var item = mWorker.mOnPath.NormalBackFirstFragment;
                mLerp.resetVector(item.mBeginNode, item.mEndNode);
                // Fragment time is the fragment's share of the back distance times mMoveTime. A
                // fragment of 3 on a back path of 12 with mMoveTime 8 takes 2.
                mLerp.resetTime(item.mDistance /
                    mWorker.mBackPathDistance * mWorker.mMoveTime);
                mLerp.mbIsStarted = true;

                isPreChangeDir = false;

                mWorker.mGameObejct.TurnDirectionByPoint(mWorker.mOnPath.NormalBackFirstFragment.mEndNode);

                // The early turn aims at the direction of the next back fragment.
                var angle = Mathf.Abs(mWorker.GetDirAngleByFragment(mWorker.mOnPath.GetBackFragment(1)));
                // If turning takes longer than the fragment, the turn starts at once (rate 0).
                // Otherwise it starts so it ends with the fragment: a turn of 0.5 on a fragment of
                // 2 gives 1 − 0.25 = 0.75.
                var time = angle / CollectWorkerBase.DirRotateSpeed * 1;
                if (time > mLerp.mfAllTime)
                {
                    DirRotateDistanceRate = 0;

                }
                else
                {
                    DirRotateDistanceRate = 1 - time / mLerp.mfAllTime;
                }

            }
        }
        public override void OnExit(params object[] pParas)
        {
            mWorker.StopRunEffect();
        }

        /// <summary>
        /// Sets up the fragment at mCurPathFragmentIndex and chooses the next early turn. On the
        /// last fragment the worker faces the fragment and later turns toward the first forward
        /// fragment. On the second-to-last no early turn is done. Otherwise the angle comes from
        /// GetBackChangeDirAngle.
        /// </summary>
        public void ResetLerp()
        {
            var item = mWorker.mOnPath.GetBackFragment(mWorker.mCurPathFragmentIndex);

            mLerp.resetVector(item.mBeginNode, item.mEndNode);
            mLerp.resetTime(item.mDistance / mWorker.mBackPathDistance * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;
            if (mWorker.mCurPathFragmentIndex == mWorker.mOnPath.GetBackFragmentCount() - 1)
            {
                mWorker.ChangeDirectionByCollectFragment(item);
            }

            isPreChangeDir = false;

            float angle = 0;
            if (mWorker.mCurPathFragmentIndex == mWorker.mOnPath.GetBackFragmentCount() - 1)
            {
                angle = Mathf.Abs(mWorker.GetDirAngleByFragment(mWorker.mOnPath.GetFirstFragment()));
                // Within this state the last fragment is only set up after FinishSubmit, so
                // relaxTime is already 1 here.
                isRelaxing = true;
            }
            else if (mWorker.mCurPathFragmentIndex ==
                mWorker.mOnPath.GetBackFragmentCount() - 2)
            {
                isPreChangeDir = true;
            }
            else
            {
                angle = Mathf.Abs(mWorker.GetBackChangeDirAngle());
            }

            var time = angle / CollectWorkerBase.DirRotateSpeed * 1;
            if (time > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;

            }
            else
            {
                DirRotateDistanceRate = 1 - time / mLerp.mfAllTime;
            }
        }

        /// <summary>
        /// The pause counts unscaled time and blocks both movement and turning. After it, the step
        /// is scaled by the move speed buff, which also speeds up the turn.
        /// </summary>
        public override void Update(float pDeltaTime)
        {
            if (isRelaxing)
            {
                relaxTime -= pDeltaTime;
                if (relaxTime <= 0)
                {
                    isRelaxing = false;
                }
                return;
            }

            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            // Runs before the early-turn check below, so a new workerRotateFixedRate takes effect
            // from the next frame.
            mWorker.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);

            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mWorker.SetPostion(mLerp.vRun(pDeltaTime));

                if (mLerp.isFinished())
                {
                    // Last fragment done: change to forward with false, which restarts forward at
                    // fragment 0.
                    if (mWorker.mCurPathFragmentIndex == mWorker.mOnPath.GetBackFragmentCount() - 1)
                    {
                        mWorker.PlayRushSound();
                        mMachine.ChangeState("forward", false);

                    }
                    else if (mWorker.mCurPathFragmentIndex ==
                         mWorker.mOnPath.GetBackFragmentCount() - 2)
                    {
                        // ChangePath runs before ResetLerp, so the final fragment is read from the
                        // path mOnPath holds after the change.
                        mWorker.ChangePath(Single<MergeLogicManager>.m_Instance.mScene.RandomPath());
                        mWorker.mCurPathFragmentIndex++;
                        FinishSubmit();
                        ResetLerp();
                    }

                    else
                    {
                        mWorker.mCurPathFragmentIndex++;

                        ResetLerp();
                    }

                }
            }
            if (!isPreChangeDir && mLerp.getRate() >= DirRotateDistanceRate)
            {
                isPreChangeDir = true;
                if (mWorker.mCurPathFragmentIndex == mWorker.mOnPath.GetBackFragmentCount() - 1)
                {
                    mWorker.TurnToFragment(mWorker.mOnPath.GetFirstFragment());
                }
                else
                {
                    mWorker.BeginBackMoveRoate();
                }

                // If less time is left than the worker's turn needs, the turn is sped up to fit.
                // 0.25 left for a turn of 0.5 gives a factor of 2.
                var leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                if (leftTime < mWorker.mLerpForRotate.mfAllTime)
                {
                    workerRotateFixedRate = mWorker.mLerpForRotate.mfAllTime / leftTime;
                }
                else
                {
                    workerRotateFixedRate = 1;
                }
            }
        }
        /// <summary>
        /// Starts the one-second pause, hides the carried stone and submits a coin with the
        /// worker's mBasePro.
        /// </summary>
        public void FinishSubmit()
        {
            isRelaxing = true;
            relaxTime = 1;
            mNormal.mStone.Hide();
            Single<MergeLogicManager>.m_Instance.mScene.SubmitCoin(mWorker.mBasePro);
        }
    }

    /// <summary>
    /// Outward trip along the forward fragments. It stops one short of the last fragment and leaves
    /// that to the make state.
    /// </summary>
    public class WorkerStateForward : WorkerStateBase
    {

        clTimerBetweenValue mLerp;
        float DirRotateDistanceRate = 0;
        bool isPreChangeDir = false;
        float workerRotateFixedRate = 0;
        public WorkerStateForward(WorkerMachine machine) : base(machine, machine.mWorker,
            WorkerState.eWorkerFoward)
        {
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one);
        }
        public override void Init(params object[] pParas)
        {
        }
        /// <summary>
        /// With false the walk starts at fragment 0 and the move animation plays. With true nothing
        /// is reset, so the current fragment continues.
        /// </summary>
        public override void OnEnter(params object[] pParas)
        {
            mWorker.PlayRunEffect();

            bool IsKeepDir = (bool)pParas[0];
            if(IsKeepDir)
            {
            }
            else
            {
                mWorker.mCurPathFragmentIndex = 0;
                ResetLerp();
                mWorker.PlayCrossFade("move", mWorker.GetMoveSpeed(), 0, 0.2f);

            }
        }

        public override void OnExit(params object[] pParas)
        {
            mWorker.StopRunEffect();
        }

        public void ResetLerp()
        {
            var item = mWorker.mOnPath.GetFragment(mWorker.mCurPathFragmentIndex);
            mLerp.resetVector(item.mBeginNode, item.mEndNode);
            // Uses mPathDistance, the forward length, for the time share.
            mLerp.resetTime(item.mDistance / mWorker.mPathDistance * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;
            isPreChangeDir = false;

            var angle = Mathf.Abs(mWorker.GetChangeDirAngle());
            var time = angle / CollectWorkerBase.DirRotateSpeed * 1;
            if (time > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;

            }
            else
            {
                DirRotateDistanceRate = 1 - time / mLerp.mfAllTime;
            }
        }

        public override void Update(float pDeltaTime)
        {
            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            // Checked before DirRotateUpdate, so the new factor applies in the same frame.
            if (!isPreChangeDir && mLerp.getRate() >= DirRotateDistanceRate)
            {
                isPreChangeDir = true;
                mWorker.BeginMoveRoate();
                var leftTime = (1-mLerp.getRate()) * mLerp.mfAllTime;
                if (leftTime < mWorker.mLerpForRotate.mfAllTime)
                {
                    workerRotateFixedRate = mWorker.mLerpForRotate.mfAllTime / leftTime;
                }
                else
                {
                    workerRotateFixedRate = 1;
                }
            }
          
            mWorker.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);

            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mWorker.SetPostion(mLerp.vRun(pDeltaTime));

                if (mLerp.isFinished())
                {
                    // The index is advanced first, so mCurPathFragmentIndex points at the last
                    // fragment when make starts; make gets no parameters.
                    if (mWorker.mCurPathFragmentIndex == mWorker.mOnPath.GetFragmentCount() - 2)
                    {
                        mWorker.mCurPathFragmentIndex++;
                        mMachine.ChangeState("make");
                    }

                    else
                    {
                        
                        mWorker.mCurPathFragmentIndex++;
                        ResetLerp();
                    }

                }
            }
        }
    }


    /// <summary>
    /// Return trip of a hand-cart worker. It uses the same fragment walk and early turns as
    /// WorkerStateBack. It adds a cart tilt on MoveUp and MoveDown fragments, a hide near the end,
    /// and a show after the path change.
    /// </summary>
    public class WorkerStateHandCartBack : WorkerStateBase
    {
        public CollectWorkerHandCart mHandCart;
        clTimerBetweenValue mLerp;
        /// <summary>
        /// Drives the cart's tilt angle. It is separate from the worker's own mLerpForRotate, which
        /// times the heading turn.
        /// </summary>
        clTimerBetweenValue mLerpForRotate;
        float DirRotateDistanceRate = 0;
        bool isPreChangeDir = false;
        float workerRotateFixedRate = 0;
        /// <summary>
        /// isUping and isDowning level the cart on the current slope fragment; isPreUping and
        /// isPreDowning tilt it toward the next one. Each flag is cleared when RotateCheck acts on
        /// it.
        /// </summary>
        bool isUping, isDowning, isPreUping, isPreDowning;
        /// <summary>
        /// Fragment progress at which the pre-tilt (preRate) or the levelling (resumeRate) starts.
        /// </summary>
        float preRate, resumeRate;
        bool isRelaxing;
        float relaxTime;
        /// <summary>
        /// Set while walking the second-to-last back fragment, so the cart hides once that fragment
        /// passes AI_HandCart_Back_LastHide_Rate.
        /// </summary>
        bool isCheckForLastBack;
        public WorkerStateHandCartBack(WorkerMachine machine) : base(machine, machine.mWorker,
            WorkerState.eHandCartWorkerBack)
        {
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one);
            mLerpForRotate = new clTimerBetweenValue(0.5f, 0, 1);

            mHandCart = (CollectWorkerHandCart)machine.mWorker;

        }
        /// <summary>
        /// Unlike WorkerStateBack it reads no parameter. It always restarts at back fragment 0 and
        /// first turns to face it.
        /// </summary>
        public override void OnEnter(params object[] pParas)
        {
            mWorker.PlayRunEffect();
            isRelaxing = false;
            isUping = isDowning = isPreUping = isPreDowning = false;
            mHandCart.mCurPathFragmentIndex = 0;
            mHandCart.ChangeDirectionByCollectFragment(mHandCart.mOnPath.GetBackFragment(mHandCart.mCurPathFragmentIndex));
            ResetLerp();
            mHandCart.PlayCrossFade("move", mHandCart.GetMoveSpeed(), 0, 0.2f);
            mHandCart.PlayCarCrossFade("move", mHandCart.GetMoveSpeed(), 0, 0.2f);
            isCheckForLastBack = false;
        }

        public override void OnExit(params object[] pParas)
        {
            mWorker.StopRunEffect();
        }

        /// <summary>
        /// Sets up the final back fragment after the path change. It faces that fragment and plans
        /// the early turn toward the first forward fragment, without touching the tilt flags.
        /// </summary>
        public void ResetLerpForLast()
        {
            var item = mHandCart.mOnPath.GetBackFragment(mHandCart.mCurPathFragmentIndex);

            mLerp.resetVector(item.mBeginNode, item.mEndNode);
            mLerp.resetTime(item.mDistance / mHandCart.mPathDistance * mHandCart.mMoveTime);
            mLerp.mbIsStarted = true;
            mHandCart.ChangeDirectionByCollectFragment(item);
            isPreChangeDir = false;

            var angle = Mathf.Abs(mHandCart.GetDirAngleByFragment(mHandCart.mOnPath.GetFirstFragment()));
            var time = angle / CollectWorkerBase.DirRotateSpeed * 1;
            if (time > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;

            }
            else
            {
                DirRotateDistanceRate = 1 - time / mLerp.mfAllTime;
              
            }
        }
        public void ResetLerp()
        {
            var item = mHandCart.mOnPath.GetBackFragment(mHandCart.mCurPathFragmentIndex);

            mLerp.resetVector(item.mBeginNode, item.mEndNode);
            mLerp.resetTime(item.mDistance / mHandCart.mPathDistance * mHandCart.mMoveTime);
            mLerp.mbIsStarted = true;

            // A slope fragment needs the cart levelled again at its resumeRate.
            if (item.mType == PathFragmentType.MoveUp)
            {
                isUping = true;
                resumeRate = item.mHandCartResumeRate;
            }
            else if (item.mType == PathFragmentType.MoveDown)
            {
                isDowning = true;
                resumeRate = item.mHandCartResumeRate;
            }
            // Looks ahead only while the next fragment is not the last, so no pre-tilt is planned
            // toward the final fragment.
            if (mHandCart.mCurPathFragmentIndex < (mHandCart.mOnPath.GetBackFragmentCount() - 2))
            {
                var preItem = mHandCart.mOnPath.GetBackFragment(mHandCart.mCurPathFragmentIndex + 1);
                if (preItem.mType == PathFragmentType.MoveUp)
                {
                    isPreUping = true;
                    preRate = preItem.mHandCartPreRate;
                }
                else if (preItem.mType == PathFragmentType.MoveDown)
                {
                    isPreDowning = true;
                    preRate = preItem.mHandCartPreRate;
                }
            }
            // On the second-to-last fragment no early turn is planned; the path change then sets
            // up the last fragment through ResetLerpForLast.
            if(mHandCart.mCurPathFragmentIndex != (mHandCart.mOnPath.GetBackFragmentCount() - 2))
            {
                isPreChangeDir = false;
                var angle = Mathf.Abs(mHandCart.GetBackChangeDirAngle());
                var time = angle / CollectWorkerBase.DirRotateSpeed * 1;
                if (time > mLerp.mfAllTime)
                {
                    DirRotateDistanceRate = 0;

                }
                else
                {
                    DirRotateDistanceRate = 1 - time / mLerp.mfAllTime;
                   
                }
            }
            else
            {
                isPreChangeDir = true;
            }
        }

        /// <summary>
        /// When a flag's rate is reached, starts a tilt lerp from the cart's current X angle to its
        /// target over the time left in the fragment. The checks run in order, so a later one in
        /// the same frame replaces an earlier lerp.
        /// </summary>
        public void RotateCheck()
        {
            if (isUping && mLerp.getRate() >= resumeRate)
            {
                isUping = false;

                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);

                var localAngle = mHandCart.mHandCartObj.transform.localEulerAngles.x;
                // Euler X comes back between 0 and 360. Mapping 350 to −10 makes the lerp to 0
                // cover 10 degrees instead of 350.
                if (localAngle > 180)
                    localAngle -= 360;

                mLerpForRotate.resetFloat(localAngle, 0);
                mLerpForRotate.mbIsStarted = true;
                Debug.Log("isUping: begin:" + localAngle + " end:"+0);

            }
            if (isDowning && mLerp.getRate() >= resumeRate)
            {
                isDowning = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mHandCart.mHandCartObj.transform.localEulerAngles.x, 0);
                mLerpForRotate.mbIsStarted = true;
                Debug.Log("isDowning: begin:" + mHandCart.mHandCartObj.transform.localEulerAngles.x + " end:" + 0);

            }
            if (isPreUping && mLerp.getRate() >= preRate)
            {
                var item = mHandCart.mOnPath.GetBackFragment(mHandCart.mCurPathFragmentIndex + 1);

                isPreUping = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mHandCart.mHandCartObj.transform.localEulerAngles.x, item.mAngle);
                mLerpForRotate.mbIsStarted = true;
                Debug.Log("isPreUping: begin:" + mHandCart.mHandCartObj.transform.localEulerAngles.x + " end:" + item.mAngle);

            }
            if (isPreDowning && mLerp.getRate() >= preRate)
            {
                var item = mHandCart.mOnPath.GetBackFragment(mHandCart.mCurPathFragmentIndex + 1);
                isPreDowning = false;
                mLerpForRotate.resetTime((1 - mLerp.getRate()) * mLerp.mfAllTime);
                mLerpForRotate.resetFloat(mHandCart.mHandCartObj.transform.localEulerAngles.x, item.mAngle);
                mLerpForRotate.mbIsStarted = true;
                Debug.Log("isPreDowning: begin:" + mHandCart.mHandCartObj.transform.localEulerAngles.x + " end:" + item.mAngle);

            }
        }

        /// <summary>
        /// Same pause and scaled step as WorkerStateBack. Then come the hide check, the early turn,
        /// the cart tilt, and the move with its tilt checks, in that order.
        /// </summary>
        public override void Update(float pDeltaTime)
        {
            if (isRelaxing)
            {
                relaxTime -= pDeltaTime;
                if (relaxTime <= 0)
                {
                    isRelaxing = false;
                }
                return;
            }

            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            if (isCheckForLastBack)
            {
                if (mLerp.getRate() >= SceneConfig.AI_HandCart_Back_LastHide_Rate)
                {
                    isCheckForLastBack = false;
                    mHandCart.VirtualHide();
                }
            }
            if (!isPreChangeDir && mLerp.getRate() >= DirRotateDistanceRate)
            {
                isPreChangeDir = true;
                if (mHandCart.mCurPathFragmentIndex == mHandCart.mOnPath.GetBackFragmentCount() - 1)
                {
                    // On the last fragment the worker turns back toward the start of the path.
                    mHandCart.TurnToBegin();

                }
                else
                {
                    mHandCart.BeginBackMoveRoate();
                }

                var leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                if (leftTime < mHandCart.mLerpForRotate.mfAllTime)
                {
                    workerRotateFixedRate = mHandCart.mLerpForRotate.mfAllTime / leftTime;
                }
                else
                {
                    workerRotateFixedRate = 1;
                }
            }
            mHandCart.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);

            if (mLerpForRotate.mbIsStarted)
            {
                mHandCart.SetCarRoatation(mLerpForRotate.fRun(pDeltaTime));
                if (mLerpForRotate.isFinished())
                {
                    mLerpForRotate.mbIsStarted = false;
                }
            }

            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mHandCart.SetPostion(mLerp.vRun(pDeltaTime));

                RotateCheck();
                if (mLerp.isFinished())
                {
                    if (mHandCart.mCurPathFragmentIndex == mHandCart.mOnPath.GetBackFragmentCount() - 1)
                    {
                        mHandCart.PlayRushSound();
                        mMachine.ChangeState("forward", false);
                        Debug.Log("-------------------finish------------");
                    }

                    else if (mHandCart.mCurPathFragmentIndex ==
                         mHandCart.mOnPath.GetBackFragmentCount() - 2)
                    {


                        // Path change, submit and last-fragment setup work as in WorkerStateBack;
                        // then the hidden cart is shown again.
                        mHandCart.ChangePath(Single<MergeLogicManager>.m_Instance.mScene.RandomPath());
                        mHandCart.mCurPathFragmentIndex++;
                        FinishSubmit();
                        ResetLerpForLast();
                        mHandCart.VirtualShow();
                    }
                    else if (mHandCart.mCurPathFragmentIndex ==
                        mHandCart.mOnPath.GetBackFragmentCount() - 3)
                    {
                        // Finishing the third-from-last fragment arms the hide check for the
                        // second-to-last.
                        isCheckForLastBack = true;
                        mHandCart.mCurPathFragmentIndex+=1;
                        ResetLerp();
                    }
                    else
                    {
                        mHandCart.mCurPathFragmentIndex += 1;

                        ResetLerp();
                    }

                }
            }
        }


        public void FinishSubmit()
        {
            isRelaxing = true; 
            relaxTime = 1;
            mHandCart.mStone.Hide();
            Single<MergeLogicManager>.m_Instance.mScene.SubmitCoin(mWorker.mBasePro);
        }
    }
}
