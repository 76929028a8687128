/*
 * Walks the pig-cart worker forward along its path fragments, starting from index 0 on entry. Each
 * fragment lasts its share of the total path distance times mMoveTime. The heading turn toward the
 * next fragment begins at DirRotateDistanceRate, so it ends with the fragment, and it is sped up
 * if too little time is left. After fragment count-2 finishes, the index moves to the last
 * fragment and "idle_1" plays. No further fragment is set up, and this state does not change the
 * machine itself.
 */
using UnityEngine;
using DG.Tweening;

namespace CollectLogic.Fsm
{
    public class WorkerStatePigCartForward : WorkerStateBase
    {
        public CollectWorkerPigCart mPigCart;
        clTimerBetweenValue mLerp;
        float DirRotateDistanceRate = 0;
        bool isPreChangeDir = false;
        float workerRotateFixedRate;
        public WorkerStatePigCartForward(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.ePigCartHumanForward)
        {
            mLerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one, false);
            mPigCart = (CollectWorkerPigCart)machine.mWorker;
        }

        public override void Init(params object[] pParas)
        {
        }

        public override void OnEnter(params object[] pParas)
        {
            mPigCart.PlayRunEffect();
            mPigCart.mCurPathFragmentIndex = 0;
            // The index must be reset before ResetLerp reads the fragment at it.
            ResetLerp();
            mPigCart.PlayCrossFade("move", mPigCart.GetMoveSpeed(),0, 0.2f);
        }

        public override void OnExit(params object[] pParas)
        {
            mPigCart.StopRunEffect();
        }

        public void ResetLerp()
        {
            CollectPathFragment fragment = mWorker.mOnPath.GetFragment(mWorker.mCurPathFragmentIndex);
            mLerp.resetVector(fragment.mBeginNode, fragment.mEndNode);
            // Example: a 2-unit fragment on a 20-unit path with mMoveTime 10 lasts 1 s.
            mLerp.resetTime((fragment.mDistance / mWorker.mPathDistance) * mWorker.mMoveTime);
            mLerp.mbIsStarted = true;
            isPreChangeDir = false;
            // The angle toward the next fragment is the one that BeginMoveRoate later turns
            // through.
            float angle = Mathf.Abs(mPigCart.GetChangeDirAngle());
            float turnTime = (angle / CollectWorkerBase.DirRotateSpeed) * 1.0f;
            if (turnTime > mLerp.mfAllTime)
            {
                DirRotateDistanceRate = 0;
            }
            else
            {
                // Example: a 45 degree turn at a DirRotateSpeed of 90 takes 0.5 s, so in a 1 s
                // fragment it starts halfway.
                DirRotateDistanceRate = 1 - (turnTime / mLerp.mfAllTime);
            }
        }

        public override void Update(float pDeltaTime)
        {
            // The move-speed buff scales both the position lerp and the heading turn.
            pDeltaTime *= SceneConfig.BuffForMoveSpeed;
            if (!isPreChangeDir)
            {
                if (mLerp.getRate() >= DirRotateDistanceRate)
                {
                    isPreChangeDir = true;
                    mPigCart.BeginMoveRoate();
                    float leftTime = (1 - mLerp.getRate()) * mLerp.mfAllTime;
                    if (leftTime < mPigCart.mLerpForRotate.mfAllTime)
                    {
                        // Example: a 0.3 s turn with 0.1 s left runs at 3x.
                        workerRotateFixedRate = mPigCart.mLerpForRotate.mfAllTime / leftTime;
                    }
                    else
                    {
                        workerRotateFixedRate = 1.0f;
                    }
                }
            }
            // This runs every frame. Until the first turn starts, workerRotateFixedRate is still
            // 0, so no turn time passes.
            mPigCart.DirRotateUpdate(pDeltaTime * workerRotateFixedRate);

            if (mLerp.mbIsStarted && !mLerp.mbIsFinished)
            {
                mPigCart.SetPostion(mLerp.vRun(pDeltaTime));
                if (mLerp.isFinished())
                {
                    // Example with 4 fragments: finishing fragments 0 and 1 sets up 1 and 2.
                    // Finishing fragment 2 moves the index to 3 and plays idle.
                    if (mPigCart.mCurPathFragmentIndex == mPigCart.mOnPath.GetFragmentCount() - 2)
                    {
                        mPigCart.mCurPathFragmentIndex++;
                        mPigCart.PlayCrossFade("idle_1", 1,0, 0.2f);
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
