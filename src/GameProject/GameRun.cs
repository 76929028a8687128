/*
 * Drives the game each frame once loading ends. Init sets up the time-task, collect and merge
 * managers in that order, starts play, and then sets a static flag. Update shows the main UI forms
 * a single time when MergeGlobalData reports loading success. Only after that flag is set does
 * Update tick global data and the merge, time-task and audio managers. OnApplicationPause measures
 * time spent away and then either announces an offline reward or re-enables end-time saving.
 */
using CollectLogic;
using GameFrameWork;
using GameProject;
using MergeLogic;
using System;
using UnityEngine;

namespace GameProject
{
    public class GameRun : MonoBehaviour
    {
        private bool _doOnce;
        private float _loadingTime;
        /// <summary>
        /// Static, so it is shared by all instances and stays set once Init has run; until then
        /// Update skips all per-frame ticking.
        /// </summary>
        private static bool _isSceneInitDone = false;
        private bool showGame;

        private void Awake()
        {
        }

        public static void Init()
        {

            Single<TimeTaskManager>.m_Instance.Init();
            Single<CollectGlobalData>.m_Instance.Init();
            Single<CollectModelManager>.m_Instance.Init();
            Single<MergeLogicManager>.m_Instance.Init();
            Single<MergeLogicManager>.m_Instance.PlayGame();

            _isSceneInitDone = true;
        }

        private void Start()
        {
        }

        private void Update()
        {
            if (!_doOnce && MergeGlobalData.GetInstance().IfLoadingSuc)
            {
                _doOnce = true;
                UIManager.GetInstance().ShowUIForms("Gamemainlayer", "merge_ui_1");

                UIManager.GetInstance().ShowUIForms("mergeroot", "merge_ui_1");

                UIManager.GetInstance().ShowUIForms("GameBottomLayer", "merge_ui_1");

                Destroy(MergeGlobalData.GetInstance().LoadingLayerObj);
                ABManagerDepend.GetInstance().Realease("merge_loading", true, true);
                MergeGlobalData.GetInstance().IfInGame = true;
            }
            // showGame becomes true once more than one second of frame time has added up after the
            // UI was shown.
            if (_doOnce && !showGame)
            {
                _loadingTime += Time.deltaTime;
                if (_loadingTime > 1)
                {
                    showGame = true;

                }
            }
            if (!_isSceneInitDone)
            {
                return;
            }
            MergeGlobalData.GetInstance().Update();
            // Key presses A, Q and S call straight into the asset, audio and merge-scene managers.
            if (Input.GetKeyDown(KeyCode.A))
            {
                ABManagerDepend.GetInstance().DeleteAllMirror();
            }
            if (Input.GetKeyDown(KeyCode.Q))
            {
                Single<ABAudioManagerDepend>.m_Instance.RemoveLoopSound("myTest");
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                Single<MergeLogicManager>.m_Instance.mScene.CreateChestBox(4, 3);
            }
            // Each manager gets the same frame delta, merge logic first.
            Single<MergeLogicManager>.m_Instance.Update(Time.deltaTime);
            Single<TimeTaskManager>.m_Instance.Update(Time.deltaTime);
            Single<ABAudioManagerDepend>.m_Instance.Update(Time.deltaTime);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Pause and resume are ignored until the main UI has been shown.
            if (!_doOnce)
            {
                return;
            }
            if (pauseStatus)
            {
                // Only pauses flagged by IfClickPhoneHomeBt are tracked; any other pause leaves
                // PauseTime as it was.
                if (!MergeGlobalData.GetInstance().IfClickPhoneHomeBt)
                {
                    return;
                }
                
                MergeGlobalData.GetInstance().CanSaveEndTime = false;
                MergeGlobalData.GetInstance().PauseTime = MergeGlobalData.GetInstance().GetCurSec();
                Debug.Log("进入后台");
            }
            else
            {
                if (!MergeGlobalData.GetInstance().IfClickPhoneHomeBt)
                {
                    return;
                }
                
                MergeGlobalData.GetInstance().IfClickPhoneHomeBt = false;
                Debug.Log("进入前台");
                // Example: PauseTime 1000 and a current second of 1150 give 150 offline seconds.
                // That reaches 120, so the reward message is broadcast unless the offline layer is
                // already current, and in that branch CanSaveEndTime stays false.
                int offlineSec = MergeGlobalData.GetInstance().GetCurSec() - MergeGlobalData.GetInstance().PauseTime;
                MergeGlobalData.GetInstance().PauseTime = 0;
                MergeGlobalData.GetInstance().ResumeCheck(offlineSec);
                Debug.Log(offlineSec);
                if (offlineSec >= 120 && MergeGlobalData.GetInstance().CurLayerIndex != GameUIDef.UILAYERINDEX.OFFLINE)
                {
                    Messenger.Broadcast<int>("MSG_RESUME_SHOW_OFFLINE_REWARD", offlineSec);
                }
                else
                {
                    MergeGlobalData.GetInstance().CanSaveEndTime = true;
                }
            }
        }
    }
}
