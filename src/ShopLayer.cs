/*
 * Runs a pop-up shop with two tabs, a worker item list and a bonus list. The tab buttons switch
 * between them by toggling which scroll object is active and recoloring the tab backgrounds and
 * labels. Awake caches the child nodes and subscribes to coin, work-earn and offline-reward
 * messages, which refresh the coin and diamond labels and recheck the worker items; OnDestroy
 * removes the same listeners. The new-player guide step read from MergeGlobalData gates scrolling,
 * closing and tab switching, and a looping hand points at the bonus tab until that tab is opened.
 * Closing plays an exit animation, after which DelayClose broadcasts pending bonus results and
 * hands control back to the main layer.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFrameWork;
using static GameUIDef;
using MergeLogic;
using DG.Tweening;
using GameProject;
public class ShopLayer : BaseUIForm
{
    /// <summary>
    /// These two GameObjects are the ones toggled active to switch tabs; the ScrollContent and list
    /// components below are fetched from them in Awake.
    /// </summary>
    private GameObject _bounsScroll;
    private GameObject _itemScroll;
    private ScrollContent _workerScroll;
    private ScrollContent _bonusScroll;
    private ItemScrollMain _workerMain;
    private BounsScrollMain _bonusMain;
    private GameObject _workerTab;
    private GameObject _bonusTab;
    private Text _curCoinsStr;
    private Text _diamondStr;

    /// <summary>
    /// Non-null only while the bonus-tab hint is shown; it also guards CreateGuideToClickBonus,
    /// which Start and UpdateContent both call, against spawning a second hand.
    /// </summary>
    private GameObject _guideHand;
    private Sequence _guideHandTween;

    void Awake()
    { 
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UI_IsCanBack = true;

        RigisterButtonObjectEvent("closebt", CloseFunc, true);
        RigisterButtonObjectEvent("itembt", ItemBtFunc);
        RigisterButtonObjectEvent("bonusbt", BounsBtFunc);
        _bounsScroll = UnityHelper.FindTheChildNode(gameObject, "bounsscroll").gameObject;
        _itemScroll = UnityHelper.FindTheChildNode(gameObject, "itemscroll").gameObject;
        _workerScroll = _itemScroll.GetComponent<ScrollContent>();
        _workerMain = _workerScroll.GetComponent<ItemScrollMain>();
        _bonusScroll = _bounsScroll.GetComponent<ScrollContent>();
        _bonusMain = _bonusScroll.GetComponent<BounsScrollMain>(); 
        _workerTab = UnityHelper.FindTheChildNode(gameObject, "itembt").gameObject;
        _bonusTab = UnityHelper.FindTheChildNode(gameObject, "bonusbt").gameObject;

        _curCoinsStr = UnityHelper.FindTheChildNode(gameObject, "coinNum").gameObject.GetComponent<Text>();
        _diamondStr = UnityHelper.FindTheChildNode(gameObject, "diamondNum").gameObject.GetComponent<Text>();
        // Keep these three subscriptions paired with the RemoveListener calls in OnDestroy, using
        // the same message ids and delegate signatures.
        Messenger.AddListener(MergeMsg.MSG_REFRESH_COINS, MsgRefreshCoinsAndDiamond);
        Messenger.AddListener<double>(MergeMsg.MSG_WORK_EARN_COINS, MsgRefreshWorkCoins);
        Messenger.AddListener(MergeMsg.MSG_OFFLINE_REWARD_BACK, MsgOfflineRefresh);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(MergeMsg.MSG_REFRESH_COINS, MsgRefreshCoinsAndDiamond);
        Messenger.RemoveListener<double>(MergeMsg.MSG_WORK_EARN_COINS, MsgRefreshWorkCoins);
        Messenger.RemoveListener(MergeMsg.MSG_OFFLINE_REWARD_BACK, MsgOfflineRefresh);
        _guideHandTween.Kill();
    }

    // Use this for initialization
    void Start()
	{
        // The worker list opens locked and DelayScroll unlocks it 0.3 s later, unless the guide
        // step is 18, in which case it stays locked.
        _workerScroll.CanScroll(false);
        Invoke("DelayScroll", 0.3f);
        MsgRefreshCoinsAndDiamond();
        UnityHelper.FindTheChildNode(gameObject, "workstr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_tab_miner");
        UnityHelper.FindTheChildNode(gameObject, "bonusstr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_tab_bonus");
        // The flag is only true here if BounsBtFunc already ran; otherwise the worker tab is drawn
        // as the selected one.
        if (!_isInitBounsScroll)
        {
            SetTabButtonState();
        }
        CreateGuideToClickBonus();
    }

    private void DelayScroll()
    {
        if (MergeGlobalData.GetInstance().GetNewPlayerGuide() == 18)
        {
            return;
        }
        _workerScroll.CanScroll(true);
    }

    // Update is called once per frame
    void Update()
	{
    }
    public override void BackMsg()
    {
        Debug.Log("BackMsg_ShopBackMsg");
        CloseFunc(null);
    }
    void CloseFunc(GameObject obj)
    {
        // At guide steps 18 and 22 closing is refused, both for the close button and for BackMsg,
        // which passes null.
        int guide = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        if (guide == 18 || guide == 22)
        {
            return;
        }
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        // OutScene returns the exit animation length, and DelayClose is scheduled for that many
        // seconds so the form is not closed mid-animation.
        float t = gameObject.GetComponent<InOutShowAnim>().OutScene();
        Invoke("DelayClose", t);
    }
    /// <summary>
    /// Re-showing the form replays the entry animation and resets to the worker tab; DelayClose
    /// already deactivated the bonus scroll, so only the item scroll is reactivated.
    /// </summary>
    public override void UpdateContent()
    {
        gameObject.GetComponent<InOutShowAnim>().InScene();
        _itemScroll.SetActive(true);
        _workerScroll.CanScroll(false);
        if (MergeGlobalData.GetInstance().GetNewPlayerGuide() != 18)
        {
            Invoke("DelayScroll", 0.3f);
        }
        else
        {
            // At guide step 18 the list stays locked and is jumped to its first item instead of
            // being unlocked.
            _workerScroll.GotoItem(0);
        }
        _workerMain.CheckAllItem();
        if (_isInitBounsScroll)
            _bonusScroll.GotoItem(0);
        SetTabButtonState();
        MsgRefreshCoinsAndDiamond();
        CreateGuideToClickBonus();
    }

    /// <summary>
    /// The bonus state is rechecked only once the bonus tab has been opened at least once.
    /// </summary>
    public override void RedisplaySet()
    {
        if (_isInitBounsScroll)
        {
            _bonusMain.CheckState();
        }
    } 

    void ItemBtFunc(GameObject obj)
    {
        var guide = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        if (guide == 22)
        {
            return;
        }
        // A null obj skips the analytics events and the click sound, leaving only the tab switch.
        if (obj != null)
        {
            MySdkTool.GetInstance().MyFireBaseEvent("Shop_Miner");
            MySdkTool.GetInstance().MyTGAEvent("Shop_Miner", null, null);
            ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        }
        if (_isInitBounsScroll)
        {
            _bounsScroll.SetActive(false);
        }
        _itemScroll.SetActive(true);
        SetTabButtonState();
    }
    /// <summary>
    /// Stays false until the bonus tab is first opened and is never set back to false; it gates
    /// every later use of the bonus components: CheckState, GotoItem and the reset on close.
    /// </summary>
    bool _isInitBounsScroll = false;
    public void BounsBtFunc(GameObject obj)
    {
        var guide = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        // The bonus tab ignores clicks before guide step 20; CreateGuideToClickBonus uses the same
        // threshold, so the hint only appears once the tab responds.
        if (guide < 20)
        {
            return;
        }
        if (obj != null)
        {
            MySdkTool.GetInstance().MyFireBaseEvent("Shop_Bonus");
            MySdkTool.GetInstance().MyTGAEvent("Shop_Bonus", null, null);
            ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        }
        // The first opening only sets the flag, and CheckState runs on later openings.
        if (!_isInitBounsScroll)
        {
            _isInitBounsScroll = true;
        }
        else
        {
            _bonusMain.CheckState();
        }
        _bounsScroll.SetActive(true);
        _itemScroll.SetActive(false);
        SetTabButtonState(false);
        // Opening the bonus tab stops the hint loop and destroys the hand.
        if (_guideHand != null)
        {
            _guideHandTween.Kill(false);
            Destroy(_guideHand);
        }
    }

    void DelayClose()
    {
        if (_isInitBounsScroll)
        {
            _bounsScroll.SetActive(false);
            // Both values are captured before ResetInfo runs. Example: if GroundLv is 2 and the
            // Bonus_6 level is now 5, the level-up message carries 3 and 5, the previous level and
            // the new one.
            int oldUnlock = _bonusMain.AddTile;
            int oldGround = _bonusMain.GroundLv;
            _bonusMain.ResetInfo();
            if (oldUnlock > 0)
            {
                Messenger.Broadcast<int>(MergeMsg.MSG_BONUS_UNLOCK_TILE_ANIM, oldUnlock);
            }
            if (oldGround > 0)
            {
                int newLv = MergeGlobalData.GetInstance().GetBonusLevel(GameDef.BonusType.Bonus_6);
                Messenger.Broadcast<int, int>(MergeMsg.MSG_BONUS_GROUND_LEVELUP, newLv-oldGround, newLv);
                ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Tree_growth_01);
            }
        }
        // After the form closes, the main scene is told the shop is gone, scene control resumes,
        // and the current layer index returns to MAIN.
        CloseUIForm();
        Messenger.Broadcast(MergeMsg.MSG_MERGE_SHOP_BACK);
        SceneProcessManager.m_Instance.ResumeSceneCtrl();
        MergeGlobalData.GetInstance().CurLayerIndex = UILAYERINDEX.MAIN;
    }

    /// <summary>
    /// With true, the worker tab gets the color (69,90,135) and the bonus tab (37,179,191), with
    /// the worker label fully opaque and the bonus label at half alpha; false swaps both pairs.
    /// </summary>
    void SetTabButtonState(bool ifWorker = true)
    {
        if (ifWorker)
        { 
            _workerTab.GetComponent<Image>().color = new Color(69.0f / 255.0f, 90.0f / 255.0f, 135.0f / 255.0f, 1);
            _bonusTab.GetComponent<Image>().color = new Color(37.0f / 255.0f, 179.0f / 255.0f, 191.0f / 255.0f, 1);
            UnityHelper.FindTheChildNode(gameObject, "workstr").gameObject.GetComponent<Text>().color = new Color(1, 1, 1, 1);
            UnityHelper.FindTheChildNode(gameObject, "bonusstr").gameObject.GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            _workerTab.GetComponent<Image>().color = new Color(37.0f / 255.0f, 179.0f / 255.0f, 191.0f / 255.0f, 1);
            _bonusTab.GetComponent<Image>().color = new Color(69.0f / 255.0f, 90.0f / 255.0f, 135.0f / 255.0f, 1);
            UnityHelper.FindTheChildNode(gameObject, "workstr").gameObject.GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
            UnityHelper.FindTheChildNode(gameObject, "bonusstr").gameObject.GetComponent<Text>().color = new Color(1, 1, 1, 1);
        }
    }
    void MsgRefreshCoinsAndDiamond()
    {
        _curCoinsStr.text = MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice();
        _diamondStr.text = MergeGlobalData.GetInstance().GetPlayDiamond().ToString();
    }
    void MsgRefreshWorkCoins(double num)
    {
        // Work earnings update the label only while the shop is active in the hierarchy; Start and
        // UpdateContent refresh it again when the shop is shown.
        if (gameObject.activeInHierarchy)
        {
            _curCoinsStr.text = MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice();
            _workerMain.CheckAllItem();
        }    
    }
    void MsgOfflineRefresh()
    {
        MsgRefreshCoinsAndDiamond();
        // Unlike the work-earn handler, this runs whether or not the shop is active, refreshing
        // both labels and the worker items.
        _workerMain.CheckAllItem();
    }

    void CreateGuideToClickBonus()
    {
        var guide = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        if (guide < 20)
        {
            return;
        }
        // No hint is shown before guide step 20, once the "id_34" flag is true in UserFileData, or
        // while a hand already exists.
        bool hasBounsGuideFinish = UserFileData.GetInstance().GetBoolForKey("id_34", false);
        if (hasBounsGuideFinish)
            return;
        if (_guideHand != null)
            return;

        var guideHandRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
        _guideHand = GameObject.Instantiate(guideHandRes);
        // Parenting the hand to the bonus tab fixes it at a local offset from the tab and makes it
        // move with the tab.
        _guideHand.transform.SetParent(_bonusTab.transform);
        _guideHand.transform.localPosition = new Vector3(400, -70, -1000);
        _guideHand.transform.localScale = Vector3.one;
        // The hand swaps between click_1 and click_2 every 0.5 s (a 1 s cycle) and loops until
        // BounsBtFunc or OnDestroy kills it.
        _guideHandTween = DOTween.Sequence();
        _guideHandTween.AppendInterval(0.5f).AppendCallback(()=> {
            _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1");
        }).AppendInterval(0.5f).AppendCallback(() => {
            _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2");
        }).SetLoops(-1);
    }
}
