/*
 * Drives the collect scene and connects it to the messaging layer. Init applies the saved sound
 * and music switches, registers handlers for drag, cancel, load, bonus, chest, camera and guide
 * messages, initializes the worker and text managers, and builds a CollectScene from the
 * "CollectRoot" object. Handlers forward events to WorkerManager or the scene, or write bonus
 * percentages into SceneConfig fields. Update advances the scene and the text manager only between
 * PlayGame and PauseGame. The BroadCast methods send results back out as messages.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameProject.GameDef;
using CollectLogic;
using LitJson;

namespace CollectLogic
{
    public class MergeLogicManager : BaseManager<MergeLogicManager>
    {
        public CollectScene mScene;
        /// <summary>
        /// Init sets this to false, so Update does nothing until PlayGame is called.
        /// </summary>
        bool isGaming;
        public static float defaultHeight = -134.2f;

        public MergeLogicManager()
        {
        }

        public override bool Init(params object[] pParas)
        {
            //基本数据读取
            SceneConfig.MatchBuffWithData();
            // A key with no saved value reads as false, so sound and music start closed until
            // their keys have been saved as true.
            if (!GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_11", false))
            {
                ABAudioManagerDepend.m_Instance.CloseSound();
            }
            if (!GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_33", false))
            {
                ABAudioManagerDepend.m_Instance.CloseMusic();
            }

            ///监听拖拽放置地块事件
            GameFrameWork.Messenger.AddListener<MergeItemType, int>("MSG_DRAG_ITEMTOWORK", OnDragToScene);
            ///监听取消工人工作的事件
            GameFrameWork.Messenger.AddListener<int>("MSG_CANCEL_WORK", OnCancelWorker);
            /// 个人数据加载处理
            GameFrameWork.Messenger.AddListener<List<MergeItemType>, List<int>>("MSG_GAMGSTART_CHECK_WORKER", OnLoadData);
            //加成升级
            GameFrameWork.Messenger.AddListener<int, int>("MSG_BONUS_GROUND_LEVELUP", OnBonusUpForGrowUp);
            //解锁加成类型1效果激活
            GameFrameWork.Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_1", OnBonusUpForBonus1);
            // The effect message only starts the scene's temporary buff; the buff values come from
            // the MSG_BONUS_UNLOCK_TYPE_1 handler.
            GameFrameWork.Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_1_EFFECT", OnBonusUpForBonus1Effect);
            GameFrameWork.Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_2", OnBonusUpForBonus2);
            GameFrameWork.Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_3", OnBonusUpForBonus3);
            GameFrameWork.Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_4", OnBonusUpForBonus4);
            GameFrameWork.Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_8", OnBonusUpForBonus8);
            //完成箱子开包或取消开箱
            GameFrameWork.Messenger.AddListener<int>("MSG_HIDE_GAME_CHEST", OnFinishOpenChest);
            GameFrameWork.Messenger.AddListener<int>("MSG_CANCEL_GAME_CHEST", OnOpenChestFailed);
            //重置场景视角
            GameFrameWork.Messenger.AddListener("MSG_RESET_SCENE_CAMERA", OnResetSceneCameraPos);
            ///取消加速状态
            GameFrameWork.Messenger.AddListener("MSG_BONUS_CANCEL_TYPE_1", OnBonusCancel);
            ///常驻buff
            GameFrameWork.Messenger.AddListener("MSG_MOBILIZE_FOREVER", OnBonusBuy);
            ///引导
            GameFrameWork.Messenger.AddListener<int>("MSG_GUIDE_24", OnFirstLevelToSix);
            GameFrameWork.Messenger.AddListener("MSG_GUIDE_5", OnGuideToAddWorker);
            //工人数据初始化
            WorkerManager.m_Instance.Init();
            //场景初始化
            mScene = new CollectScene(GameObject.Find("CollectRoot"));
            // The scene is built after WorkerManager.Init and is handed to WorkerManager only
            // here.
            WorkerManager.m_Instance.SetScene(mScene);

            isGaming = false;
            CollectTextManager.m_Instance.Init();

            return base.Init(pParas);
        }

        public void PlayGame()
        {
            isGaming = true;
        }

        public void PauseGame()
        {
            isGaming = false;
        }

        //刷新
        public override void Update(float SecTime)
        {
            // While paused, the scene, text and key checks are all skipped.
            if (!isGaming) return;
            mScene.Update(SecTime);
            CollectTextManager.m_Instance.Update(SecTime);
            // N adds a worker through the same call the drag handler uses, with type 15 and index
            // 16; M reopens audio.
            if (Input.GetKeyDown(KeyCode.N))//生成
            {
                WorkerManager.m_Instance.AddWorker(15, 16);
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                ABAudioManagerDepend.m_Instance.OpenAudio();
            }
        }

        void OnDragToScene(MergeItemType type, int index)
        {
            // The item type's enum value is passed as the worker type number.
            WorkerManager.m_Instance.AddWorker((int)type, index);
            Debug.Log(type);
        }

        void OnCancelWorker(int index)
        {
            Debug.Log("11111");
            WorkerManager.m_Instance.CancelWorker(index);
        }

        void OnLoadData(List<MergeItemType> typeList, List<int> indexList)
        {
            WorkerManager.m_Instance.AddFirstLoadWorkerEvent(typeList, indexList);
        }

        void OnBonusUpForGrowUp(int curIndex, int aimIndex)
        {
            Debug.Log("OnGrowUpEvent:" + curIndex + " to " + aimIndex);
            // Enqueues every index from curIndex up to but not including aimIndex. For example, 2
            // to 5 enqueues 2, 3 and 4, and an aimIndex at or below curIndex enqueues nothing.
            for (int i = curIndex; i < aimIndex; i++)
            {
                mScene.GrowUpEnqueue(i);
            }
            //发电量加成
            float val = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_6) / 100f;
            // Bonus values arrive as percentages and are divided by 100, so 25 becomes 0.25; the
            // other bonus handlers convert the same way.
            SceneConfig.SubBuff_Bonus_6_ForOutPutValue = val;
        }

        void OnBonusUpForBonus1()
        {
            // One video bonus value is written to move speed, work time and transports alike.
            float val = MergeLogic.MergeGlobalData.GetInstance().GetVideoBonus() / 100f;
            SceneConfig.SubBuff_Bonus_1_ForMoveSpeed = val;
            SceneConfig.SubBuff_Bonus_1_ForWorkTime = val;
            SceneConfig.SubBuff_Bonus_1_ForTransports = val;
        }

        void OnBonusUpForBonus1Effect()
        {
            // Starts the scene's temporary buff without touching the SceneConfig values.
            mScene.BeginTempBuff();
        }

        void OnBonusCancel()
        {
            // Zeroing all three removes the type 1 boost; EndTempBuff then stops the scene's buff.
            float val = 0;
            SceneConfig.SubBuff_Bonus_1_ForMoveSpeed = val;
            SceneConfig.SubBuff_Bonus_1_ForWorkTime = val;
            SceneConfig.SubBuff_Bonus_1_ForTransports = val;
            mScene.EndTempBuff();
        }

        void OnBonusBuy()
        {
            // Writes the same three values as OnBonusUpForBonus1 but starts no temporary buff in
            // the scene.
            float val = MergeLogic.MergeGlobalData.GetInstance().GetVideoBonus() / 100f;
            SceneConfig.SubBuff_Bonus_1_ForMoveSpeed = val;
            SceneConfig.SubBuff_Bonus_1_ForWorkTime = val;
            SceneConfig.SubBuff_Bonus_1_ForTransports = val;
        }

        void OnBonusUpForBonus2()
        {
            float val = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_2) / 100f;
            SceneConfig.SubBuff_Bonus_2_ForMoveSpeed = val;
        }

        void OnBonusUpForBonus3()
        {
            float val = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_3) / 100f;
            SceneConfig.SubBuff_Bonus_3_ForWorkTime = val;
        }

        void OnBonusUpForBonus4()
        {
            float val = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_4) / 100f;
            SceneConfig.SubBuff_Bonus_4_ForTransports = val;
        }

        void OnBonusUpForBonus8()
        {
            float val = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_8) / 100f;
            SceneConfig.SubBuff_Bonus_8_ForTreasure = val;
        }

        void OnFinishOpenChest(int pos)
        {
            // A finished chest and a cancelled chest are handled the same way: the box is
            // recovered, and scene input resumes only when the scene asks for it.
            mScene.RecoverChestBox(pos, false);
            if (mScene.CheckIsNeedSceneInput())
            {
                SceneProcessManager.m_Instance.ResumeSceneInput();
            }
        }

        void OnOpenChestFailed(int pos)
        {
            mScene.RecoverChestBox(pos, false);
            if (mScene.CheckIsNeedSceneInput())
            {
                SceneProcessManager.m_Instance.ResumeSceneInput();
            }
        }

        void OnResetSceneCameraPos()
        {
            SceneProcessManager.m_Instance.ResumeCameraPos();
        }

        void OnGuideToAddWorker()
        {
            mScene.BeginTutorial();
        }

        void OnFirstLevelToSix(int pParam)
        {
            mScene.PlayerLevelUpToSix();
        }

        public void BroadCastSubmitCoins(double coins)
        {
            GameFrameWork.Messenger.Broadcast<double>("MSG_WORK_EARN_COINS", coins);
        }

        public void BroadCastOpenChestBox(int type, int pos)
        {
            // During guide step 22 the request is dropped entirely: input is not paused, the box
            // is not marked and no message is sent.
            if (MergeLogic.MergeGlobalData.GetInstance().GetNewPlayerGuide() == 22)
            {
                return;
            }
            // Input paused here is resumed by the hide or cancel handler when the chest closes, if
            // the scene asks for it.
            SceneProcessManager.m_Instance.PauseSceneInput();
            // pos counts from 1, so position 1 is chestBoxList[0].
            mScene.chestBoxList[pos - 1].mIsSave = true;
            GameFrameWork.Messenger.Broadcast<int, int>("MSG_SHOW_GAME_CHEST", type, pos);
        }

        public void BroadCastGuideLine(int index)
        {
            GameFrameWork.Messenger.Broadcast<int>("MSG_GUIDE_6", index);
        }
    }
}
