/*
 * Worker that pushes a cart. The cart is the model child found by the name "car", with its own
 * Animator, and it carries mStone. The AI machine adds states for leaving and rejoining the cart.
 * CarDown and CarUp detach and reattach the cart while the worker and cart animations play
 * together.
 */
using UnityEngine;
using GameProject;
using CollectLogic.Fsm;


namespace CollectLogic
{
    public class CollectWorkerHandCart : CollectWorkerBase
    {
        //== file ==
        public GameObject mHandCartObj;
        private Animator mHandCartAmt;
        public clTimerBetweenValue mLerp;

        public CollectWorkerHandCart(GameDef.MergeItemType type)
            : base(type)
        {
            // The base constructor has already built the model, so the cart child can be looked up
            // here; its HandCartAttachStone starts hidden.
            mHandCartObj = mGameObejct.ExtFindChild("car").gameObject;
            mHandCartAmt = mHandCartObj.GetComponent<Animator>();

            mStone = mHandCartObj.GetComponent<HandCartAttachStone>();
            mStone.Hide();
        }

        public override void InitAIMachine()
        {
            // Registers seven states instead of the base four; "offGo", "offBack" and "on" exist
            // only here.
            mAIMachine = new WorkerMachine(this);
            mAIMachine.Register("ready", new WorkerStateHandCartReady(mAIMachine));
            mAIMachine.Register("forward", new WorkerStateHandCartForward(mAIMachine));
            mAIMachine.Register("offGo", new WorkerStateHandCartOff(mAIMachine));
            mAIMachine.Register("offBack", new WorkerStateHandCartOffBack(mAIMachine));
            mAIMachine.Register("make", new WorkerStateHandCartMake(mAIMachine));
            mAIMachine.Register("on", new WorkerStateHandCartOn(mAIMachine));
            mAIMachine.Register("back", new WorkerStateHandCartBack(mAIMachine));
        }

        public void PlayCarCrossFade(string name, float speed = 1.0f, int layerIndex = 0, float effectionTime = 0.2f)
        {
            mHandCartAmt.CrossFade(name, effectionTime, layerIndex, 0f);
            mHandCartAmt.speed = speed;
        } 
        public void SetCarRoatation(float rotate)
        {
            mHandCartObj.SetLocalRotateX(rotate);
        }

        public void CarDown()
        {
            PlayAnimation("carDown");
            PlayCarCrossFade("carDown");
            // Moving the cart under the temp root keeps it where it stands while the worker walks
            // away.
            mHandCartObj.transform.parent = mCurScene.mTempRoot;
        }

        public void CarUp()
        {
            PlayAnimation("carUp");
            PlayCarCrossFade("carUp");
            // The cart is re-parented and its local position and rotation zeroed, returning it to
            // its mounted pose and undoing any tilt from SetCarRoatation.
            mHandCartObj.transform.parent = mGameObejct.transform;
            mHandCartObj.transform.localPosition = Vector3.zero;
            mHandCartObj.transform.localEulerAngles = Vector3.zero;
        }

        public override void ChangePath(CollectPath NewPath)
        {
            // The same path ID keeps the current index. Otherwise the index becomes the back
            // fragment count minus 2; with 5 back fragments it becomes 3.
            if(mOnPath.ID == NewPath.ID)
            {
                return;
            }
            mOnPath = NewPath;
            mCurPathFragmentIndex = mOnPath.GetBackFragmentCount()-2;
        }

        public override void Cancel()
        {
            // Reattaching first means the cart is hidden along with the model instead of staying
            // visible under the temp root.
            CarUp();
            base.Cancel();
        }

        public void VirtualHide()
        {
            // Only toggles the model. m_IsWork stays true, so Update keeps running the AI while
            // the worker is invisible.
            mGameObejct.SetActive(false);
        }


        public void VirtualShow()
        {
            mGameObejct.SetActive(true);
            PlayAnimation("move");
        }

    }
}
