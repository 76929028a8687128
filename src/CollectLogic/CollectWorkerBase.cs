/*
 * Drives one collecting worker. The constructor loads its stats from CollectGlobalData, takes a
 * model from CollectModelManager, attaches two run effects and a born effect, builds the AI state
 * machine and leaves the worker hidden. Born switches the machine to "ready" and shows the model.
 * From then on, Update forwards each tick to the machine only while the worker is shown. The
 * machine is built around this worker, and the public animation, path, turning and effect helpers
 * here all work on the shared mOnPath and fragment indices. Subclasses override InitAIMachine to
 * register their own states and assign mStone, which Cancel and CreateStoneEffect use.
 */
using UnityEngine;
using GameProject;
using CollectLogic.Fsm;

namespace CollectLogic
{
    public class CollectWorkerBase
    {
        /// <summary>
        /// Turning speed in degrees per second. TurnToFragment divides the turn angle by it to get
        /// the turn duration, so a 90 degree turn takes 90 / 250 = 0.36 s.
        /// </summary>
        public static float DirRotateSpeed = 250.0f;
        /// <summary>
        /// Same rule as DirRotateSpeed, applied to the pig in PigTurnToFragment.
        /// </summary>
        public static float PigRotateSpeed = 250.0f;
        //== fileds ==
        private GameDef.MergeItemType m_Type;

        /// <summary>
        /// These stats are copied from the WorkerInfoPacket for this type in the constructor and
        /// are only read afterwards, through the properties below.
        /// </summary>
        private int m_Level;
        //基础属性
        private float m_MoveTime;       //工人走一条满路需要的时间
        private float m_ProductTime;    //制作一个产品需要的时间
        private float m_Transport;      //一次能搬运的矿石数量
        private float m_Value;          //矿石的价值
        private float m_BasePro;        //矿石的暴击几率
        /// <summary>
        /// Not part of the worker info. It stays 0 until SetUpDownTimeRate is called.
        /// </summary>
        private float m_UpDownTimeRate;
        //渲染
        private GameObject m_GameObject;
        public Animator mAnimator;
        /// <summary>
        /// True between Show and Hide. Update skips the AI machine while it is false.
        /// </summary>
        protected bool m_IsWork;

        //ai
        public WorkerMachine mAIMachine;

        public CollectPath mOnPath;
        /// <summary>
        /// Index into the mOnPath fragments used by the direction and angle helpers. The subclass
        /// ChangePath overrides move it near the end of the back route.
        /// </summary>
        public int mCurPathFragmentIndex;
        public int mCurBackPathFragmentIndex;
        public static float mDirChangePreDistance = 2f;
        public CollectScene mCurScene;

        /// <summary>
        /// Drives smooth Y rotation. TurnToFragment resets its range and duration before each turn,
        /// and DirRotateUpdate advances it.
        /// </summary>
        public clTimerBetweenValue mLerpForRotate;

        /// <summary>
        /// Leaves every field unset; only the typed constructor below builds a usable worker.
        /// </summary>
        public CollectWorkerBase()
        {
            
        }

        #region run effect
        private GameObject mRunEffect;
        private ParticleSystem mRunEffectPs;

        private GameObject mRunEffect2;
        private ParticleSystem mRunEffectPs2;

        /// <summary>
        /// Points at whichever of the two run effects ChangeRunEffect selected last. PlayRunEffect
        /// and StopRunEffect act only on this pair.
        /// </summary>
        private GameObject mCurRunEffect;
        private ParticleSystem mCurRunEffectPs;

        /// <summary>
        /// Stays 0 until the first ChangeRunEffect call, which is how ChangeRunEffect knows there
        /// is no previous effect to wind down.
        /// </summary>
        private int mCurRunEffectLevel;
        private bool mRunnEffectIsWorking;
        #endregion

        //born effect
        private GameObject mBornEffect;
        private EffectUnit mBornEffectCtrl;

        WorkerConfig config;

        public CollectWorkerBase(GameDef.MergeItemType type)
        {
            m_Type = type;
            // Stats are looked up by the integer value of the merge type.
            WorkerInfoPacket info = Single<CollectGlobalData>.m_Instance.GetWorkerInfo((int)type);
            m_Level = info.mLevel;
            m_MoveTime = info.mMoveTime;
            m_ProductTime = info.mProductTime;
            m_Transport = info.mTransport;
            m_Value = info.mValue;
            m_BasePro = info.mBasePro;
            m_GameObject = Single<CollectModelManager>.m_Instance.GetModel((int)m_Type);
            // Every model is placed under the scene's worker root at the shared default height and
            // worker size scale.
            m_GameObject.transform.parent = Single<MergeLogicManager>.m_Instance.mScene.mWorkerRoot;
            m_GameObject.SetPosY(MergeLogicManager.defaultHeight);
            m_GameObject.SetLocalScale(SceneConfig.WorkerSizeScale);

            mAnimator = m_GameObject.GetComponent<Animator>();
            mLerpForRotate = new clTimerBetweenValue(0.5f, 0f,1f,false);
            // WorkerConfig on the model supplies the per-model effect scales and positions used
            // below and later by Cancel and CreateWorkEffect.
            config = m_GameObject.GetComponent<WorkerConfig>();
            //init machine
            InitAIMachine();


            // Both run effects are created, parented at the worker origin, stopped and left
            // inactive. Their particle scale is runEffectScale times half the worker size scale;
            // for example, 1 and 2 give 1.
            mRunEffect = Single<CollectModelManager>.m_Instance.CreateRunEffect();
            mRunEffectPs = mRunEffect.ExtFindChild("yan").GetComponent<ParticleSystem>();
            mRunEffectPs.Stop();
            mRunEffect.transform.parent = m_GameObject.transform;
            mRunEffect.SetLocalScale(1f);
            mRunEffect.transform.localPosition = Vector3.zero;
            mRunEffect.SetActive(false);
            mRunEffectPs.gameObject.SetLocalScale( config.runEffectScale * (SceneConfig.WorkerSizeScale/2f));

            mRunEffect2 = Single<CollectModelManager>.m_Instance.CreateRunEffect2();
            mRunEffectPs2 = mRunEffect2.ExtFindChild("yan").GetComponent<ParticleSystem>();
            mRunEffectPs2.Stop();
            mRunEffect2.transform.parent = m_GameObject.transform;
            mRunEffect2.SetLocalScale(1f);
            mRunEffect2.transform.localPosition = Vector3.zero;
            mRunEffect2.SetActive(false);
            mRunEffectPs2.gameObject.SetLocalScale(config.runEffectScale * (SceneConfig.WorkerSizeScale / 2f));

            // ChangeRunEffect must select level 1 or 2 here, because StopRunEffect next uses the
            // selected particle system. Hide then keeps the new worker invisible and idle until
            // Born.
            ChangeRunEffect(SceneConfig.GetRunnEffect());
            StopRunEffect();
            Hide();

            // The born effect sits at config.pos and stays inactive until PlayBornEffect.
            mBornEffect = Single<CollectModelManager>.m_Instance.CreateBornEffect();
            mBornEffect.transform.parent = m_GameObject.transform;
            mBornEffect.transform.localPosition = config.pos;
            mBornEffect.SetLocalScale(config.BornEffectScale);
            mBornEffectCtrl = mBornEffect.GetComponent<EffectUnit>();
            StopBornEffect();          
        }
        public GameDef.MergeItemType mType
        {
            get
            {
                return m_Type;
            }
        }
        public int mLevel
        {
            get
            {
                return m_Level;
            }
        }
        public float mMoveTime
        {
            get
            {
                return m_MoveTime;
            }
        }
        public float mProductTime
        {
            get
            {
                return m_ProductTime;
            }
        }
        public float mTransport
        {
            get
            {
                return m_Transport;
            }
        }
        public float mValue
        {
            get
            {
                return m_Value;
            }
        }
        public float mBasePro
        {
            get
            {
                return m_BasePro;
            }
        }
        public float mUpDownTimeRate
        {
            get
            {
                return m_UpDownTimeRate;
            }
        }

        public void SetUpDownTimeRate(float rate)
        {
            m_UpDownTimeRate = rate;
        }

        public GameObject mGameObejct
        {
            get
            {
                return m_GameObject;
            }
        }
        public Transform mTransform
        {
            get
            {
                return m_GameObject.transform;
            }
        }


        public virtual void Born()
        {
            // The machine enters "ready" before the model is shown, so the first Update after Born
            // already runs that state.
            mAIMachine.ChangeState("ready");
            Show();
        }

        public virtual void Show()
        {
            m_IsWork = true;
            mGameObejct.SetActive(true);
        }

        public virtual void Hide()
        {
            // Clearing the flag also stops Update from ticking the machine.
            m_IsWork = false;
            mGameObejct.SetActive(false);
            mRunEffect.SetActive(false);
        }

        public virtual void Cancel()
        {
            // The cancel effect is placed under the model to get cancelEffectPos and the config
            // scale on itself and three of its children. It is then moved to the scene temp root.
            // The parent setter keeps world position, and the effect would otherwise stay hidden
            // under the now inactive model.
            Hide();
            GameObject cancelObj = Single<CollectModelManager>.m_Instance.CreateCancelEffect();
            cancelObj.transform.parent = mGameObejct.transform;
            cancelObj.transform.localPosition = cancelEffectPos;
            cancelObj.transform.GetChild(0).gameObject.SetLocalScale(config.CancelEffectScale);
            cancelObj.transform.GetChild(0).GetChild(0).gameObject.SetLocalScale(config.CancelEffectScale);
            cancelObj.transform.GetChild(0).GetChild(1).gameObject.SetLocalScale(config.CancelEffectScale);
            cancelObj.transform.GetChild(0).GetChild(2).gameObject.SetLocalScale(config.CancelEffectScale);
            cancelObj.transform.parent = Single<MergeLogicManager>.m_Instance.mScene.mTempRoot;

            // mStone is assigned by the subclass constructors; the base class never sets it.
            mStone.Hide();
        }

        public HandCartAttachStone mStone;

        // animator ------------------------------------------------
        public void PlayAnimation(string name, float speed = 1.0f)
        {
            // Restarts the state from normalized time 0 on layer 0. Animator.speed is shared by
            // all layers, so the new speed applies to every layer.
            mAnimator.Play(name, 0, 0);
            mAnimator.speed = speed;
        }
        public void PlayCrossFade(string name, float speed = 1.0f, int layIndex = 0, float effectDuration = 0.2f)
        {
            // Blends into the state over effectDuration seconds, starting the target at its
            // beginning.
            mAnimator.CrossFade(name, effectDuration, layIndex, 0f);
            mAnimator.speed = speed;
        }
        public bool CheckCurAnimationIsFinishByStateName(string name)
        {
            // Checks layer 0 only. It returns true once the named state has played through once
            // (normalizedTime 1.0). While a transition into that state is still blending, the
            // current state is the old one, so the result is false.
            if(mAnimator.GetCurrentAnimatorStateInfo(0).IsName(name) == false)
            {
                return false;
            }
            if (mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                return true;
            }
            return false;
        }

        public bool CheckCurAnimationIsFinish()
        {
            // Looks at whichever state layer 0 is in, so this can report a state other than the
            // one last requested.
            if (mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                return true;
            }
            return false;
        }
        // path ----------------------------------------------
        public float mPathDistance
        {
            get
            {
                return mOnPath.Distance;
            }
        }
        public float mBackPathDistance
        {
            get
            {
                return mOnPath.BackDistance;
            }
        }

        public void SetPostion(Vector3 pos)
        {
            mTransform.position = pos;
        }
        public void ChangeDirection()
        {
            // Snaps the model to face the end node of the current forward fragment. TurnToFragment
            // is the gradual alternative.
            mGameObejct.TurnDirectionByPoint(mOnPath.GetFragment(mCurPathFragmentIndex).mEndNode);
        }
        public void ChangeDirectionByCollectFragment(CollectPathFragment fragment)
        {
            mGameObejct.TurnDirectionByPoint(fragment.mEndNode);
        }
        public void ChangeBackDirection()
        {
            // Same snap, on the back route, using mCurBackPathFragmentIndex.
            mGameObejct.TurnDirectionByPoint(mOnPath.GetBackFragment(mCurBackPathFragmentIndex).mEndNode);
        }

        //使用一个插值来调整roate
        //用在将要变向的点附近　面向下一条路的制作
        public void DirRotateUpdate(float SecTime)
        {
            // Applies the interpolated Y angle each tick while a turn runs, and clears the started
            // flag once the timer reports finished. It must be called every tick during a turn for
            // the rotation to progress.
            if (mLerpForRotate.mbIsStarted)
            {
                mGameObejct.SetLocalRotateY(mLerpForRotate.fRun(SecTime));
                if (mLerpForRotate.isFinished())
                {
                    mLerpForRotate.mbIsStarted = false;
                }
            }
        }

        public void DirRotateStop()
        {
            // Abandons a turn part way, leaving the current Y angle as it is.
            mLerpForRotate.mbIsStarted = false;
        }


        public float GetChangeDirAngle()
        {
            // Gives the angle in the XZ plane from the current facing to the next forward
            // fragment, at mCurPathFragmentIndex + 1.
            Vector3 forwardVec = mGameObejct.transform.forward;
            Vector3 NextForwardVec = mOnPath.GetFragment(mCurPathFragmentIndex + 1).GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, NextForwardVec);
            return angle;
        }

        public float GetBackChangeDirAngle()
        {
            // Same as GetChangeDirAngle, but on the back route, indexed by mCurPathFragmentIndex +
            // 1.
            Vector3 forwardVec = mGameObejct.transform.forward;
            Vector3 NextForwardVec = mOnPath.GetBackFragment(mCurPathFragmentIndex + 1).GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, NextForwardVec);
            return angle;
        }

        public float GetOffDirAngle()
        {
            // Gives the angle toward the path's HandCartGoFragment.
            Vector3 forwardVec = mGameObejct.transform.forward;
            Vector3 NextForwardVec = mOnPath.HandCartGoFragment.GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, NextForwardVec);
            return angle;
        }

        public float GetDirAngleByFragment(CollectPathFragment fragment)
        {
            Vector3 forwardVec = mGameObejct.transform.forward;

            Vector3 FragmentForwardVec = fragment.GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, FragmentForwardVec);
            return angle;
        }

        public void BeginMoveRoate()
        {
            // Starts a gradual turn toward the next forward fragment; the back variant below does
            // the same on the back route.
            TurnToFragment(mOnPath.GetFragment(mCurPathFragmentIndex + 1));

        }

        public void BeginBackMoveRoate()
        {
            TurnToFragment(mOnPath.GetBackFragment(mCurPathFragmentIndex + 1));
        }

        public void TurnToCartOff()
        {
            TurnToFragment(mOnPath.HandCartGoFragment);
        }

        public void TurnToBegin()
        {
            TurnToFragment(mOnPath.GetFragment(0));
        }
        public void TurnToFragment(CollectPathFragment fragment)
        {
            // The lerp runs from the current Y to Y plus the XZ angle, over |angle| /
            // DirRotateSpeed seconds. Example: Y 30 and angle 50 give a 30 to 80 lerp over 0.2 s;
            // Mathf.Abs keeps the duration positive for negative angles.
            Vector3 forwardVec = mGameObejct.transform.forward;

            Vector3 FragmentForwardVec = fragment.GetDirIgnoreY();
            float angle = Extension.GetIncludedAngleInXZ(forwardVec, FragmentForwardVec);

            mLerpForRotate.resetFloat(mGameObejct.transform.eulerAngles.y, mGameObejct.transform.eulerAngles.y + angle);
            mLerpForRotate.resetTime(Mathf.Abs(angle) / DirRotateSpeed);
            mLerpForRotate.mbIsStarted = true;
        }

        public virtual void Reset()
        {
            // The running flag is cleared before re-selecting, so ChangeRunEffect does not restart
            // the effect; the current effect is then left to wind down.
            mRunnEffectIsWorking = false;
            ChangeRunEffect(SceneConfig.GetRunnEffect());
            StopRunEffect();
        }

        public virtual void PlayBornEffect()
        {
            mBornEffect.SetActive(true);
        }
        public virtual void StopBornEffect()
        {
            mBornEffect.SetActive(false);
        }

        public virtual void PlayRunEffect()
        {
            // Acts on whichever effect ChangeRunEffect selected last.
            mCurRunEffectPs.loop = true;
            mCurRunEffectPs.Play();
            mCurRunEffect.SetActive(true);
            mRunnEffectIsWorking = true;
        }
        public virtual void ChangeRunEffect(int runLevel)
        {
            // The same level returns early. Otherwise the previous effect's loop is turned off so
            // it finishes its cycle, and level 1 or 2 picks the matching pair. If a run effect was
            // playing, the new one starts right away. At level 0 no previous effect exists, so
            // nothing is wound down.
            if(mCurRunEffectLevel == runLevel)
            {
                return;
            }
            if (mCurRunEffectLevel != 0)
            {
                mCurRunEffectPs.loop = false;
            }
            if (runLevel == 1)
            {
                mCurRunEffectLevel = runLevel;
                mCurRunEffectPs = mRunEffectPs;
                mCurRunEffect = mRunEffect;
            }else if ( runLevel == 2)
            {
                mCurRunEffectLevel = runLevel;
                mCurRunEffectPs = mRunEffectPs2;
                mCurRunEffect = mRunEffect2;
            }
            if (mRunnEffectIsWorking)
            {
                PlayRunEffect();
            }
        }
        public virtual void StopRunEffect()
        {
            // Turning loop off lets the emitter finish its current cycle instead of cutting the
            // particles. The effect object stays active.
            mCurRunEffectPs.loop = false;
            mRunnEffectIsWorking = false;
        }
        public virtual void Update(float SecTime)
        {
            if(m_IsWork == false)
            {
                return;
            }
            mAIMachine.Update(SecTime);
        }
        public virtual void InitAIMachine()
        {
            // Registers the four plain-worker states by name. Born switches to "ready", and any
            // name passed to ChangeState must match one of these keys.
            mAIMachine = new WorkerMachine(this);
            mAIMachine.Register("ready", new WorkerStateReady(mAIMachine));
            mAIMachine.Register("forward", new WorkerStateForward(mAIMachine));
            mAIMachine.Register("make", new WorkerStateMake(mAIMachine));
            mAIMachine.Register("back", new WorkerStateBack(mAIMachine));
        }

        public void SetPath(CollectPath path)
        {
            mOnPath = path;
        }

        /// <summary>
        /// Local offset of the cancel effect above the model origin, used by Cancel.
        /// </summary>
        private static Vector3 cancelEffectPos = new Vector3(0, 0.62f, 0);

        public virtual void ChangePath(CollectPath NewPath)
        {
            
        }

        public float GetAnimationLength(string name)
        {
            return mAnimator.GetClipLength(name);
        }

        public void CreateStoneEffect()
        {
            // Uses the same place-then-detach pattern as Cancel. The effect is positioned under
            // mStone's effect root and scaled by mStone.scale. It then moves to the scene temp
            // root so it stays in place instead of following the worker. SetScene must have been
            // called first.
            GameObject stoneObj = Single<CollectModelManager>.m_Instance.CreateStoneEffect();
            stoneObj.transform.parent = mStone.effectRoot;
            stoneObj.transform.localPosition = mStone.effectPosition;
            
            stoneObj.ExtFindChild("yanwu").gameObject.SetLocalScale(mStone.scale);
            stoneObj.transform.parent = mCurScene.mTempRoot;
        }

        public float GetMoveSpeed()
        {
            // Gives the speed needed to cover the whole path in mMoveTime, as a multiple of the
            // path's defaultSpeed. Example: Distance 30, mMoveTime 10 and defaultSpeed 2 give 3 /
            // 2 = 1.5.
            return (mOnPath.Distance / mMoveTime) / mOnPath.defaultSpeed;
        }

        public void SetScene(CollectScene scene)
        {
            mCurScene = scene;
        }


        public void CreateWorkEffect()
        {
            // The effect is placed at config.workEffectPos relative to the model, then detached to
            // the temp root like the other one-shot effects.
            GameObject workObj = Single<CollectModelManager>.m_Instance.CreateWorkEffect();
            workObj.transform.parent = mGameObejct.transform;
            workObj.transform.localPosition = config.workEffectPos;
            workObj.transform.parent = mCurScene.mTempRoot;
        }

        public void PlayMakeSound()
        {
            string audioName = string.Empty;
            // Random.Range with int bounds excludes 3, so each of the three ore clips has an equal
            // chance. The sound is positioned at the worker and tied to the scene camera.
            int rnd = Random.Range(0, 3);
            if(rnd == 0)
            {
                audioName = GameDef.Audio_Scene_Collecting_ore_01;
            }else if(rnd == 1)
            {
                audioName = GameDef.Audio_Scene_Collecting_ore_02;
            }
            else
            {
                audioName = GameDef.Audio_Scene_Collecting_ore_03;
            }

            Single<ABAudioManagerDepend>.m_Instance.AddLimitDistanceSound(GameDef.Limit_Audio_work, audioName, m_GameObject.transform.position, mCurScene.mCamera.gameObject, 13, 35.0f,1.0f);
        }

        public void PlayRushSound()
        {
            // The scene decides whether a rush sound may play now and triggers it itself.
            if (mCurScene.CheckIsCouldPlayRushSound())
            {
                mCurScene.OnPlayRushSound();
            }
        }
    }
}
