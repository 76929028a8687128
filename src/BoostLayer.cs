/*
 * Shows a pop-up that grants Bonus_1 either for 5 gems or after a rewarded video, and closes on
 * the close button or the back key. Start marks the current layer as BOOST and pauses the scene;
 * DelayClose restores MAIN and resumes it. During tutorial step GUIDE_NEWPLAYER_22 only the gem
 * button responds: it is relabelled as free, an animated hand points at it under a circle mask,
 * and it grants the bonus at no cost. ifSuccess is set by SuccessVideoBonus; it blocks a second
 * reward and decides whether the unlock effect message is sent on close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using GameFrameWork;
using GameProject;
using MergeLogic;

public class BoostLayer : BaseUIForm  {

    /// <summary>
    /// The hand and its looping tween exist only when the tutorial step creates them; GetFunc kills
    /// and destroys both.
    /// </summary>
    private GameObject _guideHand;
    private Sequence _guideHandTween;
    private bool ifSuccess;// 是否已经处理过

	void Awake()
	{
		CurrentUIType.UIForms_Type = UIFormType.PopUp;
		CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;

        CurrentUIType.UI_IsCanBack = true;
    }

	// Use this for initialization
	void Start()
    {
        //更新记录了界面状态
        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.BOOST;

        Single<SceneProcessManager>.m_Instance.PauseSceneCtrl(true);

        RigisterButtonObjectEvent("getbt", GetFunc, true);
        RigisterButtonObjectEvent("videobt", VideoFunc, true);
        //只点空白、或者红色按钮会触发关闭         
        RigisterButtonObjectEvent("closebt", CloseFunc, false);

        CreateGuideToVideoBouns();

        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("boost_title");
        UnityHelper.FindTheChildNode(gameObject, "tip").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("boost_tip");
        UnityHelper.FindTheChildNode(gameObject, "videoStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_free");

        UnityHelper.FindTheChildNode(gameObject, "closestr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("boost_close_tip");

        UnityHelper.FindTheChildNode(gameObject, "movestr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_speed");
        UnityHelper.FindTheChildNode(gameObject, "miningstr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_mining");
        UnityHelper.FindTheChildNode(gameObject, "transportstr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_transport");

    }
	
	// Update is called once per frame
	void Update () {

		// Polls the shared video state that VideoFunc sets. Resetting it to NULL first stops the
		// bonus being granted again on the next frame.
		if (MySdkTool.GetInstance().VideoPlayType == MySdkTool.VIDEO_TYPE.Shop_video_bonus_suc) {
            MySdkTool.GetInstance().VideoPlayType = MySdkTool.VIDEO_TYPE.NULL;
            SuccessVideoBonus();
            CloseLayer();

            //成就统计
            MySdkTool.GetInstance().MyFireBaseEvent("Video_Boost");
            // An achievement event, followed by a per-day event numbered GameDay + 1000, e.g.
            // Video_1003_Boost on day 3.
            MySdkTool.GetInstance().MyTGAEvent("Video_Boost", null, null);
            //单日视频
            MySdkTool.GetInstance().MyFireBaseEvent("Video_" + (MergeGlobalData.GetInstance().GameDay + 1000).ToString() + "_Boost");
            //用户属性
            Json.JsonObject jsonTemp = new Json.JsonObject();
            // Sets the Boost_Video user property to 1 through a serialized JSON object.
            jsonTemp["Boost_Video"] = new Json.JsonProperty(1);
            IxlaTorGame.Tools.IxlatorIAPSDK.addTGAUserProperties(jsonTemp.ToString());
        }
	}

	public override void BackMsg()
	{
        Debug.Log("BackMsg_BoostLayer");
        CloseFunc(null);
    }

#region 钻石方式
    /// <summary>
    /// At tutorial step 22 the button grants the bonus for free, removes the hand and the mask, and
    /// moves the guide on to step 24. Otherwise it costs 5 gems: with 7 gems, SavePlayDiamond
    /// stores 2. Below 5 gems, the gem shop form opens and the layer stays open.
    /// </summary>
    void GetFunc(GameObject obj)
    {
        //按钮锁
        if (!MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }
        //引导下，看视频
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide && MergeGlobalData.GetInstance().GetNewPlayerGuide() == GameDef.GUIDE_NEWPLAYER_22)
        {
            MergeGlobalData.GetInstance().CanClick = false;

            _guideHandTween.Kill(false);
            UnityEngine.Object.Destroy(_guideHand);
            Messenger.Broadcast<int>("MSG_GUIDE_2", GameDef.GUIDE_NEWPLAYER_24);

            //关掉引导下的背景
            UIManager.GetInstance().CloseUIFormsAndClearCatch("CircleMaskForShop");
            //奖励额度
            SuccessVideoBonus();
            CloseLayer();

            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
            return;
        }

        if (ifSuccess)
        {
            return;
        }

        int haveGems = MergeGlobalData.GetInstance().GetPlayDiamond();
        if (haveGems >= 5)
        {
            //按钮锁
            MergeGlobalData.GetInstance().CanClick = false;

            // The bonus is granted before the gem total is saved; both happen in this same call.
            SuccessVideoBonus();

            CloseLayer();
            MergeGlobalData.GetInstance().SavePlayDiamond(haveGems- 5);
            Messenger.Broadcast("MSG_REFRESH_COINS");
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Buy_01, 1f);

            MySdkTool.GetInstance().MyFireBaseEvent("Boost_Diamond");
            MySdkTool.GetInstance().MyTGAEvent("Boost_Diamond", null, null);
            //用户属性
            Json.JsonObject jsonTemp = new Json.JsonObject();
            jsonTemp["Boost_Diamond"] = new Json.JsonProperty(1);
            IxlaTorGame.Tools.IxlatorIAPSDK.addTGAUserProperties(jsonTemp.ToString());
        }
        else
        {
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
            //钻石不足
            UIManager.GetInstance().ShowUIForms("NomoreGemsLayer", "merge_ui_1");
        }
    }
    #endregion

    #region 视频方式
    /// <summary>
    /// Blocked once the bonus is granted and during tutorial step 22, so the tutorial can only
    /// continue through the gem button. No reward is given here; Update grants it when the video
    /// state reaches Shop_video_bonus_suc.
    /// </summary>
    void VideoFunc(GameObject obj)
    {
        //以防重复奖励
        if (ifSuccess)
        {
            return;
        }
        //引导下
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide && MergeGlobalData.GetInstance().GetNewPlayerGuide() == GameDef.GUIDE_NEWPLAYER_22)
        {
            return;
        }
        //按钮锁
        if (!MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }
        //判断是否有视频
        if (MySdkTool.GetInstance().IfHaveVideoWithPlace(MySdkTool.VIDEO_PLACE_INDEX.Def) == 1)
        {
            MergeGlobalData.GetInstance().DelayUnlockCanClick(0f);
            MySdkTool.GetInstance().MyFireBaseEvent("Boost_Video");
            MySdkTool.GetInstance().MyTGAEvent("Boost_Video", null, null);
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
            //播视屏
            MySdkTool.GetInstance().VideoPlayType = MySdkTool.VIDEO_TYPE.Shop_video_bonus;
            MySdkTool.GetInstance().ShowVideoWithPlace(MySdkTool.VIDEO_PLACE_INDEX.Def);
        }
        else
        {
            Messenger.Broadcast("MSG_NO_VIDEO_TIP");
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
        }
    }
    #endregion

    /// <summary>
    /// Ignored during tutorial step 22, and since BackMsg calls this method, the back key is
    /// ignored then too.
    /// </summary>
    void CloseFunc(GameObject obj)
    {
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide && MergeGlobalData.GetInstance().GetNewPlayerGuide() == GameDef.GUIDE_NEWPLAYER_22)
        {
            return;
        }
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
        CloseLayer();

        MySdkTool.GetInstance().MyFireBaseEvent("Boost_Close");
        MySdkTool.GetInstance().MyTGAEvent("Boost_Close", null, null);
    }

    void CloseLayer()
    {
        // The delay is a fixed 0.4 s rather than the value OutScene returns.
        gameObject.GetComponent<InOutShowAnim>().OutScene();
        Invoke("DelayClose", 0.4f);
    }

    void DelayClose()
    {
        RemoveUIForm();
        Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl();
        //界面状态
        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.MAIN;

        // The unlock effect message is sent only after a reward, so closing without buying sends
        // nothing.
        if (ifSuccess) {
            //成功再触发
            Messenger.Broadcast("MSG_BONUS_UNLOCK_TYPE_1_EFFECT");
        }

        //按钮锁
        MergeGlobalData.GetInstance().DelayUnlockCanClick(-1f);
    }

    //成功后处理
    void SuccessVideoBonus() {
        // Stores Bonus_1 with id 1001 and copies id_12 into id_13 before notifying listeners;
        // ifSuccess is set last.
        MergeGlobalData.GetInstance().SaveBonus(GameDef.BonusType.Bonus_1,"1001");
        UserFileData.GetInstance().SetIntForKey("id_13", UserFileData.GetInstance().GetIntForKey("id_12", 0));
        MergeGlobalData.GetInstance().SetVideoBonus();


        //触发动作
        Messenger.Broadcast("MSG_BONUS_UNLOCK_TYPE_1");
        Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
        ifSuccess = true;
    }

    //创建引导到视频加成
    void CreateGuideToVideoBouns()
    {
        // Runs only when the guide step is GUIDE_NEWPLAYER_22.
        if (MergeGlobalData.GetInstance().GetNewPlayerGuide() != GameDef.GUIDE_NEWPLAYER_22)
        {
            return;
        }
        Transform targetTran = UnityHelper.FindTheChildNode(gameObject, "getbt");
        UnityHelper.FindTheChildNode(targetTran.gameObject, "getStr").gameObject.GetComponent<Text>().text = "  " + LauguageMgr.GetInstance().ShowText("bt_free");

        GameObject hendResource = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
        //手
        _guideHand = GameObject.Instantiate(hendResource);
        _guideHand.transform.SetParent(targetTran);
        // InverseTransformPoint of the button's own position is the local origin, so the hand sits
        // at (170, -80) from the button's pivot.
        _guideHand.transform.localPosition = targetTran.InverseTransformPoint(targetTran.transform.position) + new Vector3(170f, -80f, 0);
        _guideHand.transform.localScale = Vector3.one;

        // Swaps the click_1 and click_2 sprites every 0.5 s; SetLoops(-1) repeats this until
        // GetFunc kills the sequence.
        _guideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1");
            }).AppendInterval(0.5f).AppendCallback(() =>
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2");
            }).SetLoops(-1);
        //遮罩圈
        GameObject mask = UIManager.GetInstance().ShowUIForms("CircleMaskForShop", "merge_ui_1");
        mask.transform.localPosition = new Vector3(0, 0, -1000f);
        CircleMask circleMask = mask.GetComponent<CircleMask>();
        // The circle shrinks from radius 800 to its target around (193, -420) in 0.5 s.
        // Full-screen layouts scale these by 0.85, which gives centre (164.05, -357) and radius
        // 212 × 0.85 = 180.2.
        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            circleMask.SetPosAndSizeAnim(new Vector2(193f,-420f) * 0.85f, 800f,new Vector2(193f, -420f) * 0.85f, 180.20001f, 0.5f);
        }
        else
        {
            circleMask.SetPosAndSizeAnim(new Vector2(193f, -420f), 800f, new Vector2(193f, -420f), 212f, 0.5f);
        }
    }
}
