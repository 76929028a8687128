/*
 * Runs the make phase of a pig cart. OnEnter splits the production time into a whole number of
 * work1/work2 animation cycles, rounded to a multiple of three, and sets a playback speed so those
 * cycles fill the time exactly. Update alternates the two clips and raises the stone level each
 * time a third of the work1 plays is done. At the second level a chest box is created if the
 * scene's roll in OnEnter returned a positive type, and after the third level's work2 ends the
 * machine changes to back.
 */
using UnityEngine;
using DG.Tweening;


namespace CollectLogic.Fsm
{
    public class WorkerStatePigCartMake : WorkerStateBase
    {
        public int curIndex;
        public int curLevel;
        public float ProductTime;
        public int theoryPlayCountInt;
        public float speedRate;
        public bool isCheckWork1;
        public bool isCheckWork2;

        public int[] limitList = new int[3];
        public CollectWorkerPigCart mPigCart;
        private bool isCreateChestBox;
        private int ChestBoxType;
        public WorkerStatePigCartMake(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.ePigCartHumanMake)
        {
            mPigCart = (CollectWorkerPigCart)machine.mWorker;
        }

        public override void OnEnter(params object[] pParas)
        {
            ProductTime = mPigCart.mProductTime;
            // The production time is divided by the work-time buff and multiplied by the transport
            // buff, so a larger work-time buff shortens it.
            ProductTime = ProductTime / SceneConfig.BuffForWorkTime * SceneConfig.BuffForTransports;
            float cycleTime = mPigCart.GetAnimationLength("work1") + mPigCart.GetAnimationLength("work2");
            float playCount = ProductTime / cycleTime;
            playCount /= 3;
            // Example: a 12 s production with a 1.5 s cycle gives 8 plays, 8 / 3 ≈ 2.67, which
            // rounds to 3 and becomes 9 after the multiply below; a result of 0 is raised to 1, so
            // at least three cycles run.
            theoryPlayCountInt = (int)(playCount + 0.5f);
            if (theoryPlayCountInt == 0)
            {
                theoryPlayCountInt = 1;
            }
            theoryPlayCountInt *= 3;
            curIndex = 0;
            curLevel = 0;
            // These are thresholds on the count of finished work1 plays, e.g. 3, 6 and 9 for 9
            // plays.
            limitList[0] = theoryPlayCountInt / 3;
            limitList[1] = limitList[0] * 2;
            limitList[2] = limitList[0] * 3;
            isCheckWork1 = true;
            isCheckWork2 = false;
            // The speed stretches or shrinks the clips so that the rounded cycle count fills the
            // production time; with the numbers above it is 9 × 1.5 / 12 = 1.125.
            speedRate = (theoryPlayCountInt * cycleTime) / ProductTime;
            mPigCart.PlayCrossFade("work1", speedRate, 0, 0.2f);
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
            if (isCheckWork1 && mPigCart.CheckCurAnimationIsFinishByStateName("work1"))
            {
                curIndex++;
                mPigCart.PlayMakeSound();
                // When curLevel reaches 3, isCheckWork1 is cleared and the next work2 end leaves
                // the state, so limitList is only read with indices 0 to 2.
                if (curIndex == limitList[curLevel])
                {
                    curLevel++;
                    mPigCart.mStone.Show(curLevel);
                    mPigCart.CreateStoneEffect();
                    mPigCart.PlayAnimation("work2", speedRate);
                    isCheckWork1 = false;
                    isCheckWork2 = true;
                    if (curLevel == 2 && isCreateChestBox)
                    {
                        mWorker.mCurScene.CreateNormalChestBox(ChestBoxType);
                    }
                }
                else
                {
                    mPigCart.PlayAnimation("work2", speedRate);
                    isCheckWork1 = false;
                    isCheckWork2 = true;
                }
            }
            else if(isCheckWork2 && mPigCart.CheckCurAnimationIsFinishByStateName("work2"))
            {
                if (curLevel == 3)
                {
                    mMachine.ChangeState("back");
                    isCheckWork1 = false;
                    isCheckWork2 = false;
                }
                else
                {
                    isCheckWork1 = true;
                    isCheckWork2 = false;
                    mPigCart.PlayAnimation("work1", speedRate);
                }
            }
        }
    }
}
