/*
 * Worker paired with a separate pig object. The human runs mAIMachine and the pig runs
 * mPigAIMachine, and Update ticks both, human first, while the worker is shown. Both follow the
 * shared mOnPath but keep their own fragment indices, turn lerps and animators. The pig sits
 * beside the model under the worker root, not inside it, so Show and Hide toggle it explicitly.
 * GetPigAddSpeed raises the pig's speed when it is farther than 2 units from the human.
 */
using UnityEngine;
using GameProject;
using CollectLogic.Fsm;

namespace CollectLogic
{
    public class CollectWorkerPigCart : CollectWorkerBase
    {
        public GameObject mPigObj;
        public Animator mPigAmt;
        /// <summary>
        /// A second machine built with this same worker; it holds only pig states.
        /// </summary>
        public WorkerMachine mPigAIMachine;

        public clTimerBetweenValue mLerpForPigRotate;

        /// <summary>
        /// The pig's own index into the mOnPath fragments, separate from the human's
        /// mCurPathFragmentIndex.
        /// </summary>
        public int mCurPigPathFragmentIndex;
        public int mCurPigBackPahtFragmentIndex;
        public CollectWorkerPigCart(GameObject pig, GameDef.MergeItemType type)
            : base(type)
        {
            mPigObj = pig;
            // The pig goes under the scene worker root, beside the human model rather than inside
            // it, so it moves on its own transform.
            mPigObj.transform.parent = Single<MergeLogicManager>.m_Instance.mScene.mWorkerRoot;
            mPigAmt = mPigObj.GetComponent<Animator>();

            mStone = pig.GetComponent<HandCartAttachStone>();
            mStone.Hide();
            mPigObj.SetLocalScale(SceneConfig.WorkerSizeScale);
            mLerpForPigRotate = new clTimerBetweenValue(0.5f, 0f, 1f, false);
            // The pig machine is created here, not in InitAIMachine, because the base constructor
            // calls InitAIMachine before this body runs.
            mPigAIMachine = new WorkerMachine(this);
            InitPigMachine();

            // The base constructor's Hide ran before mPigObj was set, so hiding again here hides
            // the pig too.
            Hide();
        }
        public override void InitAIMachine()
        {
            // Registers four human states for the pig-cart worker, under the same names as the
            // base states.
            mAIMachine = new WorkerMachine(this);
            mAIMachine.Register("ready", new WorkerStatePigCartReady(mAIMachine));
            mAIMachine.Register("forward", new WorkerStatePigCartForward(mAIMachine));
            mAIMachine.Register("make", new WorkerStatePigCartMake(mAIMachine));
            mAIMachine.Register("back", new WorkerStatePigCartBack(mAIMachine));
        }

        public void InitPigMachine()
        {
            // The pig has only ready, forward and back states; it has no "make" state.
            mPigAIMachine.Register("ready", new WorkerStatePigToolReady(mPigAIMachine));
            mPigAIMachine.Register("forward", new WorkerStatePigToolForward(mPigAIMachine));
            mPigAIMachine.Register("back", new WorkerStatePigToolBack(mPigAIMachine));
           
        }

        public void PlayPigCrossFade(string name, float speed = 1.0f, int layerIndex = 0, float effectionTime = 0.2f)
        {
            mPigAmt.CrossFade(name, effectionTime, layerIndex, 0f);
            mPigAmt.speed = speed;
        }

        public void TurnPigDir(Vector3 vec)
        {
            mPigObj.TurnDirectionByPoint(vec);
        }

        public void ChangeHumanState(string stateName, params object[] pars)
        {
            // Both state-change methods pass the extra arguments through to the target state.
            mAIMachine.ChangeState(stateName, pars);
        }

        public void ChangePigState(string stateName, params object[] pars)
        {
            mPigAIMachine.ChangeState(stateName, pars);
        }

        public void ChangePigDirection()
        {
            mPigObj.TurnDirectionByPoint(mOnPath.GetFragment(mCurPathFragmentIndex).mEndNode);
        }

        public void ChangePigDirectionByFragment(CollectPathFragment fragment)
        {
            mPigObj.TurnDirectionByPoint(fragment.mEndNode);
        }

        public void ChangePigDirectionByFragmentLimit(CollectPathFragment fragment)
        {
            // Turns toward the fragment end but restores the previous local X angle, so the tilt
            // set by SetPigRoatation survives the turn.
            float x = mPigObj.transform.localEulerAngles.x;
            mPigObj.TurnDirectionByPoint(fragment.mEndNode);

            Vector3 ang = mPigObj.transform.localEulerAngles;
            ang.x = x;
            mPigObj.transform.localEulerAngles = ang;
        }


        public float GetPigChangeDirAngle()
        {
            Vector3 forwardVec = mPigObj.transform.forward;
            Vector3 NextForwardVec = mOnPath.GetFragment(mCurPigPathFragmentIndex + 1).GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, NextForwardVec);
            return angle;
        }

        public float GetPigDirAngleByFragment(CollectPathFragment fragment)
        {
            Vector3 forwardVec = mPigObj.transform.forward;
            Vector3 FragmentForwardVec = fragment.GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, FragmentForwardVec);
            return angle;
        }

        public void SetPigPostion(Vector3 pos)
        {
            mPigObj.transform.position = pos;
        }

        public void SetPigRoatation(float rotate)
        {
            mPigObj.SetLocalRotateX(rotate);
        }

        public void PigTurnToFragment(CollectPathFragment fragment)
        {
            Vector3 forwardVec = mPigObj.transform.forward;
            // Works like TurnToFragment, but for the pig and with PigRotateSpeed; the forward
            // vector is flattened first. Example: an angle of 125 gives a 0.5 s turn.
            forwardVec.y = 0;

            Vector3 FragmentForwardVec = fragment.GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, FragmentForwardVec);
            mLerpForPigRotate.resetFloat(mPigObj.transform.eulerAngles.y, mPigObj.transform.eulerAngles.y + angle);
            mLerpForPigRotate.resetTime(Mathf.Abs(angle) / PigRotateSpeed);
            mLerpForPigRotate.mbIsStarted = true;
        }

        public float GetPigBackChangeDirAngle()
        {
            Vector3 forwardVec = mPigObj.transform.forward;
            forwardVec.y = 0;
            Vector3 NextForwardVec = mOnPath.GetBackFragment(mCurPigPathFragmentIndex + 1).GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, NextForwardVec);
            return angle;
        }

        public override void Hide()
        {
            base.Hide();
            // mPigObj is still null when the base constructor calls this override, hence the
            // check.
            if (mPigObj != null)
            {
                mPigObj.SetActive(false);
            }
        }

        public override void Show()
        {
            base.Show();
            mPigObj.SetActive(true);
        }

        public override void Update(float SecTime)
        {
            // Uses the same gate as the base Update, then the pig machine ticks after the human
            // one in the same frame.
            if (m_IsWork == false)
            {
                return;
            }
            mAIMachine.Update(SecTime);
            mPigAIMachine.Update(SecTime);
        }

        public void PigDirRotateUpdate(float SecTime)
        {
            // Must be called every tick during a pig turn, like DirRotateUpdate.
            if (mLerpForPigRotate.mbIsStarted)
            {
                mPigObj.SetLocalRotateY(mLerpForPigRotate.fRun(SecTime));
                if (mLerpForPigRotate.isFinished())
                {
                    mLerpForPigRotate.mbIsStarted = false;
                }
            }
        }

        public override void ChangePath(CollectPath NewPath)
        {
            // The same ID returns early. Otherwise the human index becomes the back fragment count
            // minus 1 and the pig's minus 2, so 5 back fragments give 4 and 3. The current human
            // state is cast to WorkerStatePigCartBack, so this may only be called in "back"; any
            // other state throws InvalidCastException.
            if (mOnPath.ID == NewPath.ID)
            {
                return;
            }
            mOnPath = NewPath;
            mCurPathFragmentIndex = mOnPath.GetBackFragmentCount() - 1;
            mCurPigPathFragmentIndex = mOnPath.GetBackFragmentCount() - 2;
            WorkerStatePigCartBack back = (WorkerStatePigCartBack)mAIMachine.m_CurState;
            back.ResetLerp();
        }

        public float GetPigAddSpeed()
        {
            // Returns 1.0 within pigToHumanStandardDis (2 units) of the human, otherwise 1.15. For
            // example, 3 units apart gives 1.15.
            float dis = (mPigObj.transform.position - mGameObejct.transform.position).magnitude;
            if(dis < pigToHumanStandardDis)
            {
                return 1.0f;
            }

            return 1.15f;
        }
        private static float pigToHumanStandardDis = 2;
    }
}
