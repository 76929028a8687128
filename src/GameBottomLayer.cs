/*
 * Runs the bottom bar of the merge game screen, with the shop, quick-buy and storage buttons.
 * Awake registers Messenger listeners for shortage tips and new-player guide steps, and OnDestroy
 * removes them. While the new-player guide is active, its step index hides buttons, ignores taps
 * or advances the guide. After the guide, Update counts idle time on the main game layer and every
 * 30 seconds may point a looping hand at the shop button. That hint shows at most twice in total,
 * counted under "id_31".
 */
using System;
using UnityEngine;
using GameFrameWork;
using GameProject;
using DG.Tweening;
using UnityEngine.UI;
using MergeLogic;

public class GameBottomLayer : BaseUIForm
{
    /// <summary>
    /// Holds every particle system under "merge_dianjifankui". They play on every quick-buy tap
    /// that gets past the guide gate, whether or not the purchase succeeds.
    /// </summary>
    private ParticleSystem[] quickBtParticle;
    private Text _quickPriceStr;
    //位置
    private Vector3 quickPos;

    /// <summary>
    /// Holds an image-only copy of removebt on its own canvas with sorting order 6. Guide message 6
    /// destroys it.
    /// </summary>
    private GameObject _removeTmpBt;
    /// <summary>
    /// Counts seconds only on frames where every check in CkeckGuideToShopBuyItem passes. Leaving
    /// the game layer pauses the count without resetting it.
    /// </summary>
    float _guideToShopUpdateTime = 0;
    /// <summary>
    /// While this is non-null the shop hint is on screen, and no new hint is started.
    /// </summary>
    GameObject _guideToShopHand;
    Transform shopBt;
    Sequence _guideToShopHandTween;
    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.Normal;

        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            UnityHelper.FindTheChildNode(gameObject, "bg").transform.localScale = Vector3.one * 1.3f;
            Transform _node = UnityHelper.FindTheChildNode(gameObject, "root");
            _node.transform.localScale = MergeDef.GetInstance().FullScreenScale * 0.95f;
            _node.localPosition = new Vector3(0, 30f, 0);

        }

        RigisterButtonObjectEvent("shopbt", ShopFunc);
        RigisterButtonObjectEvent("quickbuy", QuickBuyFunc);
        RigisterButtonObjectEvent("storebt", StoreFunc);

        Messenger.AddListener("MSG_REFRESH_QUICKBUY", RefreshQuickPrice);
        Messenger.AddListener("MSG_NO_MORE_COINS", MsgNoCoinsTip);
        Messenger.AddListener("MSG_NO_MORE_SPACE", MsgNoSpaceTip);
        Messenger.AddListener<int>("MSG_NO_MORE_LV_UNLOCK", MsgNoLvUnlockRoleTip);
        Messenger.AddListener("MSG_NO_VIDEO_TIP", MsgNoVideoTip);

        Messenger.AddListener<int>("MSG_GUIDE_SHOWUI", MsgGuideShowUI);

        // Kept as the parent that the hint hand is attached to.
        shopBt = UnityHelper.FindTheChildNode(gameObject, "shopbt");
    }
    void OnDestroy()
    {
        Messenger.RemoveListener("MSG_REFRESH_QUICKBUY", RefreshQuickPrice);
        Messenger.RemoveListener("MSG_NO_MORE_COINS", MsgNoCoinsTip);
        Messenger.RemoveListener("MSG_NO_MORE_SPACE", MsgNoSpaceTip);
        Messenger.RemoveListener<int>("MSG_NO_MORE_LV_UNLOCK", MsgNoLvUnlockRoleTip);

        Messenger.RemoveListener<int>("MSG_GUIDE_SHOWUI", MsgGuideShowUI);
        Messenger.RemoveListener("MSG_NO_VIDEO_TIP", MsgNoVideoTip);
        // Killing the looping sequence stops its callbacks from touching the hand after this form
        // is gone.
        _guideToShopHandTween.Kill();
    }

    void Start()
    {
        _quickPriceStr = UnityHelper.FindTheChildNode(gameObject, "price").gameObject.GetComponent<Text>();
        // Must run after _quickPriceStr is found, because it writes into that label.
        RefreshQuickPrice();
        quickBtParticle = UnityHelper.FindTheChildNode(gameObject, "merge_dianjifankui").gameObject.GetComponentsInChildren<ParticleSystem>();
        CheckNewPlayerGuide();
    }

    void Update()
    {
      CkeckGuideToShopBuyItem();
    }


    void ShopFunc(GameObject obj)
    {
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            //新手引导期的时候 商店不可用
            int _newGuideIndex = MergeGlobalData.GetInstance().GetNewPlayerGuide();
            // At guide steps 14, 16, 22 and 25 the tap does nothing: no sound, no pause, no shop.
            // At step 18 it advances the guide to step 19 and the shop still opens.
            if (_newGuideIndex==14|| _newGuideIndex == 16|| _newGuideIndex == 22|| _newGuideIndex == 25)
            {
                return;
            }
            else if (_newGuideIndex == 18)
            {
                Messenger.Broadcast<int>("MSG_GUIDE_2", 19);
            }
        }

        Single<SceneProcessManager>.m_Instance.PauseSceneCtrl(true);

        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.SHOP;
        UIManager.GetInstance().ShowUIForms("ShopLayer", "merge_ui_1");
        
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);

        // Opening the shop removes a visible hint and restarts the 30-second wait. The hint count
        // in "id_31" was already raised when the hint appeared.
        if (_guideToShopHand != null)
        {
            _guideToShopHandTween.Kill();
            Destroy(_guideToShopHand);
            _guideToShopUpdateTime = 0;
        }

        MySdkTool.GetInstance().MyFireBaseEvent("Main_Shop");
        MySdkTool.GetInstance().MyTGAEvent("Main_Shop");
    }

    void QuickBuyFunc(GameObject obj)
    {
        
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            //新手引导期的时候 引导过程快速购买是不可以的
            int _newGuideIndex = MergeGlobalData.GetInstance().GetNewPlayerGuide();
            // Quick-buy is ignored at steps 3 to 10 and at 14, 16, 18, 22 and 25. At steps 1 and 2
            // it moves the guide on and the purchase continues; step 1 also saves 2 under "id_14".
            if ((_newGuideIndex > 2 && _newGuideIndex < 11 )
                ||_newGuideIndex == 14|| _newGuideIndex == 16 || _newGuideIndex == 18|| _newGuideIndex == 22 || _newGuideIndex == 25)
            {
                return;
            }
            else if (_newGuideIndex == 1)
            {
                Messenger.Broadcast<int>("MSG_GUIDE_2", 2);

                UserFileData.GetInstance().SetIntForKey("id_14", 2);
            }
            else if (_newGuideIndex == 2)
            {
                Messenger.Broadcast<int>("MSG_GUIDE_2", 3);
            }
        }

        // Reads the same LV_1 price for scene 0 that the label shows.
        MergeCoin _needMoney = MergeGlobalData.GetInstance().GetShopItemPrice(GameDef.MergeItemType.LV_1, 0);
        MergeCoin _playerMoney = MergeGlobalData.GetInstance().GetPlayerCoins();
        if (_playerMoney >= _needMoney)
        {
            // With zero empty tiles there is nowhere to put the item, so no coins are spent.
            if (MergeGlobalData.GetInstance().GetNullItemTile() == 0)
            {
                MsgNoSpaceTip();
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1);
            }
            else
            {
                // The count is saved and the coins are deducted first. Then MSG_QUICK_BUY_ITEM
                // lets another listener place the item, and the label re-reads the price after the
                // new count is stored.
                MergeGlobalData.GetInstance().SaveShopItemBuyCount(GameDef.MergeItemType.LV_1, 0);
                MergeGlobalData.GetInstance().SavePlayerCoins(_playerMoney - _needMoney);
                Messenger.Broadcast("MSG_QUICK_BUY_ITEM");

                RefreshQuickPrice();
                Messenger.Broadcast("MSG_REFRESH_COINS");
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Buy_01, 1);
            }
        }
        else
        {
            MsgNoCoinsTip();
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1);
        }

        // This runs after both the success and the failure branches.
        for (int i = 0; i < quickBtParticle.Length; i++)
        {
            quickBtParticle[i].Play();
        }
    }

    void StoreFunc(GameObject obj)
    {
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            //新手引导期的时候 引导过程仓库是不可以的
            int _newGuideIndex = MergeGlobalData.GetInstance().GetNewPlayerGuide();
            // Storage is blocked only at guide steps 18, 22 and 25.
            if (_newGuideIndex == 18 || _newGuideIndex == 22 || _newGuideIndex == 25)
            {
                return;
            }
        }

        Single<SceneProcessManager>.m_Instance.PauseSceneCtrl(true);
        UIManager.GetInstance().ShowUIForms("StoreLayer", "merge_ui_1");
        
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);

        MySdkTool.GetInstance().MyFireBaseEvent("Main_Store");
        MySdkTool.GetInstance().MyTGAEvent("Main_Store");
    }

    /// <summary>
    /// 刷新快速购买需要的价格
    /// </summary>

    void RefreshQuickPrice()
    {
        MergeCoin needMoney = MergeGlobalData.GetInstance().GetShopItemPrice( GameDef.MergeItemType.LV_1, 0);
        _quickPriceStr.text = needMoney.GetShowPrice();
    }

    void MsgNoCoinsTip()
    {
        NomoreTipAnim(1);
    }
    void MsgNoSpaceTip()
    {
        NomoreTipAnim(2);
    }
    void MsgNoGemsTip()
    {
        NomoreTipAnim(3);
    }
    void MsgNoVideoTip()
    {
        NomoreTipAnim(5);
    }
    /// <summary>
    /// Tip type codes are 1 for coins, 2 for space, 3 for gems, 4 for level unlock (with the level)
    /// and 5 for video.
    /// </summary>
    void MsgNoLvUnlockRoleTip(int lv)
    {
        NomoreTipAnim(4, lv);
    }

    /// <summary>
    /// Holds the type of the tip now floating, or 0 for none. A repeat of the same type is dropped
    /// until its tween completes, but a different type can overlap it.
    /// </summary>
    int tipIndex = 0;
    void NomoreTipAnim(int type,int num=0)
    {
        if (tipIndex == type)
            return;

        tipIndex = type;

        // The prefab is loaded and a new instance is made for every tip shown.
        GameObject _tipObj = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "no_more_tip", false, true);
        GameObject _nomoreTipObj = GameObject.Instantiate(_tipObj);
        switch (type)
        {
            case 1:
                UnityHelper.FindTheChildNode(_nomoreTipObj, "str").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("tip_nocoins");
                break;
            case 2:
                UnityHelper.FindTheChildNode(_nomoreTipObj, "str").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("tip_nospace");
                break;
            case 3:
                UnityHelper.FindTheChildNode(_nomoreTipObj, "str").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("tip_nogem");
                break;
            case 4:
                // num fills the placeholder of the localized format string, so
                // MSG_NO_MORE_LV_UNLOCK with 5 shows level 5.
                UnityHelper.FindTheChildNode(_nomoreTipObj, "str").gameObject.GetComponent<Text>().text = string.Format(LauguageMgr.GetInstance().ShowText("tip_unlock_role_lv"), num);
                break;
            case 5:
                UnityHelper.FindTheChildNode(_nomoreTipObj, "str").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("tip_novideo");

                // Only the video tip doubles its background size.
                UnityHelper.FindTheChildNode(_nomoreTipObj, "bg").localScale=Vector3.one*2;
                break;
            default:
                break;
        }
        _nomoreTipObj.transform.SetParent(gameObject.transform);
        // The tip starts at local y 1000 and rises to 1200 over one second. It is then destroyed
        // and tipIndex is cleared, so that type can show again.
        _nomoreTipObj.transform.localPosition = new Vector3(0, 1000, -1500);
        _nomoreTipObj.transform.localScale = Vector3.one;
        _nomoreTipObj.transform.DOLocalMoveY(1200, 1.0f).OnComplete(() =>
        {
            Destroy(_nomoreTipObj);
            tipIndex = 0;
        });
    }

    /// <summary>
    /// 检测当前的新手引导显示情况
    /// </summary>

    void CheckNewPlayerGuide()
    {
        if (!MergeGlobalData.GetInstance().IfNewPlayerGuide)
            return;
        int _newGuideIndex = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        // Buttons appear in stages: shop from step 11, storage from step 18, remove from step 25.
        // Before step 25, quick-buy is moved to x = 0. At exactly step 25 a temporary remove image
        // is added. Guide messages 1, 3 and 5 reveal these buttons later in the same session.
        if (_newGuideIndex < 11)
        {
            UnityHelper.FindTheChildNode(gameObject, "shopbt").gameObject.SetActive(false);
        }
        if (_newGuideIndex < 18)
        {
            UnityHelper.FindTheChildNode(gameObject, "storebt").gameObject.SetActive(false);
        }
        Transform _node = UnityHelper.FindTheChildNode(gameObject, "quickbuy");
        // The position is saved before centering so that guide message 5 can put quick-buy back.
        quickPos = _node.localPosition;
        if (_newGuideIndex < 25)
        {
            UnityHelper.FindTheChildNode(gameObject, "removebt").gameObject.SetActive(false);
            _node.localPosition=new Vector3(0,_node.localPosition.y,_node.localPosition.z);
        }
        else if (_newGuideIndex==25)
        {
            CreateTempRemoveBt();
        }
    }

    void CreateTempRemoveBt()
    {
       GameObject _removeBt= UnityHelper.FindTheChildNode(gameObject, "removebt").gameObject;
        // Adding an Image gives the new object a RectTransform, which is why sizeDelta can be set
        // below. The object is placed at removebt's position under the same parent.
        _removeTmpBt = new GameObject();
        Image _removeBtImg = _removeTmpBt.AddComponent<Image>();
        _removeBtImg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex","game_mergetex_1", "main_remove");
        _removeTmpBt.transform.SetParent(_removeBt.transform.parent);
        _removeTmpBt.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
        _removeBtImg.transform.localPosition=_removeBt.transform.localPosition;
        _removeBtImg.transform.localScale = Vector3.one;
        // The override-sorting canvas draws this copy at order 6, separate from the parent canvas
        // order.
        Canvas _canvas = _removeTmpBt.AddComponent<Canvas>();
        _canvas.overrideSorting = true;
        _canvas.sortingOrder = 6;
        _removeTmpBt.layer = LayerMask.NameToLayer("UI");
    }

    /// <summary>
    /// 消息显示UIForm
    /// </summary>
    /// <param name="type"></param>
    void MsgGuideShowUI(int type)
    {
        // Message 1 shows shop, 3 shows storage, 5 shows remove, restores quick-buy and adds the
        // temporary copy, and 6 destroys that copy.
        if (type == 1)
        {
            UnityHelper.FindTheChildNode(gameObject, "shopbt").gameObject.SetActive(true);
        }
        else if (type == 3)
        {
            UnityHelper.FindTheChildNode(gameObject, "storebt").gameObject.SetActive(true);
        }
        else if (type == 5)
        {
            UnityHelper.FindTheChildNode(gameObject, "removebt").gameObject.SetActive(true);
            Transform _node = UnityHelper.FindTheChildNode(gameObject, "quickbuy");
            _node.localPosition = quickPos;
            CreateTempRemoveBt();
        }
        else if (type == 6)
        {
            Destroy(_removeTmpBt);
        }
    }

    /// <summary>
    /// 检测引导去购买商品
    /// </summary>
    void CkeckGuideToShopBuyItem()
    {
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)//新手引导中 不引导去购买商品
            return;
        if (UserFileData.GetInstance().GetIntForKey("id_31", 0) >= 2)//已引导过两次 不再引导
            return;
        if (_guideToShopHand != null)//已经在引导去购买商品
            return;
        if (MergeGlobalData.GetInstance().CurLayerIndex!= GameUIDef.UILAYERINDEX.GAME)//当前UI 不是游戏主界面
            return;
        if (MergeGlobalData.GetInstance().GetNullItemTile() <= 0)//当前地图没有空格子
            return;

        // Each check runs once the sum passes 30 seconds, and the timer resets whether or not a
        // hint results.
        _guideToShopUpdateTime += Time.deltaTime;
        if (_guideToShopUpdateTime > 30)
        {
            _guideToShopUpdateTime = 0;
            bool _ifCanbuyItem = false;
            MergeCoin _playerMoney = MergeGlobalData.GetInstance().GetPlayerCoins();
            MergeCoin _needMoney = MergeGlobalData.GetInstance().GetShopItemPrice(GameDef.MergeItemType.LV_1, MergeGlobalData.GetInstance().CurSceneIndex);
            // Item types 2 up to CanBuyItem() are scanned for one priced below LV_1 that the
            // player can afford. For example, LV_1 costs 500, type 3 costs 300 and the player has
            // 400, so the hint is shown.
            for (int i = 2; i <= MergeGlobalData.GetInstance().CanBuyItem(); i++)
            {
                MergeCoin _itemMoney = MergeGlobalData.GetInstance().GetShopItemPrice((GameDef.MergeItemType)i, MergeGlobalData.GetInstance().CurSceneIndex);
                if (_needMoney > _itemMoney && _playerMoney > _itemMoney)
                {
                    _ifCanbuyItem = true;
                    break;
                }
            }
            if (_ifCanbuyItem)
            {
                CreateGuideToShopBuyItem();

                int _guideCount = UserFileData.GetInstance().GetIntForKey("id_31", 0);
                // The hint count rises per hint shown, and the check at the top stops hints once
                // it reaches 2.
                UserFileData.GetInstance().SetIntForKey("id_31", ++_guideCount);
            }
        }
    }

    /// <summary>
    /// 创建引导去购买商品
    /// </summary>
    void CreateGuideToShopBuyItem()
    {
        GameObject _objRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
        _guideToShopHand = GameObject.Instantiate(_objRes);
        _guideToShopHand.transform.SetParent(shopBt);
        // The hand sits up and to the left of the shop button, rotated 212 degrees, on its prefab
        // canvas at sorting order 3.
        _guideToShopHand.transform.localPosition = new Vector3(-130f, 82f, -1000f);
        _guideToShopHand.transform.localScale = Vector3.one;
        _guideToShopHand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 212));
        _guideToShopHand.GetComponent<Canvas>().sortingOrder = 3;
        // The hand swaps between two sprites every 0.5 seconds and loops until ShopFunc or OnDestroy kills it.
        _guideToShopHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
        { 
            _guideToShopHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1");
        }).AppendInterval(0.5f).AppendCallback(()=> 
        {
            _guideToShopHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2");
        }).SetLoops(-1);
    }

}
