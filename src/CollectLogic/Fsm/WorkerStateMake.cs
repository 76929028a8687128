/*
 * Runs a normal worker's mining loop with the same sizing as the hand-cart version. The production
 * time is split into a whole number of "work1"/"work2" cycles, always a multiple of three, played
 * at the speed that makes them fill that time. Each third raises mStone a level. At level 2 a
 * chest box may be created, and the final "work2" at level 3 changes the machine to "back" with
 * false. Every animation speed here is also multiplied by the scene's mWorkerTimeSpeedRate.
 */
using UnityEngine;

namespace CollectLogic.Fsm
{
    public class WorkerStateMake : WorkerStateBase
    {
        public CollectWorkerNormal mNormal;
        public int[] limitList = new int[3];
        public int curIndex;
        public int curLevel;
        public float ProductTime;
        public int theoryPlayCountInt;
        public float speedRate;
        public bool isCheckWork1;
        public bool isCheckWork2;
        public float curTime;
        private bool isCreateChestBox;
        private int ChestBoxType;
        public WorkerStateMake(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eWorkerMake)
        {
            // The cast requires the worker to be a CollectWorkerNormal; any other type throws
            // InvalidCastException.
            mNormal = (CollectWorkerNormal)mWorker;
        }

        public override void Init(params object[] pParas)
        {
        }

        public override void OnEnter(params object[] pParas)
        {
            ProductTime = mWorker.mProductTime;
            // The production time is divided by the work-time buff and multiplied by the
            // transports buff.
            ProductTime = ProductTime / SceneConfig.BuffForWorkTime * SceneConfig.BuffForTransports;

            float cycleTime = mWorker.GetAnimationLength("work1") + mWorker.GetAnimationLength("work2");
            // Example: 5 s of work with a 2 s cycle gives 2.5 cycles. Then 2.5 / 3 + 0.5 = 1.33
            // truncates to 1, so there are 3 cycles.
            float playCount = ProductTime /cycleTime;
            playCount /= 3;
            theoryPlayCountInt = (int)(playCount+0.5f);
            // When a third of the cycles rounds to 0, one set of three cycles is still played.
            if(theoryPlayCountInt == 0)
            {
                theoryPlayCountInt = 1;
            }
            theoryPlayCountInt *= 3;

            curIndex = 0;
            curLevel = 0;
            // For 3 cycles the limits are 1, 2 and 3, so each work1 raises a level.
            limitList[0] = theoryPlayCountInt/3;
            limitList[1] = limitList[0] * 2;
            limitList[2] = limitList[0] * 3;
            isCheckWork1 = true;
            isCheckWork2 = false;
            // In the example, 3 * 2 / 5 = 1.2, so the three cycles take exactly 5 s.
            speedRate = (theoryPlayCountInt * cycleTime)/ ProductTime;
            // The scene rate is read at each play, so a change to it applies from the next
            // animation switch onward.
            mWorker.PlayCrossFade("work1", speedRate * mWorker.mCurScene.mWorkerTimeSpeedRate, 0, 0.2f);

            // The chest-box roll happens once per entry. A positive type is kept until level 2.
            int chestBoxType = mWorker.mCurScene.RandomMakeChestBox();
            if (chestBoxType > 0)
            {
                isCreateChestBox = true;
                ChestBoxType = chestBoxType;
            }
            else
            {
                isCreateChestBox = false;
            }
        }

        public override void Update(float pDeltaTime)
        {
            if (isCheckWork1 && mWorker.CheckCurAnimationIsFinishByStateName("work1"))
            {
                curIndex++;
                mWorker.PlayMakeSound();
                // curLevel only rises here, so limitList[curLevel] stays within 0 to 2 while the
                // loop runs.
                if (curIndex == limitList[curLevel])
                {
                    curLevel++;
                    mNormal.mStone.Show(curLevel);
                    mNormal.CreateStoneEffect();
                    mWorker.PlayAnimation("work2", speedRate * mWorker.mCurScene.mWorkerTimeSpeedRate);
                    isCheckWork1 = false;
                    isCheckWork2 = true;
                    if (curLevel == 2 && isCreateChestBox == true)
                    {
                        mWorker.mCurScene.CreateNormalChestBox(ChestBoxType);
                    }
                }
                else
                {
                    mNormal.PlayAnimation("work2", speedRate * mWorker.mCurScene.mWorkerTimeSpeedRate);
                    isCheckWork1 = false;
                    isCheckWork2 = true;
                }
            }
            else if (isCheckWork2 && mNormal.CheckCurAnimationIsFinishByStateName("work2"))
            {
                // The state change waits for the last work2 to finish.
                if (curLevel == 3)
                {
                    mMachine.ChangeState("back",false);
                    isCheckWork1 = false;
                    isCheckWork2 = false;
                }
                else
                {
                    isCheckWork1 = true;
                    isCheckWork2 = false;
                    mNormal.PlayAnimation("work1", speedRate * mWorker.mCurScene.mWorkerTimeSpeedRate);
                }
            }
        }
    }
}
