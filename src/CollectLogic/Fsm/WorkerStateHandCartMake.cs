/*
 * Runs the hand-cart worker's mining loop by alternating the "work1" and "work2" animations. A
 * whole number of cycles, always a multiple of three, is sized to fill the buffed production time.
 * Each third of the cycles raises mStone one level and spawns a stone effect. At level 2 a chest
 * box is created if the scene's roll on entry returned a positive type. When "work2" finishes at
 * level 3, the machine changes to "on".
 */
using UnityEngine;
using DG.Tweening;

namespace CollectLogic.Fsm
{
    public class WorkerStateHandCartMake : WorkerStateBase
    {
        public CollectWorkerHandCart mHandCart;
        /// <summary>
        /// Cumulative work1 counts at which levels 1, 2 and 3 are reached.
        /// </summary>
        public int[] limitList = new int[3];
        public int curIndex;
        public int curLevel;
        public float ProductTime;
        public int theoryPlayCountInt;
        public float speedRate;
        public bool isCheckWork1;
        public bool isCheckWork2;
        private bool isCreateChestBox;
        private int ChestBoxType;
        public WorkerStateHandCartMake(WorkerMachine machine)
            : base(machine, machine.mWorker, WorkerState.eHandCartWorkerMake)
        {
            mHandCart = (CollectWorkerHandCart)machine.mWorker;
        }
        public override void OnEnter(params object[] pParas)
        {
            ProductTime = mHandCart.mProductTime;
            // The production time is divided by the work-time buff and multiplied by the
            // transports buff.
            ProductTime = ProductTime / SceneConfig.BuffForWorkTime * SceneConfig.BuffForTransports;
            float cycleTime = mHandCart.GetAnimationLength("work1") + mHandCart.GetAnimationLength("work2");
            // Example: 12 s of work with a 1.5 s cycle gives 8 cycles. 8 / 3 = 2.67 rounds to 3,
            // so there are 9 cycles. The minimum is 3 cycles.
            float playCount = ProductTime / cycleTime;
            playCount /= 3;
            theoryPlayCountInt = (int)(playCount + 0.5f);
            if (theoryPlayCountInt == 0)
            {
                theoryPlayCountInt = 1;
            }
            theoryPlayCountInt *= 3;
            curIndex = 0;
            curLevel = 0;
            // For 9 cycles the limits are 3, 6 and 9.
            limitList[0] = theoryPlayCountInt / 3;
            limitList[1] = limitList[0] * 2;
            limitList[2] = limitList[0] * 3;
            isCheckWork1 = true;
            isCheckWork2 = false;
            // The animations are scaled so that the whole count fits the time. Example: 9 * 1.5 /
            // 12 = 1.125.
            speedRate = (theoryPlayCountInt * cycleTime) / ProductTime;
            mHandCart.PlayCrossFade("work1", speedRate, 0, 0.2f);

            // The roll happens once on entry, and the chest is created later, at level 2.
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
            if (isCheckWork1 && mHandCart.CheckCurAnimationIsFinishByStateName("work1"))
            {
                curIndex++;
                mHandCart.PlayMakeSound();
                // curLevel only rises here, so limitList[curLevel] always indexes 0 to 2 before
                // level 3 ends the loop.
                if (curIndex == limitList[curLevel])
                {
                    curLevel++;
                    mHandCart.mStone.Show(curLevel);
                    mHandCart.CreateStoneEffect();
                    mHandCart.PlayAnimation("work2", speedRate);
                    isCheckWork1 = false;
                    isCheckWork2 = true;
                    if (curLevel == 2 && isCreateChestBox == true)
                    {
                        mWorker.mCurScene.CreateNormalChestBox(ChestBoxType);
                    }
                }
                else
                {
                    mHandCart.PlayAnimation("work2", speedRate);
                    isCheckWork1 = false;
                    isCheckWork2 = true;
                }
            }
            else if (isCheckWork2 && mHandCart.CheckCurAnimationIsFinishByStateName("work2"))
            {
                // Level 3 is reached only after theoryPlayCountInt work1 plays, and the state
                // change waits for that last work2 to end.
                if (curLevel == 3)
                {
                    mMachine.ChangeState("on");
                    isCheckWork1 = false;
                    isCheckWork2 = false;
                }
                else
                {
                    isCheckWork1 = true;
                    isCheckWork2 = false;
                    mHandCart.PlayAnimation("work1", speedRate);
                }
            }
        }
    }
}
