/*
 * Runs the main game HUD: the coin and diamond totals, the level bar, the output figure, the
 * video-bonus countdown, the gift-pack buttons and the top row of buttons. Awake wires button
 * callbacks and subscribes handlers to Messenger events, and OnDestroy removes the same set. Start
 * calls InitLayer, which looks up the child widgets and then runs CheckGame to set up the bonus,
 * guide and pack state. Incoming messages either play reward animations through the
 * GetCoinAnddDaimondAnim component or rewrite labels from MergeGlobalData. Update polls the bonus
 * countdown about once a second and refreshes the pack timers every frame.
 */
using UnityEngine;
using GameFrameWork;
using MergeLogic;
using DG.Tweening;
using GameProject;
using UnityEngine.UI;

public class GameMainLayer : BaseUIForm
{
    private GameObject _coinIconObj;
    private GameObject _daimondIconObj;
    private GameObject _coinNumObj;
    private GameObject _daimondNumObj;
    private Image _levelProgress;
    private Text _levelStr;
    private Text _outPutStr;

    /// <summary>
    /// 钻石数量
    /// </summary>
    private Text _daimondStr;
    private Text _coinStr;



    private Text _videoBonusTimeStr; //能量加成动漫时间
    private GetCoinAnddDaimondAnim mianGetCoinAnddDaimondAnim;
    /// <summary>
    /// Cached remaining video-bonus time. It also gates Update: while it is zero or below, the
    /// countdown is not polled until CheckVideoBonus copies a positive value back in.
    /// </summary>
    private int _tmpVideoBonusTime = MergeGlobalData.GetInstance().VideoBonusResTime;
    /// <summary>
    /// Seconds gathered since the last countdown refresh. Its first value comes from
    /// MergeGlobalData, so the first tick can arrive sooner than one second.
    /// </summary>
    private float _videoTimeUpdate = MergeGlobalData.GetInstance().CkeckVideoBonus;

    /// <summary>
    /// Output figure shown in _outPutStr. MsgRefreshAllOutPut replaces it, and AddOutPut and
    /// SubOutPut adjust it in place, all on the same divided-by-15 scale.
    /// </summary>
    private double _CurOutPut = 0;

    /// <summary>
    /// 初始化礼包倒计时
    /// </summary>
    private Text _starterPackTimeStr;
    private Text _advancePackTimeStr;


    public GameMainLayer()
        : base()
    {

    }

    void Awake()
    {
        // Marks the form as a normal UI form that takes back input, so the back key reaches
        // BackMsg.
        CurrentUIType.UIForms_Type = UIFormType.Normal;
        CurrentUIType.UI_IsCanBack = true;
        // Buttons are bound by child object name, so these names must match the nodes in the layer
        // prefab.
        RigisterButtonObjectEvent("setbt", SetFunc);
        RigisterButtonObjectEvent("videobonus", BonusFunc);
        RigisterButtonObjectEvent("fixscenebt", ResetCamera);
        RigisterButtonObjectEvent("add", AddToShopFunc);


        // Each subscription here has a matching RemoveListener in OnDestroy with the same message
        // key and generic signature; both lists must be changed together or the removal will not
        // match.
        Messenger.AddListener<Vector3>(MergeMsg.MSG_GAMEBOX_GETCOIN_AINM, MsgGetCoinfunc);
        Messenger.AddListener<Vector3, float>(MergeMsg.MSG_GAMEBOX_DAIMOND, MsgGetDaimondfunc);
        Messenger.AddListener<MergeCoin, MergeCoin,int>(MergeMsg.MSG_MERGE_GAEMBOX_ALL_COINS_DAIMNOD_BACK, MsgGetCoinsAndDaimondNumAnim);
        Messenger.AddListener<MergeGlobalData.LevelUpInfo>(MergeMsg.MSG_EXP_UP, SetLevelProgressAnim);
        Messenger.AddListener(MergeMsg.MSG_REFRESH_COINS, MsgRefreshCoinsAndDaimond);
        // Reward animations need a GetCoinAnddDaimondAnim component on this same GameObject.
        mianGetCoinAnddDaimondAnim = this.gameObject.GetComponent<GetCoinAnddDaimondAnim>();
        Messenger.AddListener<double>(MergeMsg.MSG_WORK_EARN_COINS, MsgWorkEarnCoins);
        Messenger.AddListener<double>(MergeMsg.MSG_GAMECOLLECT_OUTPUT, MsgRefreshAllOutPut);
        Messenger.AddListener<GameDef.MergeItemType, int>(MergeMsg.MSG_DRAG_ITEMTOWORK, AddOutPut);
        Messenger.AddListener<GameDef.MergeItemType>(MergeMsg.MSG_SUB_OUTPUT, SubOutPut);

        Messenger.AddListener<int, int>(MergeMsg.MSG_SHOW_GAME_CHEST, ShowGameChest);

        Messenger.AddListener(MergeMsg.MSG_BONUS_UNLOCK_TYPE_1, CheckVideoBonus);

        Messenger.AddListener<int>(MergeMsg.MSG_GUIDE_SHOWUI, MsgGuideShowUI);

        Messenger.AddListener("MSG_SHOW_STARTER_PACK", MsgShowStarterPack);
        Messenger.AddListener("MSG_SHOW_ADVANCE_PACK", MsgShowAdvancePack);
        Messenger.AddListener<UnityEngine.Vector3,int>("MSG_GETMUCH_DIAMOND_ANIM_MAIN", MsgGetMuchDiamond);
        Messenger.AddListener("MSG_HIDE_STARTER_PACK", MsgHideStarterPack);
        Messenger.AddListener("MSG_HIDE_ADVANCE_PACK", MsgHideAdvancePack);
        Messenger.AddListener("MSG_MOBILIZE_FOREVER", MsgMobilizeForever);
        Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_1_EFFECT", MsgPlayVideoBonusEffect);

    }

    private void OnDestroy()
    {
        // Removes exactly the handlers added in Awake so that a destroyed layer no longer receives
        // broadcasts.
        Messenger.RemoveListener<Vector3>(MergeMsg.MSG_GAMEBOX_GETCOIN_AINM, MsgGetCoinfunc);
        Messenger.RemoveListener<Vector3, float>(MergeMsg.MSG_GAMEBOX_DAIMOND, MsgGetDaimondfunc);
        Messenger.RemoveListener<MergeCoin, MergeCoin, int>(MergeMsg.MSG_MERGE_GAEMBOX_ALL_COINS_DAIMNOD_BACK, MsgGetCoinsAndDaimondNumAnim);
        Messenger.RemoveListener<MergeGlobalData.LevelUpInfo>(MergeMsg.MSG_EXP_UP, SetLevelProgressAnim);
        Messenger.RemoveListener(MergeMsg.MSG_REFRESH_COINS, MsgRefreshCoinsAndDaimond);
        Messenger.RemoveListener<double>(MergeMsg.MSG_WORK_EARN_COINS, MsgWorkEarnCoins);
        Messenger.RemoveListener<double>(MergeMsg.MSG_GAMECOLLECT_OUTPUT, MsgRefreshAllOutPut);
        Messenger.RemoveListener<GameDef.MergeItemType, int>(MergeMsg.MSG_DRAG_ITEMTOWORK, AddOutPut);
        Messenger.RemoveListener<GameDef.MergeItemType>(MergeMsg.MSG_SUB_OUTPUT, SubOutPut);

        Messenger.RemoveListener<int, int>(MergeMsg.MSG_SHOW_GAME_CHEST, ShowGameChest);

        Messenger.RemoveListener(MergeMsg.MSG_BONUS_UNLOCK_TYPE_1, CheckVideoBonus);

        Messenger.RemoveListener<int>(MergeMsg.MSG_GUIDE_SHOWUI, MsgGuideShowUI);

        Messenger.RemoveListener("MSG_SHOW_STARTER_PACK", MsgShowStarterPack);
        Messenger.RemoveListener("MSG_SHOW_ADVANCE_PACK", MsgShowAdvancePack);
        Messenger.RemoveListener<UnityEngine.Vector3, int>("MSG_GETMUCH_DIAMOND_ANIM_MAIN", MsgGetMuchDiamond);
        Messenger.RemoveListener("MSG_HIDE_STARTER_PACK", MsgHideStarterPack);
        Messenger.RemoveListener("MSG_HIDE_ADVANCE_PACK", MsgHideAdvancePack);
        Messenger.RemoveListener("MSG_MOBILIZE_FOREVER", MsgMobilizeForever);
        Messenger.RemoveListener("MSG_BONUS_UNLOCK_TYPE_1_EFFECT", MsgPlayVideoBonusEffect);
   
        
    }

    // Use this for initialization
    void Start()
    {
        InitLayer();
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown only runs while the cached time is positive. MsgMobilizeForever sets it to
        // zero to freeze the label on the permanent-bonus text.
        if (_tmpVideoBonusTime>0)
        {
            _videoTimeUpdate += Time.deltaTime;
            // Refreshes roughly once per second. The accumulator is reset to 0 rather than reduced
            // by 1, so any leftover fraction of a second is dropped.
            if (_videoTimeUpdate>1)
            {
                _videoTimeUpdate = 0;
                _tmpVideoBonusTime = MergeGlobalData.GetInstance().VideoBonusResTime;
                _videoBonusTimeStr.text = MergeGlobalData.GetInstance().GetVideoBonusTimeStr();

                // When the bonus has just run out, CheckVideoBonus switches the label back to the
                // boost prompt and hides the buff particles.
                if (_tmpVideoBonusTime <= 0)
                {
                    //语言显示
                    CheckVideoBonus();
                }
                
            }

        }

        // Runs every frame whether or not a bonus is active, because pack timers are separate from
        // the bonus.
        SetPackTimeStr();

    }


    public override void BackMsg()
    {
        //主界面 显示 退出界面
        Debug.Log("BackMsg_MergeLayerBackMsg");
        // The back key on the main layer opens the exit dialog instead of closing this form.
        UIManager.GetInstance().ShowUIForms("ExitLayer", "merge_ui_1");
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    /// <param name="obj"></param>
    private void SetFunc(GameObject obj)
    {
        // During the new-player guide the settings button is ignored at guide steps 16, 18, 22 and
        // 25, so that taps do not leave the guided flow.
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            int tmpGuideId = MergeGlobalData.GetInstance().GetNewPlayerGuide();
            if (tmpGuideId== 16||tmpGuideId== 18|| tmpGuideId == 22|| tmpGuideId == 25)
            {
                return;
            }
        }
        UIManager.GetInstance().ShowUIForms("SetLayer", "merge_ui_1");

        // The sound and the two analytics events only fire after the form has actually been
        // opened.
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);
        MySdkTool.GetInstance().MyFireBaseEvent("Main_Setting");
        MySdkTool.GetInstance().MyTGAEvent("Main_Setting");
        
    }

    /// <summary>
    /// 加成按钮
    /// </summary>
    /// <param name="obj"></param>
    private void BonusFunc(GameObject obj)
    {
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            int tmpGuideId = MergeGlobalData.GetInstance().GetNewPlayerGuide();
            // Guide step 25 blocks the button completely. Step 22 advances the guide to 23 and
            // then goes on to the normal checks below.
            if (tmpGuideId == 25)
            {
                return;
            }
            if (tmpGuideId==22)
            {
                Messenger.Broadcast(MergeMsg.MSG_GUIDE_2, 23);
            }
        }
        // While a bonus is still running the boost form is not opened. At guide step 22 the guide
        // broadcast above has already been sent at this point.
        if (MergeGlobalData.GetInstance().VideoBonusResTime>0)
        {
            return;
        }
        UIManager.GetInstance().ShowUIForms("BoostLayer", "merge_ui_1");

        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);
        MySdkTool.GetInstance().MyFireBaseEvent("Main_Bonus");
        MySdkTool.GetInstance().MyTGAEvent("Main_Bonus");
    }


    private void InitLayer()
    {
        // Message handlers registered in Awake write to these fields, so they depend on InitLayer
        // having run in Start.
        _coinIconObj = UnityHelper.FindTheChildNode(this.gameObject, "coinicon").gameObject;
        _daimondIconObj = UnityHelper.FindTheChildNode(this.gameObject, "daimondicon").gameObject;
        _coinNumObj = UnityHelper.FindTheChildNode(this.gameObject, "coinNum").gameObject;
        _coinStr = _coinNumObj.GetComponent<Text>();
        _daimondNumObj = UnityHelper.FindTheChildNode(this.gameObject, "diamondNum").gameObject;
        _daimondStr = _daimondNumObj.GetComponent<Text>();

        _outPutStr = UnityHelper.FindTheChildNode(this.gameObject, "outputNum").gameObject.GetComponent<Text>();

        _levelProgress = UnityHelper.FindTheChildNode(this.gameObject, "progress").gameObject.GetComponent<Image>();
        _levelStr = UnityHelper.FindTheChildNode(this.gameObject, "lvstr").gameObject.GetComponent<Text>();

        // The bar starts at the current experience as a share of the level's requirement; for
        // example, 30 of 120 fills it to 0.25.
        _levelProgress.fillAmount = MergeGlobalData.GetInstance().GetCurExp() / MergeGlobalData.GetInstance().GetLevelExp();
        _levelStr.text = "LV " + MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex);

        // Needs _coinStr and _daimondStr, which are assigned just above.
        MsgRefreshCoinsAndDaimond();
        //全面屏下移
        Transform infoTr = UnityHelper.FindTheChildNode(this.gameObject, "playerinfo");
        Transform setTr = UnityHelper.FindTheChildNode(this.gameObject, "setbt");
        // On full-screen devices the player info block and settings button are moved 50 local
        // units down.
        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            infoTr.localPosition = new Vector3(infoTr.localPosition.x,infoTr.localPosition.y-50,infoTr.localPosition.z);
            setTr.localPosition = new Vector3(setTr.localPosition.x, setTr.localPosition.y - 50, infoTr.localPosition.z);
        }


        // Must be assigned before CheckGame, because CheckVideoBonus and MsgMobilizeForever write
        // to this label.
        _videoBonusTimeStr = UnityHelper.FindTheChildNode(this.gameObject, "videobonustimestr").gameObject.GetComponent<Text>();
        CheckGame();

    }

    /// <summary>
    /// 创建金币的动画
    /// </summary>
    /// <param name="wpos"></param>
    private void MsgGetCoinfunc(Vector3 wpos)
    {
        // Each coin pickup plays a fixed 20-icon flight from the world position to the coin icon.
        // Icons are parented to this layer's parent.
        mianGetCoinAnddDaimondAnim.GetCoinsAnim(wpos, 20, this.gameObject.transform.parent.gameObject,
            _coinIconObj, _coinNumObj);
    }

    /// <summary>
    /// 创建砖石数量的动画
    /// </summary>
    /// <param name="wpos"></param>
    /// <param name="num"></param>
    private void MsgGetDaimondfunc(Vector3 wpos, float num)
    {
        // The icon count is capped at 10: a gain of 25 shows 10 icons, and a gain of 3 shows 3.
        mianGetCoinAnddDaimondAnim.GetDaimondAnim(wpos, (num>=10f? 10f:num),
            this.gameObject.transform.parent.gameObject, _daimondIconObj, _daimondNumObj);
    }

    /// <summary>
    /// 获取动画产生的增加的金币效果
    /// </summary>
    /// <param name="startCoins"></param>
    /// <param name="cnum"></param>
    /// <param name="dnum"></param>
    private void MsgGetCoinsAndDaimondNumAnim(MergeCoin startCoins, MergeCoin cnum, int dnum)
    {
        //数量显示动画
        mianGetCoinAnddDaimondAnim.GetCoinsNumAnim(_coinNumObj, startCoins, new MergeCoin(cnum), 10);

        // The diamond count-up starts at the stored total minus dnum, so the stored total is
        // expected to already include the gain. For example, 120 stored with dnum 15 counts up
        // from 105, with the step count capped at 10.
        if (dnum>0)
        {
            int tmpGetNum=dnum >= 10 ? 10 : dnum;

            mianGetCoinAnddDaimondAnim.GetDaimNumAnim(_daimondNumObj, MergeGlobalData.GetInstance().GetPlayDiamond() - dnum, dnum, tmpGetNum);
        }
    }

    /// <summary>
    /// 刷新金币和砖石的数量
    /// </summary>
    private void MsgRefreshCoinsAndDaimond()
    {
        // Writes both totals straight from saved data, replacing any value that an animation left
        // on the labels.
        MergeCoin tmpCoin = MergeGlobalData.GetInstance().GetPlayerCoins();
        _coinStr.text = tmpCoin.GetShowPrice();
        int tmpDiamond = MergeGlobalData.GetInstance().GetPlayDiamond();
        _daimondStr.text = tmpDiamond.ToString();
    }


    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="info"></param>
    private void SetLevelProgressAnim(MergeGlobalData.LevelUpInfo info)
    {
        // One full bar takes baseTime seconds. Each tween's duration is proportional to the share
        // of the bar it covers.
        float baseTime = 1;
        if (info.ifLevelUp)
        {
            float missingExp = info.curUpNeedExp - info.curExp;
            // extraExp is the experience left over past the level-up threshold, for example cur
            // 80, add 50, need 100 gives 30, which then fills 30 / nextUpNeedExp of the new bar.
            float extraExp = info.curExp + info.addExp - info.curUpNeedExp;
            // For example, with cur 80 and need 100, the rest of the bar fills in 0.2 seconds. If
            // the next level needs 200 and 30 experience is left over, the new bar fills to 0.15
            // in 0.15 seconds.
            float firsttime = (missingExp / info.curUpNeedExp) * baseTime;
            float target1 = extraExp / info.nextUpNeedExp;
            float time1 = target1 * baseTime;


            // Stops any fill tween already running on the image so the two-stage animation starts
            // from the current fill.
            DOTween.Kill(_levelProgress);
            _levelProgress.DOFillAmount(1, firsttime).OnComplete(() =>
            {
                // The level label only changes once the old bar is full. The bar is then snapped
                // to empty before the leftover fill starts.
                _levelStr.text = "LV " + info.curLevel;
                _levelProgress.fillAmount = 0;
                _levelProgress.DOFillAmount(target1, time1).OnComplete(() =>
                {
                    _levelProgress.fillAmount = target1;
                });
            });
        }
        else
        {
            // Without a level-up the bar tweens to the new share. For example, cur 40, add 20 and
            // need 100 gives 0.6, reached in 0.6 seconds.
            float target2 = (info.curExp + info.addExp) / info.curUpNeedExp;
            float time2 = (target2) * baseTime;
            _levelProgress.DOFillAmount(target2, time2);
        }
    }

    /// <summary>
    /// 工人赚金币
    /// </summary>
    /// <param name="num"></param>
    private void MsgWorkEarnCoins(double num)
    {
        // Adds the worker earnings to the saved coin total and stores it right away, so the total
        // is kept even when the label is not updated.
        MergeCoin tmpCoin = MergeGlobalData.GetInstance().GetPlayerCoins() + new MergeCoin(num);
        MergeGlobalData.GetInstance().SavePlayerCoins(tmpCoin);
        // While a coin count-up animation is playing, the label is left alone so the animation is
        // not overwritten halfway through.
        if (!mianGetCoinAnddDaimondAnim.IfShowNumAnim)
        {
            _coinStr.text = tmpCoin.GetShowPrice();
        }

    }


    private void MsgRefreshAllOutPut(double num)
    {
        // The incoming total is divided by 15 for display; for example, 300 shows as 20.
        _CurOutPut = num / 15d;

        MergeCoin tmpcoin = new MergeCoin(_CurOutPut);
        _outPutStr.text = tmpcoin.GetShowPrice();
    }

    private void AddOutPut(GameDef.MergeItemType type, int nouse)
    {
        // Adds the item's output on the same divided-by-15 scale as MsgRefreshAllOutPut, so the
        // figure stays in line with the total until the next full refresh. The int argument is not
        // read.
        _CurOutPut += MergeGlobalData.GetInstance().GetItemBonusOutPut(MergeGlobalData.GetInstance().CurSceneIndex, type) / 15f;

        MergeCoin tmpcoin = new MergeCoin(_CurOutPut);
        _outPutStr.text = tmpcoin.GetShowPrice();
    }

    private void SubOutPut(GameDef.MergeItemType type)
    {
        _CurOutPut -= MergeGlobalData.GetInstance().GetItemBonusOutPut(MergeGlobalData.GetInstance().CurSceneIndex, type) / 15f;
        // Subtraction is clamped at zero so the display never shows a negative output.
        if (_CurOutPut < 0)
        {
            _CurOutPut = 0;
        }

        MergeCoin tmpcoin = new MergeCoin(_CurOutPut);
        _outPutStr.text = tmpcoin.GetShowPrice();
    }


    /// <summary>
    /// 显示宝箱
    /// </summary>
    /// <param name="type"></param>
    /// <param name="index"></param>
    private void ShowGameChest(int type, int index)
    {
        // The chest form is opened and given its type and index before the analytics events are
        // sent.
        GameObject tmpObj = UIManager.GetInstance().ShowUIForms("AskChestOpenLayer", "merge_ui_1");
        tmpObj.GetComponent<AskChestOpenLayer>().InitType(type, index);
        string str;
        // Types 1 to 4 each send a scene event and a chest-check event. Any other type opens the
        // form but logs nothing.
        switch (type)
        {
            case 1:
                str="Scene_Wooden";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);

                str = "Chest_Check_Wooden";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);
                break;
            case 2:
                str = "Scene_Silver";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);

                str = "Chest_Check_Silver";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);
                break;
            case 3:
                str = "Scene_Gold";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);

                str = "Chest_Check_Gold";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);
                break;
            case 4:
                str = "Scene_Diamond";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);

                str = "Chest_Check_Diamond";
                MySdkTool.GetInstance().MyFireBaseEvent(str);
                MySdkTool.GetInstance().MyTGAEvent(str);
                break;
        }
    }

    /// <summary>
    /// 检查视频广告加成显示
    /// </summary>
    private void CheckVideoBonus()
    {
        // While a bonus is active, the cached time and tick accumulator are synced again so Update
        // starts counting, and the countdown is shown at font size 50.
        if (MergeGlobalData.GetInstance().VideoBonusResTime > 0)
        {
            _tmpVideoBonusTime=MergeGlobalData.GetInstance().VideoBonusResTime;
            _videoTimeUpdate = MergeGlobalData.GetInstance().CkeckVideoBonus;
            _videoBonusTimeStr.text = MergeGlobalData.GetInstance().GetVideoBonusTimeStr();
            _videoBonusTimeStr.fontSize = 50;

        }
        else
        {
            // With no active bonus, the localized boost prompt is shown at the smaller size 35 and
            // the buff particles are hidden.
            _videoBonusTimeStr.text = LauguageMgr.GetInstance().ShowText("main_boost");
            _videoBonusTimeStr.fontSize = 35;
            StopVideoBonusParticle_1();
        }
        // Runs last so that a permanent bonus replaces whatever label the branches above set and
        // stops the countdown.
        MsgMobilizeForever();
    }
    /// <summary>
    /// 重制摄像机 
    /// </summary>
    /// <param name="obj"></param>
    private void ResetCamera(GameObject obj)
    {
        // At guide step 16 a tap on this button moves the guide on to step 17. The camera reset is
        // then broadcast in every case.
        if (MergeGlobalData.GetInstance().GetNewPlayerGuide()==16)
        {
            Messenger.Broadcast(MergeMsg.MSG_GUIDE_6, 17);
        }

        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);
        Messenger.Broadcast(MergeMsg.MSG_RESET_SCENE_CAMERA);
        MySdkTool.GetInstance().MyFireBaseEvent("Main_Camera");
        MySdkTool.GetInstance().MyTGAEvent("Main_Camera");
    }

    /// <summary>
    /// 检查新手引导发生
    /// </summary>
    private void CheckNewPlayerGuide()
    {
        // Buttons are only hidden while the new-player guide is running; outside it, all buttons
        // keep their prefab state.
        if (!MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            return;
        }

        int tmpGuideId = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        // Thresholds by guide step: settings is hidden below 11, camera reset below 16, and bonus
        // below 22. For example, step 12 hides only the camera and bonus buttons.
        if (tmpGuideId < 11)
        {
            UnityHelper.FindTheChildNode(this.gameObject, "setbt").gameObject.SetActive(false);
        }
        if (tmpGuideId < 16)
        {
            UnityHelper.FindTheChildNode(this.gameObject, "fixscenebt").gameObject.SetActive(false);
        }
        if (tmpGuideId < 22)
        {
            UnityHelper.FindTheChildNode(this.gameObject, "videobonus").gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 检查新手引导的显示对象
    /// </summary>
    /// <param name="type"></param>
    private void MsgGuideShowUI(int type)
    {
        // Shows the buttons hidden by CheckNewPlayerGuide again. Type 1 is settings, 2 is camera
        // reset and 4 is bonus; any other value does nothing.
        if (type == 1)
        {
            UnityHelper.FindTheChildNode(this.gameObject, "setbt").gameObject.SetActive(true);
        }
        else if (type == 2)
        {
            UnityHelper.FindTheChildNode(this.gameObject, "fixscenebt").gameObject.SetActive(true);
        }
        else if (type == 4)
        {
            UnityHelper.FindTheChildNode(this.gameObject, "videobonus").gameObject.SetActive(true);
        }
    }

    private void Pack1BtFunc(GameObject obj)
    {
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);
        // Pauses the scene before the pack form opens. The same happens for the advance pack and
        // the store.
        SceneProcessManager.m_Instance.PauseSceneCtrl(true);
        UIManager.GetInstance().ShowUIForms("StarterPackLayer", "merge_ui_1");
    }

    private void Pack2BtFunc(GameObject obj)
    {
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);
        SceneProcessManager.m_Instance.PauseSceneCtrl(true);
        UIManager.GetInstance().ShowUIForms("AdvancePackLayer", "merge_ui_1");
    }


    /// <summary>
    /// 礼包按钮
    /// </summary>
    private void CheckPack()
    {
        // The starter pack button is set up only when saved key id_21 equals 1 and the current
        // scene's player level is at least 10.
        if (UserFileData.GetInstance().GetIntForKey("id_21",0) == 1 &&
            MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex) >= 10)
        {
            MsgShowStarterPack();
        }

        //判断进阶礼包
        if (UserFileData.GetInstance().GetIntForKey("id_22", 0) == 1 &&
            MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex) >= 20)
        {
            MsgShowAdvancePack();
        }
    }

    private void MsgShowStarterPack()
    {
        // The button callback is bound only when the pack is shown, not in Awake.
        RigisterButtonObjectEvent("pack1bt", Pack1BtFunc);

        // Each call creates a new badge from the prefab under pack1bt, at local offset one and 0.7
        // scale.
        GameObject tmpPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "main_starterpack", false, true);
        GameObject tmpObj = GameObject.Instantiate(tmpPrefab);

        tmpObj.transform.SetParent(UnityHelper.FindTheChildNode(this.gameObject, "pack1bt"));
        tmpObj.transform.localPosition = Vector3.one;
        tmpObj.transform.localScale = Vector3.one * 0.7f;
        tmpObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        //全面屏下移
        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            Transform pack1Tr = UnityHelper.FindTheChildNode(this.gameObject, "pack1bt");
            pack1Tr.localPosition = new Vector3(pack1Tr.localPosition.x, pack1Tr.localPosition.y-50, pack1Tr.localPosition.z);
        }

        // Once this is assigned, SetPackTimeStr starts writing the starter pack countdown every
        // frame.
        _starterPackTimeStr = UnityHelper.FindTheChildNode(tmpObj, "timeStr").gameObject.GetComponent<Text>();

    }


    private void MsgShowAdvancePack()
    {
        // When the starter pack is not flagged, the advance button is moved into the starter
        // button's slot so there is no gap.
        if (UserFileData.GetInstance().GetIntForKey("id_21", 0) != 1)
        {
            UnityHelper.FindTheChildNode(this.gameObject, "pack2bt").localPosition = UnityHelper.FindTheChildNode(this.gameObject, "pack1bt").localPosition;
        }
        RigisterButtonObjectEvent("pack2bt", Pack2BtFunc);

        GameObject tmpPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "main_advancepack", false, true);
        GameObject tmpObj = GameObject.Instantiate(tmpPrefab);

        tmpObj.transform.SetParent(UnityHelper.FindTheChildNode(this.gameObject, "pack2bt"));
        tmpObj.transform.localPosition = Vector3.one;
        tmpObj.transform.localScale = Vector3.one * 0.7f;
        tmpObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        //全面屏下移
        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            Transform pack2Tr = UnityHelper.FindTheChildNode(this.gameObject, "pack2bt");
            pack2Tr.localPosition = new Vector3(pack2Tr.localPosition.x, pack2Tr.localPosition.y - 50, pack2Tr.localPosition.z);
        }
        // Once assigned, SetPackTimeStr updates the advance pack timer from this label.
        _advancePackTimeStr = UnityHelper.FindTheChildNode(tmpObj, "timeStr").gameObject.GetComponent<Text>();
    }

    private void MsgGetMuchDiamond(Vector3 wpos,int dnum)
    {
        // Large diamond rewards always fly 20 icons, whatever the amount. The count-up starts from
        // the stored total minus dnum, as in MsgGetCoinsAndDaimondNumAnim.
        mianGetCoinAnddDaimondAnim.GetDaimondAnim(wpos, 20f,
          this.gameObject.transform.parent.gameObject, _daimondIconObj, _daimondNumObj);

        mianGetCoinAnddDaimondAnim.GetDaimNumAnim(_daimondNumObj, MergeGlobalData.GetInstance().GetPlayDiamond() - dnum, dnum, 10);
    }


    /// <summary>
    /// 隐藏基础礼包
    /// </summary>
    private void MsgHideStarterPack()
    {
        // Hides the button instead of destroying it, so its badge and timer label remain in the
        // hierarchy.
        UnityHelper.FindTheChildNode(this.gameObject, "pack1bt").gameObject.SetActive(false);
    }

    /// <summary>
    /// 隐藏锁定礼包
    /// </summary>
    private void MsgHideAdvancePack()
    {
        UnityHelper.FindTheChildNode(this.gameObject, "pack2bt").gameObject.SetActive(false);
    }


    /// <summary>
    /// 设置礼包时间
    /// </summary>
    private void SetPackTimeStr()
    {
        // Each label is null until its pack has been shown, and a remaining time below zero stops
        // updates and leaves the last text on screen.
        if (MergeGlobalData.GetInstance().StartPackResTime >= 0 && _starterPackTimeStr != null)
        {
            _starterPackTimeStr.text = MergeGlobalData.GetInstance().GetPurchasePackTimeStr(1);
        }

        if (MergeGlobalData.GetInstance().AdvancePackResTime >= 0 && _advancePackTimeStr != null)
        {
            _advancePackTimeStr.text = MergeGlobalData.GetInstance().GetPurchasePackTimeStr(2);
        }
    }

    /// <summary>
    /// 永久加成
    /// </summary>
    private void MsgMobilizeForever()
    {
        // When saved flag id_20 is set, the countdown is frozen by zeroing the cached time, and
        // the label shows the localized permanent-bonus text.
        if (UserFileData.GetInstance().GetBoolForKey("id_20"))
        {
            _tmpVideoBonusTime = 0;
            _videoBonusTimeStr.text = LauguageMgr.GetInstance().ShowText("main_forever");
        }
    }


    private void LevelInfoBtFunc(GameObject obj)
    {
        UserFileData.GetInstance().DeleteFile();
    }

    /// <summary>
    /// The buff effect is created once and reused. Stop only deactivates it, and later plays
    /// activate the same object again.
    /// </summary>
    private GameObject _videobonusObjType_1=null;
    private void PlayVideoBonusParticle_1()
    {
        if (_videobonusObjType_1 == null)
        {
            // The first play loads the prefab and places it under this layer at a fixed local
            // position and scale 50.
            GameObject prefabObj = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_buff", false, true);
            _videobonusObjType_1 = GameObject.Instantiate(prefabObj);
            _videobonusObjType_1.transform.parent = this.gameObject.transform;
            _videobonusObjType_1.transform.localPosition = new Vector3(0, 1632, 200);
            _videobonusObjType_1.transform.localScale = Vector3.one * 50;
            _videobonusObjType_1.transform.localRotation = Quaternion.identity;

            // On screens wider than 1400 pixels the scale grows with width: 2048 pixels gives 50 +
            // 10 × 1 = 60.
            if (Screen.width > 1400)
            {
                _videobonusObjType_1.transform.localScale = Vector3.one * (50 + 10 * (((float)Screen.width) / 2048));
                _videobonusObjType_1.transform.localPosition = new Vector3(0,
                 Screen.height * ((MergeDef.ResolutionHeight/Screen.height))*0.9f, - 50);
            }
        }
        else
        {
            _videobonusObjType_1.SetActive(true);
        }

        // Every child particle system is restarted on each play, including after the object has
        // been reactivated.
        ParticleSystem[] particles = _videobonusObjType_1.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
    }

    private void StopVideoBonusParticle_1()
    {
        // Does nothing if the effect has never been played.
        if (_videobonusObjType_1 != null)
        {
            _videobonusObjType_1.SetActive(false);
        }
    }


    private void MsgPlayVideoBonusEffect()
    {
        PlayVideoBonusParticle_1();
    }

    /// <summary>
    /// 检查游戏进度
    /// </summary>
    private void CheckGame()
    {
         // Sets up the bonus label first, then starts the particles only if a bonus is still
         // active at startup.
         CheckVideoBonus();
        if (MergeGlobalData.GetInstance().VideoBonusResTime>0)
        {
            MsgPlayVideoBonusEffect();
        }



        // The guide check runs after the bonus setup, so the bonus button can be hidden even
        // though its label has already been filled.
        CheckNewPlayerGuide();

        CheckPack();

        // The login analytics event is sent 5 seconds after the layer starts, through a DOTween
        // sequence that has no target.
        DOTween.Sequence().AppendInterval(5).AppendCallback(() =>
        {
            MySdkTool.GetInstance().MyTGAEvent("Game_Login");
        }).Play();

    }


    /// <summary>
    /// 商店按钮
    /// </summary>
    /// <param name="obj"></param>
    private void AddToShopFunc(GameObject obj)
    {
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            int tmpGuideId = MergeGlobalData.GetInstance().GetNewPlayerGuide();
            // During the guide the store is blocked at every step up to 18 and at steps 22 and 25,
            // so taps cannot pull the player out of the guided flow.
            if (tmpGuideId <= 18 || tmpGuideId == 22 || tmpGuideId == 25)
            {
                return;
            }
        }
        SceneProcessManager.m_Instance.PauseSceneCtrl(true);
        UIManager.GetInstance().ShowUIForms("StoreLayer", "merge_ui_1");

        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);
        MySdkTool.GetInstance().MyFireBaseEvent("Main_Add_gems");
        MySdkTool.GetInstance().MyTGAEvent("Main_Add_gems");
    }
}
