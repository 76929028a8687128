/*
 * Worker without a cart. Its stone component sits on the model itself, and it uses the base AI
 * states.
 */
using UnityEngine;
using GameProject;
using CollectLogic.Fsm;


namespace CollectLogic
{
    public class CollectWorkerNormal : CollectWorkerBase
    {
        public CollectWorkerNormal(GameDef.MergeItemType type)
            : base(type)
        {
            mStone = mGameObejct.GetComponent<HandCartAttachStone>();
            mStone.Hide();
        }

        public override void ChangePath(CollectPath NewPath)
        {
            // Same route switch as the hand cart: a new path sets the index to the back fragment
            // count minus 2.
            if (mOnPath.ID == NewPath.ID)
            {
                return;
            }
            mOnPath = NewPath;
            mCurPathFragmentIndex = mOnPath.GetBackFragmentCount() - 2;
        }
    }

}
