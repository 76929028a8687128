/*
 * Level-up pop-up. Start reads the reward, level and tile flag stored by SetCoisAndTile, so that
 * call has to come first; SetCoisAndTile also saves the new coin total and progress keys straight
 * away. Start pauses scene control, blocks clicks, fills in the texts and plays a timed
 * scale-and-sound sequence whose last step turns clicks back on. CloseFunc, reached from the OK
 * button or from back, does nothing until then. After that it resumes the scene, removes the form
 * and broadcasts follow-up messages, including the starter pack at level 10 and guide steps.
 */
using UnityEngine;
using GameFrameWork;
using UnityEngine.UI;
using MergeLogic;
using GameProject;
using DG.Tweening;

public class LevelUpLayer : BaseUIForm 
{
    MergeCoin _levelupCoins;
    MergeCoin _frontCoins;
    bool ifHaveTile;
    int _curLevel;

    void Awake()
    {
        // Sets up the pop-up; UI_IsCanBack lets back presses reach BackMsg.
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UI_IsCanBack = true;
    }

    // Use this for initialization
    void Start()
    {
        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.LEVELUP;
        // The final callback of either sequence below sets this back to true, and CloseFunc
        // refuses to close while it is false.
        MergeGlobalData.GetInstance().CanClick = false;
      
        // Paired with ResumeSceneCtrl in CloseFunc.
        SceneProcessManager.m_Instance.PauseSceneCtrl(true);
        RigisterButtonObjectEvent("okbt", delegate(GameObject gameobj)
        {
            CloseFunc(gameobj);
        }, true);
        UnityHelper.FindTheChildNode(gameObject, "num").gameObject.GetComponent<Text>().text = "+"+_levelupCoins.GetShowPrice();
        // Shows the previous level as _curLevel - 1, so level 5 reads "LV 4" to "LV 5".
        UnityHelper.FindTheChildNode(gameObject, "front").gameObject.GetComponent<Text>().text = "LV " + (_curLevel - 1).ToString();
        UnityHelper.FindTheChildNode(gameObject, "cur").gameObject.GetComponent<Text>().text = "LV " + (_curLevel).ToString();
        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text = GameFrameWork.LauguageMgr.GetInstance().ShowText("level_up_title");
        UnityHelper.FindTheChildNode(gameObject, "okstr").gameObject.GetComponent<Text>().text = GameFrameWork.LauguageMgr.GetInstance().ShowText("bt_ok");
        Transform levelroot = UnityHelper.FindTheChildNode(gameObject, "levelroot");
        Transform coinroot = UnityHelper.FindTheChildNode(gameObject, "coin");
        Transform okbtobj = UnityHelper.FindTheChildNode(gameObject, "okbt");
        // Hidden at zero scale until the last sequence step grows it in.
        okbtobj.transform.localScale = Vector3.zero;
        UnityHelper.FindTheChildNode(gameObject, "front").DOScale(Vector3.one, 0.1f).SetEase(Ease.OutCirc);
        // After front, the arrow scales in at 0.1s and cur at 0.2s.
        DOTween.Sequence().AppendInterval(0.1f).AppendCallback(delegate() {
            UnityHelper.FindTheChildNode(this.gameObject, "arrow").DOScale(Vector3.one, 0.1f).SetEase(Ease.OutCirc);
        }).AppendInterval(0.1f).AppendCallback(delegate() {
            UnityHelper.FindTheChildNode(this.gameObject, "cur").DOScale(Vector3.one, 0.1f).SetEase(Ease.OutCirc);
        }).Play();
        
        // With a tile, coins appear at 0.2s, the add icon at 0.25s and the new-stage panel at
        // 0.3s. The OK button appears and clicks return at 0.55s.
        if (ifHaveTile)
        {
            DOTween.Sequence().AppendInterval(0.2f).AppendCallback(delegate()
            {
                coinroot.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutCirc);
                ABAudioManagerDepend.m_Instance.AddSound(GameDef.audio_ui_level_up_02, 1.0f);
            }).AppendInterval(0.05f).AppendCallback(delegate() {
                Transform addiconobj = UnityHelper.FindTheChildNode(this.gameObject, "addicon");
                addiconobj.gameObject.SetActive(true);
                addiconobj.DOScale(Vector3.one * 2f, 0.3f).SetEase(Ease.OutCirc);
            }).AppendInterval(0.05f).AppendCallback(delegate() {
                Transform stagerootobj = UnityHelper.FindTheChildNode(this.gameObject, "stageroot");
                stagerootobj.gameObject.SetActive(true);
                stagerootobj.DOScale(Vector3.one * 2f, 0.17f).SetEase(Ease.OutCirc);
                UnityHelper.FindTheChildNode(stagerootobj.gameObject, "platstr").gameObject.GetComponent<Text>().text = GameFrameWork.LauguageMgr.GetInstance().ShowText("level_up_new_p");
                ABAudioManagerDepend.m_Instance.AddSound(GameDef.audio_ui_level_up_02, 1.0f);
            }).AppendInterval(0.25f).AppendCallback(delegate() {
                okbtobj.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCirc);
                ABAudioManagerDepend.m_Instance.AddSound(GameDef.audio_ui_level_up_02, 1.0f);
                MergeGlobalData.GetInstance().CanClick = true;
            }).Play();
        }
        else
        {

            // Without a tile, the level and coin rows get fixed positions and the number a larger
            // font. Coins scale to double at 0.3s; the OK button and clicks come at 0.6s.
            levelroot.localPosition = new Vector3(0, 415, 0);
            coinroot.localPosition = new Vector3(0, 38, 0);

            UnityHelper.FindTheChildNode(coinroot.gameObject, "num").localScale = new Vector3(1.0f, 1.0f, 1.0f);
            UnityHelper.FindTheChildNode(coinroot.gameObject, "num").gameObject.GetComponent<Text>().fontSize = 80;
           
            DOTween.Sequence().AppendInterval(0.3f).AppendCallback(delegate()
             {
                 coinroot.DOScale(Vector3.one*2, 0.2f).SetEase(Ease.OutCirc);
                 ABAudioManagerDepend.m_Instance.AddSound(GameDef.audio_ui_level_up_02, 1.0f);
             }).AppendInterval(0.3f).AppendCallback(delegate()
           {
               okbtobj.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCirc);
               ABAudioManagerDepend.m_Instance.AddSound(GameDef.audio_ui_level_up_02, 1.0f);
               MergeGlobalData.GetInstance().CanClick = true;

           }).Play();
        }
        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            // Overrides root's scale with the full-screen scale.
            UnityHelper.FindTheChildNode(gameObject, "root").transform.localScale = MergeDef.GetInstance().FullScreenScale;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void CloseFunc(GameObject obj)
    {
        // Also blocks back presses until the intro sequence has finished.
        if (!MergeGlobalData.GetInstance().CanClick)
            return;
        // Returns the current layer index to MAIN, undoing the LEVELUP value set in Start.
        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.MAIN;
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1.0f);
        SceneProcessManager.m_Instance.ResumeSceneCtrl();
        RemoveUIForm();
        Messenger.Broadcast("MSG_MERGE_UNLOCKTILE_ANIM");
        Messenger.Broadcast<Vector3>("MSG_GAMEBOX_GETCOIN_AINM", UnityHelper.FindTheChildNode(this.gameObject, "showcoin").position);
        
        // Sends the coins held before the reward and the reward itself. The saved total already
        // includes both from SetCoisAndTile.
        Messenger.Broadcast<MergeCoin, MergeCoin, int>("MSG_MERGE_GAEMBOX_ALL_DAIMOND_BACK", _frontCoins, _levelupCoins, 0);

        // Reads the level of the current scene from global data rather than using _curLevel.
        int nowLevel = MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex);
        if(nowLevel == 10)
        {
            GameFrameWork.UIManager.GetInstance().ShowUIForms("StarterPackLayer", "merge_ui_1");
            Messenger.Broadcast("MSG_SHOW_STARTER_PACK");
            MergeGlobalData.GetInstance().CheckPurchasePack(1);
        }
        else if(nowLevel == 20)
        {
        }

        // Guide messages go out only while the new-player guide is active. The step values 12, 18,
        // 22 and 25 match those SetCoisAndTile writes to id_14 for levels 3, 4, 5 and 8.
        if (!MergeGlobalData.GetInstance().IfNewPlayerGuide)
            return;
        int nowGuide = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        if (nowGuide == 12 && nowLevel == 3)
        {
            Messenger.Broadcast<int>("MSG_GUIDE_2", 12);
        }
        else if (nowGuide == 18 && nowLevel == 4)
        {
            Messenger.Broadcast<int>("MSG_GUIDE_2", 18);
        }
        else if (nowGuide == 22 && nowLevel == 5)
        {
            Messenger.Broadcast<int>("MSG_GUIDE_SHOWUI", 4);
            Messenger.Broadcast<int>("MSG_GUIDE_2", 22);
        }
        else if (nowGuide == 24 && nowLevel == 7)
        {
            Messenger.Broadcast<int>("MSG_GUIDE_24", 24);
        }
        else if (nowGuide == 25 && nowLevel == 8)
        {
            Messenger.Broadcast<int>("MSG_GUIDE_SHOWUI", 5);
            Messenger.Broadcast<int>("MSG_GUIDE_2", 25);
        }

    }

    /// <summary>
    /// Saves the reward at once: with 100 coins held and a 50 reward, it saves 150 and keeps 100 in
    /// _frontCoins for the close broadcast.
    /// </summary>
    public void SetCoisAndTile(MergeCoin showCoins, int level, bool ifTile = false)
    {
        _levelupCoins = showCoins;
        ifHaveTile = ifTile;
        _curLevel = level;
        
        _frontCoins = MergeGlobalData.GetInstance().GetPlayerCoins();
        MergeGlobalData.GetInstance().SavePlayerCoins(_levelupCoins + _frontCoins);

        // Stores under id_14 the guide step tied to the reached level.
        if (_curLevel == 3)
        {
            UserFileData.GetInstance().SetIntForKey("id_14", 12);
        }
        else if (_curLevel == 4)
        {
            UserFileData.GetInstance().SetIntForKey("id_14", 18);
        }
        else if (_curLevel == 5)
        {
            UserFileData.GetInstance().SetIntForKey("id_14", 22);
        }
        else if (_curLevel == 8)
        {
            UserFileData.GetInstance().SetIntForKey("id_14", 25);
        }
        else if (_curLevel == 10)
        {
            // The level-10 branch runs once: id_21 marks it done, and id_23 receives the current
            // id_12 value.
            if (UserFileData.GetInstance().GetIntForKey("id_21",0) != 0)
                return;

            UserFileData.GetInstance().SetIntForKey("id_21", 1);
            UserFileData.GetInstance().SetIntForKey("id_23", UserFileData.GetInstance().GetIntForKey("id_12", 0));
        }
        else if (_curLevel == 20)
        {
        }

    }


    public override void BackMsg()
    {
        Debug.Log("BackMsg_LevelUpLayer");
        // Passes null, which CloseFunc accepts because it never reads its argument.
        CloseFunc(null);
    }


    public override void RedisplaySet()
    {
        // Plays the upgrade sound whenever the form is shown again.
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Player_Upgrade_01, 1.0f);
    }


}
