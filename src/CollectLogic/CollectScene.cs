/*
 * Builds and runs a resource-collecting scene under a given root object, and drives its workers,
 * chest boxes, staged building growth and house upgrades. The constructor looks up the scene's
 * child nodes and restores the scene from the Bonus_6 level: stages up to that level are shown
 * fully grown and later ones are hidden. It also loads the numbered paths, prepares four chest
 * slots with per-type pools and starts the audio. Update is the per-frame entry point: it advances
 * workers by a scaled time, then chest timers, queued stage growth, the other grow animations, the
 * sound cooldown and the event container. Growth runs through pooled GrowUpContainer objects:
 * GrowUpEnqueue queues stage indices, and GrowUpUpdate starts one stage at a time and feeds random
 * batches of its buildings into containers until none remain.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFrameWork;
using System;
using GameProject;
using MergeLogic;
using DG.Tweening;
namespace CollectLogic
{
	public class CollectScene
	{
		//最大挖矿数量
		public static readonly int maxMinerNumber = 20;
		//生长Container初始化数组
		private static int[] perGrowContainerCountArray = new int[]{5,2,2,2,2};
		/// <summary>
		/// Indexed by curGrowUpIndex together with the array above: for each stage it caps how many
		/// building containers may run at once. For example, stage 0 allows 6 containers of up to 5
		/// buildings each, and stage 4 allows 2 containers of up to 2.
		/// </summary>
		private static int[] maxGrowContainerCountArray = new int[]{6,3,3,3,2};
		/// <summary>
		/// Static, so it is shared by every CollectScene. GrowUp sets it, and it must stay within 0
		/// to 4 because it indexes both per-stage arrays.
		/// </summary>
		private static int curGrowUpIndex = 0;
		//生长Container一次放入的数量
		private static readonly int perGrowContainerCount = 4;
		//生长的Container最大数量
		private static readonly int maxGrowContainerCount = 6;
		//root
		public Transform mRoot;
		//camera
		public Transform mCamera;
		//worker根节点
		public Transform mWorkerRoot;
		//path根节点
		public Transform mPathRoot;
		//临时物体根节点
		public Transform mTempRoot;
		//Path对应saveName的映射
		public Dictionary<int,CollectPath> mPathMap;
		//文本节点
		public Transform mTextRoot;
		//地面根节点
		public Transform mGroundRoot;
		//生长建筑物的父节点
		public Transform mGrowBuildRoot;
		//树群父节点
		public Transform mAniTreeRoot;
		//加钱飞动
		public Transform mAddCoinEffectRoot;
		//点
		private List<Transform> mBuildList;
		/// <summary>
		/// Holds one list per gr_build_1 to gr_build_5 node, each holding that node's child
		/// buildings; the outer index is the stage index used by GrowUp and SetBuildScale.
		/// </summary>
		private List<List<Transform>> mBuildTotalList;
		//生长树
        private List<Transform> mActiveTreeRootList;
        /// <summary>
        /// Containers outside the staged building growth (trees, chests, flags, house upgrades).
        /// ActiveGrowUpUpdate advances them every frame, whether or not a stage is growing.
        /// </summary>
        private List<GrowUpContainer> mActiveTreeGrowUpContainer;
		//当前worker计数
		private int mCurWorker;
		//生长用曲线表
        private CurveMono mGrowCurveX;
        private CurveMono mGrowCurveY;
        private CurveMono mGrowCurveZ;
		//生长Container
        private List<GrowUpContainer> mGrowContainerList;
		//生长回收池
        private NormalPool<GrowUpContainer> mGrowUpBack;
		//是否正在生长中
		private bool mIsGrowing;
		//生长命令队列
		private Queue<int> mGrowQueue;
		/// <summary>
		/// Buildings of the current stage that have not yet been handed to a container.
		/// AddBuildGrowUp removes entries from it, and the stage counts as finished once it and
		/// mGrowContainerList are both empty.
		/// </summary>
		private List<Transform> mGrowBuildList;
		//挖矿worker列表
		public List<CollectWorkerBase> mWorkList;
		private GrowUpContainer mGrowUpContainer1;
		//位置对应worker的映射
		public Dictionary<int,CollectWorkerBase> mWorkMap;
		//worker回收池
		public Dictionary<int,NormalPool<CollectWorkerBase>> mWorkPool;
		//事件容器
		public NormalEventContainer normalEventContainer;
		public CollectScene(GameObject sceneRoot)
		{
			// Every slot from 0 to 19 is added with null, so AddWorker and CancelWorker can read
			// mWorkMap[pos] without a missing-key exception. A pos outside 0 to 19 still throws.
			mWorkMap = new Dictionary<int,CollectWorkerBase>();
			mCurWorker = 0;
			for(int i=0;i<CollectScene.maxMinerNumber;++i)
			{
				mWorkMap.Add(i, null);
			}
			mWorkPool = new Dictionary<int,NormalPool<CollectWorkerBase>>();
			mRoot = sceneRoot.transform;
			mCamera = sceneRoot.ExtFindChild("3DCamera");
			mWorkerRoot = sceneRoot.ExtFindChild("worker");
			mTempRoot = sceneRoot.ExtFindChild("temp");
			mPathRoot = sceneRoot.ExtFindChild("path");
			mGroundRoot = sceneRoot.ExtFindChild("ground");
			mGrowBuildRoot = sceneRoot.ExtFindChild("ground/dx/gr_build");
			mAniTreeRoot = sceneRoot.ExtFindChild("ground/dx/treeRoot");
			mAddCoinEffectRoot = sceneRoot.ExtFindChild("ground/dx/gr_house1");
            mGrowCurveX = sceneRoot.ExtFindChild("ground/dx/GrowUpCurveX").GetComponent<CurveMono>();
            mGrowCurveY = sceneRoot.ExtFindChild("ground/dx/GrowUpCurveY").GetComponent<CurveMono>();
            mGrowCurveZ = sceneRoot.ExtFindChild("ground/dx/GrowUpCurveZ").GetComponent<CurveMono>();
            mGrowUpBack = new NormalPool<GrowUpContainer>();
            mGrowContainerList = new List<GrowUpContainer>();
            mGrowBuildList = new List<Transform>();
            mIsGrowing = false;
			normalEventContainer = new NormalEventContainer();
            mBuildTotalList = new List<List<Transform>>();
			mGrowUpContainer1 = new GrowUpContainer(mGrowCurveX,mGrowCurveY,mGrowCurveZ,true);
            mBuildList = new List<Transform>();
			mGrowQueue = new Queue<int>();
			mActiveTreeRootList = new List<Transform>();
			mActiveTreeGrowUpContainer = new List<GrowUpContainer>();
			//建筑，房子
			houseLevel1 = mGroundRoot.ExtFindChild("dx/gr_house_2").gameObject;
			houseLevel2 = mGroundRoot.ExtFindChild("dx/gr_house1").gameObject;
			doorLightEffect = mGroundRoot.ExtFindChild("dx/merge_glow").gameObject;
			houseList = new List<GameObject>();
			houseList.Add(mGroundRoot.ExtFindChild("dx/gr_house_2").gameObject);
			houseList.Add(mGroundRoot.ExtFindChild("dx/house_2").gameObject);
			houseList.Add(mGroundRoot.ExtFindChild("dx/house_3").gameObject);
			houseList.Add(mGroundRoot.ExtFindChild("dx/gr_house1").gameObject);
			houseList.Add(mGroundRoot.ExtFindChild("dx/house_5").gameObject);
			houseList.Add(mGroundRoot.ExtFindChild("dx/house_6").gameObject);

			ButterFlyRoot = mGroundRoot.ExtFindChild("ButterFlyRoot").gameObject;
			ButterFlyMaterialList = new List<Material>();
			// Starts at 1, so child 0 of ButterFlyRoot is skipped. Every other child must have a
			// second child with a SkinnedMeshRenderer. Reading .material gives each renderer its
			// own material instance, so SetButterFlyAlpha affects only these butterflies.
			for(int i=1;i<ButterFlyRoot.transform.childCount;++i)
			{
				ButterFlyMaterialList.Add(ButterFlyRoot.transform.GetChild(i).GetChild(1).GetComponent<SkinnedMeshRenderer>().material);
			}
			//Active树列表,待成长树，用于成长动画
			Transform activeTreeRoot = mGroundRoot.ExtFindChild("dx/treeRoot/needGrowUp");
			// Adds one child per stage, in order, so the list index matches the stage index passed
			// to SetActiveTreeScale and AddAciveGrowUp.
			for(int i=0;i<activeTreeRoot.childCount;++i)
			{
				mActiveTreeRootList.Add(activeTreeRoot.GetChild(i));
			}
			// Five stages, matching the five entries in each per-stage array; houseList has six
			// entries, for levels 0 to 5.
			var buildCount = 5;
            for (int i = 1; i <= buildCount; ++i)
            {
                var strkey = "dx/gr_build_" + i;
                var build = mGroundRoot.ExtFindChild(strkey);
                List<Transform> stageBuilds = new List<Transform>();
                for (int j = 0; j < build.childCount; ++j)
                {
                    stageBuilds.Add(build.GetChild(j));
                }
                mBuildTotalList.Add(stageBuilds);
            }
			//递归设置成长点最后一阶段的缩放
			int curBonusLevel = MergeGlobalData.GetInstance().GetBonusLevel(GameDef.BonusType.Bonus_6);
			for (int i=1;i<=curBonusLevel;++i)
			{
				SetBuildScale(i-1,(1f));
				SetActiveTreeScaleByConfig(i-1);
			}

			for (int i=curBonusLevel+1;i<=buildCount;++i)
			{
				SetBuildScale(i-1,0);
				SetActiveTreeScale(i-1,0);
				var strkey = "dx/gr_build_" + i;
				var build = mGroundRoot.ExtFindChild(strkey);
				build.gameObject.SetActive(false);
			}
			SetHouse(curBonusLevel);
			//蝴蝶
			SetButterFly(curBonusLevel);
			//加载路径图
			mPathMap = new Dictionary<int, CollectPath>();
			// Each path child must be named by an integer: a name that is not numeric makes
			// Int32.Parse throw, and a repeated name makes Add throw. RandomPath only asks for
			// keys 1 to 4 outside the tutorial.
			for (int i=0;i<mPathRoot.childCount;++i)
			{
				var pathObj = mPathRoot.GetChild(i).gameObject;
				mPathMap.Add(Int32.Parse(pathObj.name), new CollectPath(pathObj,i+1));
			}
			//启动挖矿管理器
			mWorkList = new List<CollectWorkerBase>();
			//启动文字管理
			mTextRoot = sceneRoot.ExtFindChild("textPoint");
			//启动宝箱
			chestBoxRootList = new List<Transform>();
			chestBoxRootList.Add(mGroundRoot.ExtFindChild("chest1"));
			chestBoxRootList.Add(mGroundRoot.ExtFindChild("chest2"));
			chestBoxRootList.Add(mGroundRoot.ExtFindChild("chest3"));
			chestBoxRootList.Add(mGroundRoot.ExtFindChild("chest4"));
			chestBoxList = new List<ChestBoxBase>();
			// Four slots, one per position: positions 1 to 3 are normal chest spots and position 4
			// is the lake spot. Slots are always addressed as chestBoxList[pos-1].
			chestBoxList.Add(null); 
			chestBoxList.Add(null); 
			chestBoxList.Add(null); 
			chestBoxList.Add(null); 
			chestBoxPool = new Dictionary<int, NormalPool<ChestBoxBase>>();
			// One pool per chest type from 1 to 4; CreateChestBox and RecoverChestBox index this
			// dictionary by type.
			chestBoxPool.Add(1,new NormalPool<ChestBoxBase>());
			chestBoxPool.Add(2,new NormalPool<ChestBoxBase>());
			chestBoxPool.Add(3,new NormalPool<ChestBoxBase>());
			chestBoxPool.Add(4,new NormalPool<ChestBoxBase>());
			var playerLevel = MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex);
			// The first lake chest event is only scheduled once the player level reaches the chest
			// level. Below it, PlayerLevelUpToSix or CreateLakeChestEvent has to start the chain.
			if (playerLevel>=SceneConfig.ChestCreateLevel) CreateLakeChestEvent();
			//启动音效
			ABAudioManagerDepend.m_Instance.SetListenerParent(mCamera,Vector3.zero);
			ABAudioManagerDepend.m_Instance.ChangeMusic("audio_bgm_01");
			ABAudioManagerDepend.m_Instance.CreateLimitContainer(GameDef.Limit_Audio_work,4);
			ABAudioManagerDepend.m_Instance.CreateLimitContainer(GameDef.Limit_Audio_Get_Coins,3);
			ABAudioManagerDepend.m_Instance.AddDistanceLoopSound(GameDef.Audio_Scene_Running_water_01,"waterRunning",mGroundRoot.ExtFindChild("dx/pubu").position,mCamera.gameObject,15,32); 
			//worker音效相关
			mBeginSoundFlag = true;
			// Cooldown for the rush sound. OnPlayRushSound resets it, and Update runs it until it
			// finishes and sets mBeginSoundFlag again.
			mTimerForBeginSound = new clTimerBetweenValue(SceneConfig.Sound_WorkerBegin_Rush,0,1,false);
			//加速Buff相关
			mWorkerTimeSpeedRate = 1f;
			mIsTutorial = false;
			//新手引导相关
			mIsMustCreateGoldChest = false;
			//线条access相关
			mFlagRoot = sceneRoot.ExtFindChild("ground/BuffBuildingRoot").gameObject;
			flagLake = mFlagRoot.ExtFindChild("lake").gameObject;
			flagList = new List<GameObject>();
			var flagParent = mFlagRoot.ExtFindChild("zhuzi");
			for(int i=0;i<flagParent.childCount;++i)
			{
				flagList.Add(flagParent.GetChild(i).gameObject);
			}
			// A zero buff value means no movement buff at load: the flags are hidden without
			// animation and normal music plays. Otherwise the flags stay visible, run effect level
			// 2 is applied to the config and the worker manager, and the bonus music replaces the
			// track set earlier.
			if (SceneConfig.SubBuff_Bonus_1_ForMoveSpeed==0f)
			{
				HideFlag();
				mIsShowFlag = false;
				ABAudioManagerDepend.m_Instance.ChangeMusic(GameDef.Audio_BGM_01);
			}
			else
			{
				SceneConfig.SetRunEffect(2);
				WorkerManager.m_Instance.ChangeRunEffect(2);
				mIsShowFlag = true;
				ABAudioManagerDepend.m_Instance.ChangeMusic(GameDef.Audio_BGM_Bonus);
			}
		}
		public void PlayerLevelUpToSix()
		{
			// Schedules the first lake chest, and forces the next RandomMakeChestBox call to
			// return type 3.
			CreateFirstLakeChestEvent();
			mIsMustCreateGoldChest = true;
		}
		//开始新手教程
		public void BeginTutorial()
		{
			mWorkerTimeSpeedRate = SceneConfig.Tutorial_Worker_Speed;
			mIsTutorial = true;
		}
		//结束新手教程
		public void EndTutorial()
		{
			mWorkerTimeSpeedRate = 1f;
			mIsTutorial = false;
		}
		//检查是否可以播放爆炸的炸药桶音效
		public bool CheckIsCouldPlayRushSound()
		{
			// True only when the cooldown has ended and the random percent roll against the
			// configured rate passes.
			return mBeginSoundFlag&&Extension.RandomPercentResult(SceneConfig.Sound_WorkerRush_Rate);
		}
		//播放爆炸的炸药桶音效后，调用此接口
		public void OnPlayRushSound()
		{
			// Clearing the flag and resetting the timer starts the cooldown that Update runs down.
			mBeginSoundFlag = false;
			mTimerForBeginSound.reset();
		}
		//增加箱子相关逻辑
		//检查是否需要场景输入
		public bool CheckIsNeedSceneInput()
		{
			// True while any chest is on the ground. CreateChestBox raises these counts and
			// RecoverChestBox lowers them.
			if (normalChestCount>0||specialChestCount>0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// A scratch list reused by CreateNormalChestBox to collect the free normal positions.
		/// </summary>
		List<int> ListForRandomChest = new List<int>();

		/// <summary>
		/// Returns a chest type, or 0 for no chest.
		/// </summary>
		public int RandomMakeChestBox()
		{
			if (mIsMustCreateGoldChest)
			{
				mIsMustCreateGoldChest = false;
				// The forced chest skips the level, count and random checks.
				return 3;
			}
			var playerLevel = MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex);
			if (playerLevel<SceneConfig.ChestCreateLevel) return 0;
			// normalChestCount covers positions 1 to 3, so no more are made once all three are
			// taken.
			if (normalChestCount>=3) return 0;
			// The value falls as the team grows. For example, with team number 2 and a treasure
			// buff of 1, (10+2)/2 = 6, times 10 gives 60, which is cast to int and rolled with
			// 1000.
			float chestPerValue = (10f+1f*WorkerManager.m_Instance.GetTeamNum())/WorkerManager.m_Instance.GetTeamNum();
			chestPerValue *= SceneConfig.BuffForTreasure;
			chestPerValue *= 10f;
			var result = Extension.RandomResultWithSingleInt((int)chestPerValue,1000);
			if (result)
			{
				return Extension.RandomMultiItem(1,1,1);
			}
			return 0;
		}
		public void CreateLakeChestEvent()
		{
			normalEventContainer.Add(new NormalEventLakeChest(this,false));
		}
		public void CreateFirstLakeChestEvent()
		{
			normalEventContainer.Add(new NormalEventLakeChest(this,true));
		}
		public void CreateNormalChestBox(int type)
		{
			ListForRandomChest.Clear();
			// Only slots 0 to 2 (positions 1 to 3) are candidates; the lake position 4 is never
			// picked here. If all three are taken, no chest is created.
			for (int i=0;i<3;++i)
			{
				if (chestBoxList[i]==null)
				{
					ListForRandomChest.Add(i+1);
				}
			}
			if (ListForRandomChest.Count>0)
			{
				CreateChestBox(type,ListForRandomChest[UnityEngine.Random.Range(0,ListForRandomChest.Count)]);
			}
		}
		public void CreateChestBox(int type,int pos)
		{
			//提前处理教学数据
			if (pos==1||pos==2||pos==3) normalChestCount++;
			else specialChestCount++;
			// Type 1 never shows the guiding finger. Types 2 to 4 show it until the user file
			// marks their flag key as true.
			bool isNeedShowFinger = false;
			if (type==1)
			{
				isNeedShowFinger = false;
			}
			else if (type==2)
			{
				isNeedShowFinger = !UserFileData.GetInstance().GetBoolForKey("id_18",false);
			}
			else if (type==3)
			{
				isNeedShowFinger = !UserFileData.GetInstance().GetBoolForKey("id_17",false);
			}
			else if (type==4)
			{
				isNeedShowFinger = !UserFileData.GetInstance().GetBoolForKey("id_16",false);
			}
			// Stores step value 12 and sends the start events only when the stored step differs,
			// so repeated chests do not resend them.
			if (isNeedShowFinger&&UserFileData.GetInstance().GetIntForKey("id_29",0)!=12)
			{
				UserFileData.GetInstance().SetIntForKey("id_29",12);
			    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1012_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial", new string[]{"Step"}, new string[]{"Start_1012"});
			}	
			ChestBoxBase newChestBox = null;
			// Reuses a pooled box of the same type and resets it to the new slot. Otherwise it
			// builds a new model, links its ChestBoxMono back to the box, and points the finger
			// billboard at the scene camera.
			newChestBox = chestBoxPool[type].Get();
			if (newChestBox==null)
			{
				GameObject chestObject = Single<CollectModelManager>.m_Instance.CreateChestBox(type);
				newChestBox = new ChestBoxBase(type,pos,chestObject,isNeedShowFinger);
				chestObject.GetComponent<ChestBoxMono>().bindChestBox= newChestBox;
				newChestBox.mFingerSr.GetComponent<BillBoard>().lookAtCamera = mCamera.GetComponent<Camera>();
			}
			else
			{
				newChestBox.Show();
				newChestBox.Reset(type,pos,isNeedShowFinger);
			}
			
			// The finger starts invisible; NormalEventShowFinger is only queued once the chest's
			// grow animation finishes.
			Extension.SetAlpha(newChestBox.mFingerSr,0f);
			chestBoxList[pos-1] = newChestBox;
			// Parents the box to its slot root and zeroes local position and rotation, so it sits
			// exactly on the slot whether it is new or reused.
			newChestBox.mGameObject.transform.parent = chestBoxRootList[pos-1];
			newChestBox.mGameObject.transform.localPosition = Vector3.zero;
			newChestBox.mGameObject.transform.localEulerAngles = Vector3.zero;
			//生长特效
			GrowUpContainer growUpCon = PopGrowUpContainer(true);
			growUpCon.AddGrowObj(newChestBox.mGameObject.transform);
			growUpCon.Begin(0,3f,0.6f);
			growUpCon.SetCallBack(()=>{
				normalEventContainer.Add(new NormalEventShowFinger(newChestBox.mFingerSr,newChestBox));
			});
			mActiveTreeGrowUpContainer.Add(growUpCon);

			// Scene input resumes only when the UI has not paused the scene.
			if (!SceneProcessManager.m_Instance.isUIPause)
			{
				SceneProcessManager.m_Instance.ResumeSceneInput();
			}
		}
		public void RecoverChestBox(int pos,bool isEndGame=false)
		{
			// Does nothing when the position has no box.
			if (chestBoxList[pos-1]==null)return;
			RecoverChestBox(chestBoxList[pos-1],isEndGame);
		}
		public void RecoverChestBox(ChestBoxBase box,bool isEndGame=false)
		{
			// Reverses CreateChestBox: lowers the matching count, hides the box and returns it to
			// its type's pool. Removing the lake box (position 4) schedules a new lake chest
			// event, except at game end. The slot is cleared last.
			if (box.mPos==1||box.mPos==2||box.mPos==3) normalChestCount--;
			else specialChestCount--;
			box.Hide();
			chestBoxPool[box.mType].Add(box);
			if (box.mPos==4&&!isEndGame) CreateLakeChestEvent();
			chestBoxList[box.mPos-1] = null;
		}
		/// <summary>
		/// Checks all four slots; when a box's Update returns true it is recovered. Recovery only
		/// nulls the slot, so the list length and loop indices do not change.
		/// </summary>
		private void ChestBoxUpdate(float secTime)
		{
			ChestBoxBase tempBox = null;
			for (int i=0;i<chestBoxList.Count;++i)
			{
				tempBox = chestBoxList[i];
				if (tempBox==null) continue;
				if (tempBox.Update(secTime))
				{
					RecoverChestBox(tempBox);
				}
			}
		}
		//设置房子
		private void SetHouse(int curLevel)
		{
			// Hides every house and then shows only the one at curLevel, which must be between 0
			// and 5.
			for (int i=0;i<houseList.Count;++i)
			{
				houseList[i].SetActive(false);
			}
			houseList[curLevel].SetActive(true);
		}
		//蝴蝶出现动画
		public void PlayButterFlyShowAnimation()
		{
			// Sets alpha to 0 before activating the root, so the butterflies are invisible when
			// NormalEventShowButterFly starts.
			SetButterFlyAlpha(0);
			ButterFlyRoot.SetActive(true);
			normalEventContainer.Add(new NormalEventShowButterFly(this,()=>{
				Debug.Log("butter Finish");
			}));
		}
		//设置ButterFly材质属性Alpha
		public void SetButterFlyAlpha(float rate)
		{
			for (int i=0;i<ButterFlyMaterialList.Count;++i)
			{
				ButterFlyMaterialList[i].SetFloat("_Alpha",rate);
			}
		}
		//设置ButterFly显示
		private void SetButterFly(int curLevel)
		{
			// Butterflies are shown only from the configured build level upward.
			if (curLevel<SceneConfig.Build_ButterFlyShow)
			{
				ButterFlyRoot.SetActive(false);
			}
			else
			{
				ButterFlyRoot.SetActive(true);
			}
		}

		//获得Worker对象
		private CollectWorkerBase GetWorker(int workerId)
		{
			CollectWorkerBase newWorker = null;
			// Creates one pool per worker id on first use. A pooled worker is Reset before reuse,
			// and a new one is only built when the pool is empty.
			if (mWorkPool.ContainsKey(workerId))
			{
				newWorker = mWorkPool[workerId].Get();
				if (newWorker==null) 
				{
					newWorker = CreateWoreker(workerId);
				}
				else{
					newWorker.Reset();
				}
			}
			else
			{
				mWorkPool.Add(workerId, new NormalPool<CollectWorkerBase>());
				newWorker = CreateWoreker(workerId);
			}
			return newWorker;
		}
		private CollectWorkerBase CreateWoreker(int workerId)
		{
			CollectWorkerBase newWorker = null;
			// Ids 1 to 16 map to their worker classes; any other id leaves the result null.
			switch(workerId)
			{
				//水晶矿
				case 1:
					newWorker = new CollectWorker1();
					break;
				case 2:
					newWorker = new CollectWorker2();
					break;
				case 3:
					newWorker = new CollectWorker3();
					break;
				case 4:
					newWorker = new CollectWorker4();
					break;
				case 5:
					newWorker = new CollectWorker5();
					break;
				case 6:
					newWorker = new CollectWorker6();
					break;
				case 7:
					newWorker = new CollectWorker7();
					break;
				case 8:
					newWorker = new CollectWorker8();
					break;
				case 9:
					newWorker = new CollectWorker9();
					break;
				case 10:
					newWorker = new CollectWorker10();
					break;
				case 11:
					newWorker = new CollectWorker11();
					break;
				case 12:
					newWorker = new CollectWorker12();
					break;
				case 13:
					newWorker = new CollectWorker13();
					break;
				case 14:
					newWorker = new CollectWorker14();
					break;
				case 15:
					newWorker = new CollectWorker15();
					break;
				case 16:
					newWorker = new CollectWorker16();
					break;
			}
			return newWorker;
		}
		//增加Worker
		public void AddWorker(int workerId, int pos)
		{
			// An occupied slot is left as it is. Otherwise the worker gets a random path, is born,
			// is bound to this scene and fills the slot, and the count goes up.
			if (mWorkMap[pos]!=null) return;
			CollectWorkerBase newWorker = null;
			//初始化Worker
			newWorker = GetWorker(workerId);
			newWorker.SetPath(RandomPath());
			newWorker.Born();
			newWorker.SetScene(this);
			mWorkMap[pos] = newWorker;
			mCurWorker++;
		}
		public Dictionary<int,GameDef.MergeItemType> firstLoadMap = new Dictionary<int, GameDef.MergeItemType>();
		public List<int> firstLoadList = new List<int>();
		/// <summary>
		/// typeList and indexList are parallel lists. Entries stay in firstLoadMap across calls, so
		/// a repeated index makes Add throw. The event receives this same map and list, so later
		/// removals by CancelWorker also affect it.
		/// </summary>
		public void AddFirstLoadWorkerEvent(List<GameDef.MergeItemType> typeList,List<int> indexList)
		{
			for (int i=0;i<indexList.Count;++i)
			{
				firstLoadList.Add(indexList[i]);
				firstLoadMap.Add(indexList[i],typeList[i]);
			}
			normalEventContainer.Add(new NormalEventFirstLoadWorker(firstLoadMap,firstLoadList));
		}
		//清除Worker
		public void CancelWorker(int pos)
		{
			// A pending first-load entry for this slot is dropped even when no worker is there
			// yet.
			if (firstLoadMap.ContainsKey(pos)) firstLoadMap.Remove(pos);
			if (mWorkMap[pos]==null) return ;
			CollectWorkerBase currentWorker = mWorkMap[pos];
			currentWorker.Cancel();
			mWorkMap[pos] = null;
			// The pool is looked up by the worker's mType, so that value must match a workerId
			// that GetWorker has already registered.
			mWorkPool[(int)currentWorker.mType].Add(currentWorker);
			mCurWorker--;
		}
		//更改runEffect
		public void ChangeRunEffect(int level)
		{
			// Passes the new run effect to every occupied slot and skips the empty ones.
			foreach(var kv in mWorkMap)
			{
				if (kv.Value!=null) kv.Value.ChangeRunEffect(level);
			}
		}

		//随机路径
		public CollectPath RandomPath()
		{
			// The tutorial always uses the configured path. Otherwise Random.Range with ints
			// excludes the upper bound, so keys 1 to 4 are picked.
			if (mIsTutorial)//处于新手教程
			{
				return mPathMap[SceneConfig.Tutorial_Worker_Path];
			}
			return mPathMap[UnityEngine.Random.Range(1,5)];
		}
		//Update逻辑主循环
		public void Update(float secTime)
		{
			// Only the worker manager gets the time scaled by mWorkerTimeSpeedRate; chests, growth
			// and events use the unscaled secTime.
			WorkerManager.m_Instance.Update(secTime*mWorkerTimeSpeedRate);
			ChestBoxUpdate(secTime);
			GrowUpUpdate(secTime);
			ActiveGrowUpUpdate(secTime);
			// The G key queues stages 0, 1, 2, 3, 4 and then wraps back to 0; N and M close and
			// open sound.
			if (Input.GetKeyDown(KeyCode.G))
			{
				GrowUpEnqueue(growUpTestIndex);
				growUpTestIndex++;
				if (growUpTestIndex==5)
				{
					growUpTestIndex = 0;
				}
			}
			//关音乐
			if (Input.GetKeyDown(KeyCode.N))
			{
				ABAudioManagerDepend.m_Instance.CloseSound();
			}
			//开音乐
			if(Input.GetKeyDown(KeyCode.M))
			{
				ABAudioManagerDepend.m_Instance.OpenSound();
			}
			//矿车爆炸大音响相关
			if (!mBeginSoundFlag)
			{
				mTimerForBeginSound.fRun(secTime);
				if(mTimerForBeginSound.isFinished())
				{
					mBeginSoundFlag = true;
				}
			}
			// Events run last, so they see this frame's chest, growth and worker updates.
			normalEventContainer.Run(secTime);
		}
		//所有的建筑物统一缩放
 		public void SetBuildScale(float scale)
 		{
			// Sets one uniform scale on every building of every stage.
			Vector3 v = new Vector3(scale,scale,scale);
            for (int i = 0; i < mBuildTotalList.Count; ++i)
			{
				var tempList = mBuildTotalList[i];
                for (int j = 0; j < tempList.Count; ++j)
                {
					tempList[j].localScale = v;
                }
			}
 		}
		//每级建筑物缩放
		public void SetBuildScale(int buildIndex,float scale)
		{
			// buildIndex must be between 0 and 4, the stage lists built in the constructor.
			Vector3 v = new Vector3(scale, scale, scale);
			var tempList = mBuildTotalList[buildIndex];
			for (int j = 0; j < tempList.Count; ++j)
			{
				tempList[j].localScale = v;
			}
		}
		//成长命令入队列
		public void GrowUpEnqueue(int index)
		{
			// Stages start one at a time: GrowUpUpdate only dequeues while no stage is growing.
			mGrowQueue.Enqueue(index);
			Debug.Log("grow Up Index:"+index);
		}
		//成长，该指令之前，需要把第0级的建筑物置为看不到
		//成长的指令，输入的是当前建筑的级数，一二三四五，然后数量加加
		private void GrowUp(int growIndex)
		{
            // growIndex 0 to 4 activates gr_build_(growIndex+1) and queues the house upgrade to
            // that level. For example, index 1 activates gr_build_2 and queues level 2, which
            // animates from houseList[1] to houseList[2]. The stage's trees grow, and its
            // buildings go to scale 0 to be grown in batches.
            string strkey = "dx/gr_build_" + (growIndex+1);
			var root = mGroundRoot.ExtFindChild(strkey);
			root.gameObject.SetActive(true);
			houseUpQueue.Enqueue(growIndex+1);
			CheckHouseUpAnimation();
			//动画开始，需要设置缩放为0
			Debug.Log("growUp:"+growIndex);
			// The butterflies appear with the stage just below the butterfly build level, because
			// the level is one more than the stage index.
			if (growIndex==SceneConfig.Build_ButterFlyShow-1)
			{
				PlayButterFlyShowAnimation();
			}
			curGrowUpIndex = growIndex;
			AddAciveGrowUp(curGrowUpIndex);
            SetBuildScale(growIndex, 0);
			mIsGrowing = true;
			
			//回收现存
            for (int i = 0; i < mGrowContainerList.Count; ++i)
            {
                GrowUpContainer con = mGrowContainerList[i];
                mGrowContainerList.RemoveAt(i);
                i--;
                PushGrowUpContainer(con);
            }
            // mBuildList refers to the stage's list in mBuildTotalList, so the buildings are
            // copied into mGrowBuildList. AddBuildGrowUp then removes from the copy, not from the
            // saved stage list.
            mBuildList = mBuildTotalList[growIndex];
			mGrowBuildList.Clear();
            for (int i = 0; i < mBuildList.Count; ++i)
			{
				mGrowBuildList.Add(mBuildList[i]);
			}
		}
		//增加成长Building
		public void AddBuildGrowUp()
		{
			// Each batch takes up to perGrowContainerCountArray[curGrowUpIndex] buildings at
			// random from the remaining ones. For example, a stage-1 batch takes 2. A random start
			// delay of 0 to 1 second staggers the batches.
			GrowUpContainer container = PopGrowUpContainer(true);
			//随机分
			int count = 0;
			int randomIndex = 0;
			for (;count<perGrowContainerCountArray[curGrowUpIndex];++count)
			{
				if (mGrowBuildList.Count==0) break;
				randomIndex = UnityEngine.Random.Range(0,mGrowBuildList.Count);
				container.AddGrowObj(mGrowBuildList[randomIndex]);
				mGrowBuildList.RemoveAt(randomIndex);
			}
			container.Begin(0f,1,0.6f);
			container.DelayRun(UnityEngine.Random.Range(0f,1f));
            mGrowContainerList.Add(container);
		}
		private GrowUpContainer PopGrowUpContainer(bool isforward=true)
		{
			// A pooled container is cleared and its play direction reset. A new one is only
			// created, with the three shared curves, when the pool is empty.
			GrowUpContainer container = mGrowUpBack.Get();
			if(container ==null) container = new GrowUpContainer(mGrowCurveX,mGrowCurveY,mGrowCurveZ,isforward);
			else
			{
				container.Clear();
				container.SetPlayOreder(isforward);
			}
			return container;
		}
		private void PushGrowUpContainer(GrowUpContainer con)
		{
			mGrowUpBack.Add(con);
		}
		//成长的容器
		public void GrowUpUpdate(float secTime)
		{
			// When idle, it starts the next queued stage and returns, so the first batch comes a
			// frame later.
			if (!mIsGrowing)
			{
				if(mGrowQueue.Count>0)
				{
					GrowUp(mGrowQueue.Dequeue());
					mIsGrowing = true;
				}
				return;
			}
			// At most one new batch is added per frame while under the stage cap and while
			// buildings remain. Stage 0 therefore reaches its 6 containers over 6 frames.
			if (mGrowContainerList.Count<maxGrowContainerCountArray[curGrowUpIndex]&&mGrowBuildList.Count>0)
			{
				AddBuildGrowUp();
			}
            for (int i = 0; i < mGrowContainerList.Count; ++i)
			{
				var container = mGrowContainerList[i];
				if (container.Update(secTime))
				{
                    mGrowContainerList.RemoveAt(i);
                    i--;
                    PushGrowUpContainer(container);
				}
			}
			
			// The stage ends only when every building has been handed out and every container has
			// finished, which lets the next queued stage start.
			if (mGrowContainerList.Count==0&&mGrowBuildList.Count==0)
			{
				mIsGrowing = false;
			}
		}
		//设置树的缩放
		private void SetActiveTreeScale(int index,float scale)
		{
			var treeRoot = mActiveTreeRootList[index];
			for (int i=0;i<treeRoot.childCount;++i)
			{
				treeRoot.GetChild(i).gameObject.SetLocalScale(scale);
			}			
		}
		private void SetActiveTreeScaleByConfig(int index)
		{
			// Each tree child must carry a TreeAttachScale; its mScale is the fully grown size,
			// the same value AddAciveGrowUp passes when growing it.
			var treeRoot = mActiveTreeRootList[index];
			for (int i=0;i<treeRoot.childCount;++i)
			{
				var tree = treeRoot.GetChild(i);
				var treeScale = tree.GetComponent<TreeAttachScale>().mScale;
				tree.gameObject.SetLocalScale(treeScale);
			}
		}
		//设置所有树的缩放
		private void SetActiveTreeScale(float scale)
		{
			for (int i=0;i<mActiveTreeRootList.Count;++i)
			{
				var treeRoot = mActiveTreeRootList[i];
				for (int j=0;j<treeRoot.childCount;++j)
				{
					treeRoot.GetChild(j).gameObject.SetLocalScale(scale);
				}
			}
		}
		public void BeginTempBuff()
		{
			// Grows the flags and lake marker forward, switches the run effect to level 2 and
			// cross-fades to the bonus music.
			AddFlagForwardGrowUp();
			SceneConfig.SetRunEffect(2);
			mIsShowFlag = true;
			ABAudioManagerDepend.m_Instance.AddSound(GameDef.audio_scene_video_show, 1f);
			ABAudioManagerDepend.m_Instance.LerpChangeMusic(GameDef.Audio_BGM_Bonus,0.5f);
		}
		private bool mIsShowFlag;
		public void EndTempBuff()
		{
			// The flag state guards against ending twice and against ending when no flags are
			// shown.
			if (!mIsShowFlag) return;
			AddFlagBackGrowUp();
			SceneConfig.SetRunEffect(1);
			mIsShowFlag = false;
			ABAudioManagerDepend.m_Instance.AddSound(GameDef.audio_scene_video_over, 1f);
			ABAudioManagerDepend.m_Instance.LerpChangeMusic(GameDef.Audio_BGM_01,0.5f);
		}

		//旗子显示相关
		private GameObject mFlagRoot;
		//放置旗杆包围盒root
		private List<GameObject> flagList;
		//放置旗子Lake的包围盒
		private GameObject flagLake;
		private void ShowFlag()
		{
			mFlagRoot.SetActive(true);
		}
		private void HideFlag()
		{
			mFlagRoot.SetActive(false);
		}
		/// <summary>
		/// The flags and the lake marker use separate containers because their Begin calls take
		/// different values (0.76 and 1).
		/// </summary>
		private void AddFlagForwardGrowUp()
		{
			ShowFlag();
			GrowUpContainer containerFlag = PopGrowUpContainer(true);
			for (int i=0;i<flagList.Count;++i)
			{
				containerFlag.AddGrowObj(flagList[i].transform);
			}
			containerFlag.Begin(0,0.76f,0.6f);
			containerFlag.DelayRun(0.1f);
			mActiveTreeGrowUpContainer.Add(containerFlag);
			//Lake
			GrowUpContainer containerLake = PopGrowUpContainer(true);
            containerLake.AddGrowObj(flagLake.transform);
            containerLake.Begin(0.0f, 1f,0.6f);
			containerLake.DelayRun(0.1f);
			mActiveTreeGrowUpContainer.Add(containerLake);
		}
		private void AddFlagBackGrowUp()
		{
			ShowFlag();
			// The same grow plays in reverse. Only the flag container hides mFlagRoot in its
			// callback, so the root is hidden when the flags finish, whatever state the lake
			// container is in.
			GrowUpContainer containerFlag = PopGrowUpContainer(false);
			for (int i=0;i<flagList.Count;++i)
			{
				containerFlag.AddGrowObj(flagList[i].transform);
			}
			containerFlag.Begin(0,0.76f,0.6f);
			containerFlag.DelayRun(0.1f);
			containerFlag.SetCallBack(()=>{
				HideFlag();
			});
			mActiveTreeGrowUpContainer.Add(containerFlag);
			//Lake
			GrowUpContainer containerLake = PopGrowUpContainer(false);
            containerLake.AddGrowObj(flagLake.transform);
            containerLake.Begin(0.0f, 1f,0.6f);
			containerLake.DelayRun(0.1f);
			mActiveTreeGrowUpContainer.Add(containerLake);
		}
		private void AddAciveGrowUp(int index)
		{	
			// The stage's trees go to scale 0 first. Each then grows in its own container toward
			// its configured scale, after a random delay of 0 to 1 second.
			SetActiveTreeScale(index,0);
			var activeTreeList = mActiveTreeRootList[index];
			for (int i=0;i<activeTreeList.childCount;++i)
			{
				GrowUpContainer container = PopGrowUpContainer(true);
				container.AddGrowObj(activeTreeList.GetChild(i));
				var scale = (activeTreeList.GetChild(i)).GetComponent<TreeAttachScale>().mScale;
				container.Begin(0,scale,0.6f);
				container.DelayRun(UnityEngine.Random.Range(0f,1f));
				mActiveTreeGrowUpContainer.Add(container);
			}
		}
		private void ActiveGrowUpUpdate(float secTime)
		{
			// Finished containers are pooled and removed; i-- makes the next entry, which has
			// moved into slot i, get checked.
			for (int i=0;i<mActiveTreeGrowUpContainer.Count;++i)
			{
				if (mActiveTreeGrowUpContainer[i].Update(secTime))
				{
					PushGrowUpContainer(mActiveTreeGrowUpContainer[i]);
					mActiveTreeGrowUpContainer.RemoveAt(i);
					i--;
				}
			}
		}

		//提交金币，添加小金币的动画表现
		public void SubmitCoin(double coins)
		{
			//书写小金币
			var effect = Single<CollectModelManager>.m_Instance.CreateAddCoinEffect();
			// Places the coin effect at a local offset under mAddCoinEffectRoot, then moves it to
			// mTempRoot; setting transform.parent keeps its world position.
			effect.transform.parent = mAddCoinEffectRoot;
			effect.transform.localPosition = addCoinsEffectPos;
			effect.SetLocalScale(2f);
			effect.transform.parent = mTempRoot;
			// For example, 10 coins with both buffs at 1 and a team number of 2 gives 10 * 15 / 2
			// = 75 shown and broadcast.
			coins *= 15;
			coins *= SceneConfig.BuffForTransports;
			coins *= SceneConfig.BuffForOutPutValue;
			coins /= SceneConfig.WorkerTeamNum;
			MergeCoin mergeCoin = new MergeCoin(coins);
			Single<CollectTextManager>.m_Instance.CreateText("+"+mergeCoin.GetShowPrice(),2.5f,9.5f,2f);
			Single<MergeLogicManager>.m_Instance.BroadCastSubmitCoins(coins);
			if(mIsTutorial)
			{
				Single<MergeLogicManager>.m_Instance.BroadCastGuideLine(6);
				EndTutorial();
			}
		}
		
		//增加小金币动画的坐标
		private static Vector3 addCoinsEffectPos = new Vector3(1.1f, 10f, -0.2f);
		//增加房子
		private List<GameObject> houseList;
		/// <summary>
		/// Reassigned by each PlayHouseUpAnimation call to the outgoing and incoming houses.
		/// </summary>
		private GameObject houseLevel1;
		private GameObject houseLevel2;
		private GameObject doorLightEffect;
		//蝴蝶
		private GameObject ButterFlyRoot;
		private List<Material> ButterFlyMaterialList;
		//是否正在播放房子升级动画
		private bool isPlayingHouseUpAnimation = false;
		//房子升级动画队列
		private Queue<int> houseUpQueue = new Queue<int>();
		//播放队列动画
		//被动调用检查是否并发是否能播放动画
		public void CheckHouseUpAnimation()
		{
			// Only one house upgrade plays at a time; the finishing callback of the current one
			// calls this again to start the next queued level.
			if (isPlayingHouseUpAnimation) return;
			if (houseUpQueue.Count>0)
			{
				PlayHouseUpAnimation(houseUpQueue.Dequeue());
			}
		}
		//播放动画
		public void PlayHouseUpAnimation(int curLevel)
		{
			// curLevel must be between 1 and 5: it hides houseList[curLevel-1] and shows
			// houseList[curLevel].
			isPlayingHouseUpAnimation = true;
			houseLevel1 = houseList[curLevel-1];
			houseLevel2 = houseList[curLevel];
			//播放家的特效和光
			GameObject effectObj = Single<CollectModelManager>.m_Instance.CreateBuildEffect();
			effectObj.transform.parent = mTempRoot;
			// The effect is placed 0.5 below the old house, with an extra offset for levels 2 and
			// 3, and turned to match the old house.
			effectObj.transform.position = houseLevel1.transform.position+new Vector3(0,-0.5f,0);
			ABAudioManagerDepend.m_Instance.AddDistanceSound(GameDef.Audio_Scene_Housing_upgrade_01,effectObj.transform.position,mCamera.gameObject,13f,40f);	
			if (curLevel==2) effectObj.transform.position +=  new Vector3(-0.29204607f,0f,1.351593f);
			else if (curLevel==3) effectObj.transform.position += new Vector3(-0.492046f,0f,1.101593f);
			effectObj.transform.eulerAngles = houseLevel1.transform.eulerAngles;
			houseLevel1.gameObject.SetActive(true);
			doorLightEffect.SetLocalScale(1f);
			houseLevel2.gameObject.SetActive(false);
			//延时显示新的房子并形成生长动画	
			Single<TimeTaskManager>.m_Instance.AddAimTimeTask(0.65f,()=>{
				houseLevel1.gameObject.SetActive(false);
				doorLightEffect.SetActive(false);
			},66);
			// After 1.5 seconds the new house and door glow appear at scale 0 and grow to 1. When
			// they finish, the busy flag clears and the next queued upgrade starts.
			Single<TimeTaskManager>.m_Instance.AddAimTimeTask(1.5f,()=>{
				houseLevel2.gameObject.SetActive(true);
				houseLevel2.SetLocalScale(0f);
				doorLightEffect.SetActive(true);
				doorLightEffect.SetLocalScale(0f);
				GrowUpContainer container = PopGrowUpContainer(true);
				container.AddGrowObj(houseLevel2.transform);
				container.AddGrowObj(doorLightEffect.transform);
				container.Begin(0f,1f,0.6f);	
				container.SetCallBack(()=>{
					isPlayingHouseUpAnimation = false;
					CheckHouseUpAnimation();
				});
				mActiveTreeGrowUpContainer.Add(container);
			},66);
		}
		//演出相关
		int growUpTestIndex = 0;
		//Lake宝箱系列
		private Transform chestBoxRoot1;//左
		private Transform chestBoxRoot2;//上
		private Transform chestBoxRoot3;//右
		private List<Transform> chestBoxRootList;
		public List<ChestBoxBase> chestBoxList;
 		/// <summary>
 		/// Count of chests at positions 1 to 3; RandomMakeChestBox stops at 3.
 		/// </summary>
 		private int normalChestCount = 0;//非特殊宝箱数量
		/// <summary>
		/// Count of chests at position 4.
		/// </summary>
		private int specialChestCount = 0;//特殊宝箱数量
		private Dictionary<int,NormalPool<ChestBoxBase>> chestBoxPool;
		//宝箱指引手指
		private Transform chestNormalFingerPoint;
		private Transform chestSpecialFingerPoint;
		private GameObject chestNormalFinger;
		private GameObject chestSpecialFinger;
		//待机宝箱的音效延时相关
		private clTimerBetweenValue mTimerForBeginSound;
		/// <summary>
		/// True when a rush sound may play; cleared by OnPlayRushSound until mTimerForBeginSound
		/// finishes.
		/// </summary>
		private bool mBeginSoundFlag;//背景爆炸音乐释放一次的开关
		//新手引导用latestBuff相关
		private bool mIsTutorial;//是否处于新手教程
		/// <summary>
		/// 1 normally, the tutorial speed while the tutorial runs; it scales only WorkerManager's
		/// update time.
		/// </summary>
		public float mWorkerTimeSpeedRate;//矿工速度加速系数，该系数通过消除操作设置
		
		/// <summary>
		/// Set by PlayerLevelUpToSix; the next RandomMakeChestBox call returns type 3 and clears
		/// it.
		/// </summary>
		private bool mIsMustCreateGoldChest=false;//强制创建，用于新手引导
	}
}
