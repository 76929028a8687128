/*
 * Builds an in-game store as a recycled scroll list of purchasable tiles and applies the rewards
 * of in-app purchases that report success. Start calls ItemSort to choose which offers show and to
 * give each a consecutive sort index. It then hands that count and the onInitializeItem callback
 * to ScrollContent, which requests one tile per data index; each tile is built once and cached. A
 * tile click goes through AddItemNewFunc, which either opens a pack layer or starts a purchase.
 * Update polls MergeGlobalData.CurIapSuccessItem each frame, matches it to a shown offer, updates
 * saved flags, marks the tile done and adds diamonds with an animation.
 */
using UnityEngine;
using GameFrameWork;
using UnityEngine.UI;
using Spine.Unity;
using System.Collections.Generic;
using MergeLogic;
using GameProject;

public class StoreScrollMain : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// 滚动列表
    /// </summary>
    ScrollContent _scrollContent;

    /// <summary>
    /// 商品类型
    /// </summary>
    private Dictionary<int, ShopItemType> _itemType;
    /// <summary>
    /// 已经加载的商城item
    /// </summary>
    private Dictionary<int, ShopItem> _itemCatch;
    /// <summary>
    /// 商品栏宽度
    /// </summary>
    private float _itemCellWidth = 863, _itemCellHeight = -334;

    /// <summary>
    /// Template for plain diamond tiles, loaded once in Start and cloned in onInitializeItem for
    /// every offer that has no prefab of its own.
    /// </summary>
    GameObject _itemObjTmp;
    /// <summary>
    /// Placeholder count only; ItemSort overwrites it with the number of shown offers before Start
    /// passes it to InitContent.
    /// </summary>
    private int _itemCount = 5;

    /// <summary>
    /// Store screen root. Start reads the diamond animation component from it, and Update searches
    /// it for the diamondNum, mid and diamondicon nodes that the reward animation uses.
    /// </summary>
    public GameObject StoreRoot;
    /// <summary>
    /// Taken from StoreRoot in Start. Update plays the diamond fly and count-up on it, and
    /// OnDestroy stops it.
    /// </summary>
    GetCoinAnddDaimondAnim storeGetCoinAnddDaimondAnim;
    /// <summary>
    /// Tile kinds. Only Normal (1) is compared against ShopItemType.type, and every offer ItemSort
    /// creates uses type 1.
    /// </summary>
    enum StoreItem : byte
    {
        Normal = 1,
        NULL,
    }

    /// <summary>
    /// Countdown label on the starter pack tile, found when that tile is first built. It stays null
    /// until then, which is why Update checks it before writing.
    /// </summary>
    Text _starterPackTimeStr;
    /// <summary>
    /// Same role for the advance pack tile; it is filled only when a tile for that offer is built.
    /// </summary>
    Text _advancePackTimeStr;
    #endregion

    #region 初始化
    // Use this for initialization
    void Start()
    {
        // _itemType maps sort index to offer, and _itemCatch maps data index to built tile. Both
        // use the same index: onInitializeItem looks up _itemType with dataIndex and caches under
        // it, while Update reads _itemCatch with sortIndex.
        _itemType = new Dictionary<int, ShopItemType>();
        _itemCatch = new Dictionary<int, ShopItem>();
        _itemObjTmp = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "storeitem", false, true);
        // ItemSort must run before InitContent, because it fills _itemType and sets _itemCount,
        // and the list reaches both through the count and the callback.
        ItemSort();
        _scrollContent = gameObject.GetComponent<ScrollContent>();
        _scrollContent.ItemPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "storeitemroot", false, true);
        // The callback is set before InitContent so the list can build tiles from the start.
        _scrollContent.OnInitializeItem = onInitializeItem;
        _scrollContent.InitContent(_itemCount);

        // Fetched after the list is set up. Update and OnDestroy call into it, so StoreRoot must
        // carry a GetCoinAnddDaimondAnim.
        storeGetCoinAnddDaimondAnim = StoreRoot.GetComponent<GetCoinAnddDaimondAnim>();
    }
    #endregion

    #region Unity方法

    void Update()
    {
        // Countdown labels are rewritten every frame, but only while their tile is active in the
        // hierarchy; argument 2 is used for the advance pack and 1 for the starter pack.
        if (_advancePackTimeStr != null && _advancePackTimeStr.gameObject.activeInHierarchy)
        {
            _advancePackTimeStr.text = MergeGlobalData.GetInstance().GetPurchasePackTimeStr(2);
        }

        if (_starterPackTimeStr != null && _starterPackTimeStr.gameObject.activeInHierarchy)
        {
            _starterPackTimeStr.text = MergeGlobalData.GetInstance().GetPurchasePackTimeStr(1);
        }

        if (MergeGlobalData.GetInstance().CurIapSuccessItem != MergeDef.IAP_ITEM_ID.NULL)
        {
            MergeDef.IAP_ITEM_ID iapitem = MergeGlobalData.GetInstance().CurIapSuccessItem;

            // Clearing the value before dispatch makes each success run once. Case bodies below
            // may set it again to queue a linked offer, which is then handled on the next frame.
            MergeGlobalData.GetInstance().CurIapSuccessItem = MergeDef.IAP_ITEM_ID.NULL;

            // Only offers shown in this store are searched, so a success for an offer ItemSort
            // left out changes nothing here. The break at the end stops the search at the first
            // matching offer.
            foreach (KeyValuePair<int, ShopItemType> item in _itemType)
            {
                if (item.Value.iapId == iapitem)
                {
                    // ifadd decides whether diamonds are granted after the switch, and addbobynum
                    // is the amount.
                    bool ifadd = true;
                    int addbobynum = 0;
                    switch (iapitem)
                    {
                        case MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500:
                            // Outside the store layer the method returns here. CurIapSuccessItem
                            // was already cleared, so nothing below runs for this success.
                            if (MergeGlobalData.GetInstance().CurLayerIndex != GameUIDef.UILAYERINDEX.STORE)
                            {
                                return;
                            }
                            // Example: with id_19 not equal to 1, the pack pays 1500 + 400 = 1900
                            // diamonds. With id_19 equal to 1, it pays 1500, writes 2 to id_19 and
                            // queues IAP_NOADS, whose case marks the no-ads tile done on the next
                            // frame.
                            addbobynum = 1500;
                            if (UserFileData.GetInstance().GetIntForKey("id_19") != 1)
                            {
                                addbobynum += 400;
                            }
                            else
                            {
                                UserFileData.GetInstance().SetIntForKey("id_19", 2);
                                MergeGlobalData.GetInstance().CurIapSuccessItem = MergeDef.IAP_ITEM_ID.IAP_NOADS;
                            }
                            // Writing 2 to id_21 makes AddItemNewFunc refuse further clicks on
                            // this tile. Then the price is hidden, a done stamp is added under
                            // AddItem and the countdown is hidden.
                            UserFileData.GetInstance().SetIntForKey("id_21", 2);
                            Messenger.Broadcast("MSG_HIDE_STARTER_PACK");
                            // _itemCatch must already hold this sort index, so the tile must have
                            // been built by onInitializeItem before the success is handled.
                            _itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("price").gameObject.SetActive(false);
                            ItemDone(_itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("AddItem").gameObject);
                            _starterPackTimeStr.gameObject.SetActive(false);

                            break;
                        case MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500:

                            if (MergeGlobalData.GetInstance().CurLayerIndex != GameUIDef.UILAYERINDEX.STORE)
                            {
                                return;
                            }
                            // The advance pack pays 1500, plus 700 (2200 in all) when id_20 is
                            // already true. Otherwise it grants the permanent boost instead:
                            // VideoBonusResTime is reset, id_20 is set, IAP_MOBILIZE_FOREVER is
                            // queued for the next frame and MSG_MOBILIZE_FOREVER is broadcast.
                            addbobynum = 1500;
                            if (UserFileData.GetInstance().GetBoolForKey("id_20") == false)
                            {
                                MergeGlobalData.GetInstance().VideoBonusResTime = 0;
                                UserFileData.GetInstance().SetBoolForKey("id_20", true);
                                MergeGlobalData.GetInstance().CurIapSuccessItem = MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER;
                                Messenger.Broadcast("MSG_MOBILIZE_FOREVER");
                            }
                            else
                            {
                                addbobynum += 700;
                            }
                            // id_22 = 2 is the value AddItemNewFunc reads to refuse reopening the
                            // advance pack.
                            UserFileData.GetInstance().SetIntForKey("id_22", 2);
                            Messenger.Broadcast("MSG_HIDE_ADVANCE_PACK");
                            _itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("price").gameObject.SetActive(false);
                            ItemDone(_itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("AddItem").gameObject);
                            _advancePackTimeStr.gameObject.SetActive(false);
                            Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
                            break;
                        case MergeDef.IAP_ITEM_ID.IAP_NOADS:

                            // The default of 2 makes a missing key count as already set. Any other
                            // value is overwritten with 2, a state in which AddItemNewFunc refuses
                            // the no-ads tile.
                            if (UserFileData.GetInstance().GetIntForKey("id_19", 2) != 2)
                            {
                                UserFileData.GetInstance().SetIntForKey("id_19", 2);
                            }
                            // No-ads grants no diamonds; it only hides the price and stamps the
                            // tile done.
                            ifadd = false;
                            _itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("price").gameObject.SetActive(false);
                            ItemDone(_itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("AddItem").gameObject);
                            break;
                        case MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER:


                            // The boost is applied once: with id_20 true, this grant is skipped
                            // and AddItemNewFunc refuses further purchases.
                            if (UserFileData.GetInstance().GetBoolForKey("id_20") == false)
                            {
                                MergeGlobalData.GetInstance().VideoBonusResTime = 0;
                                UserFileData.GetInstance().SetBoolForKey("id_20", true);
                                Messenger.Broadcast("MSG_MOBILIZE_FOREVER");
                            }
                            ifadd = false;
                            _itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("price").gameObject.SetActive(false);
                            ItemDone(_itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("AddItem").gameObject);
                            Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
                            break;
                        // Plain diamond packs only set the amount, and their tiles stay
                        // purchasable.
                        case MergeDef.IAP_ITEM_ID.IAP_250:
                            addbobynum = 250;
                            break;
                        case MergeDef.IAP_ITEM_ID.IAP_400:
                            addbobynum = 400;
                            break;
                        case MergeDef.IAP_ITEM_ID.IAP_700:
                            addbobynum = 700;
                            break;
                        case MergeDef.IAP_ITEM_ID.IAP_1500:
                            addbobynum = 1500;
                            break;
                        case MergeDef.IAP_ITEM_ID.IAP_3300:
                            addbobynum = 3300;
                            break;
                    }

                    // Example: with 100 diamonds saved and IAP_400, 500 is saved and
                    // MSG_REFRESH_COINS is broadcast. Diamonds then fly from the tile icon toward
                    // the counter, and the counter animates from 100 by 400.
                    if (ifadd == true)
                    {
                        Transform tmptr = _itemCatch[item.Value.sortIndex].itemObj.FindTheChildNode("icon");

                        GameObject coinRoot = StoreRoot.FindTheChildNode("diamondNum").gameObject;
                        int OldCoins = MergeGlobalData.GetInstance().GetPlayDiamond();

                        MergeGlobalData.GetInstance().SavePlayDiamond(OldCoins + addbobynum);
                        Messenger.Broadcast("MSG_REFRESH_COINS");
                        storeGetCoinAnddDaimondAnim.GetDaimondAnim(tmptr.position,20f, StoreRoot.FindTheChildNode("mid").gameObject,
                             StoreRoot.FindTheChildNode("diamondicon").gameObject, coinRoot);
                        storeGetCoinAnddDaimondAnim.GetDaimNumAnim(coinRoot, OldCoins, addbobynum, 10);
                    }
                    break;
                }
            }
        }
    }

    #endregion

    #region 功能函数
    /// <summary>
    /// 商品排序
    /// </summary>
    void ItemSort()
    {
        // Builds the full offer list in display order, then keeps only the shown offers and
        // numbers them 0, 1, 2 and so on. Hidden offers take no index, so the indices stay
        // consecutive for the scroll list.
        List<ShopItemType> itemTypelist = new List<ShopItemType>();
        // The starter pack shows only when id_21 is 1 and the player level in the current scene is
        // at least 10.
        if (UserFileData.GetInstance().GetIntForKey("id_21", 0) == 1
            && MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex) >= 10)
        {
            itemTypelist.Add(new ShopItemType(1, 1, 0, true, MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500));
        }
        else
        {
            itemTypelist.Add(new ShopItemType(1, 1, 0, false, MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500));
        }
        // No-ads shows only while id_19 is 1, the same value AddItemNewFunc requires to buy it.
        if (UserFileData.GetInstance().GetIntForKey("id_19", 0) == 1)
        {
            itemTypelist.Add(new ShopItemType(1, 3, 0, true, MergeDef.IAP_ITEM_ID.IAP_NOADS));
        }
        else
        {
            itemTypelist.Add(new ShopItemType(1, 3, 0, false, MergeDef.IAP_ITEM_ID.IAP_NOADS));
        }
        // The five diamond packs always show. Their order comes from the order of these Add calls,
        // not from the second argument.
        itemTypelist.Add(new ShopItemType(1, 5, 0, true, MergeDef.IAP_ITEM_ID.IAP_250));
        itemTypelist.Add(new ShopItemType(1, 6, 0, true, MergeDef.IAP_ITEM_ID.IAP_400));
        itemTypelist.Add(new ShopItemType(1, 7, 0, true, MergeDef.IAP_ITEM_ID.IAP_700));
        itemTypelist.Add(new ShopItemType(1, 8, 0, true, MergeDef.IAP_ITEM_ID.IAP_1500));
        itemTypelist.Add(new ShopItemType(1, 9, 0, true, MergeDef.IAP_ITEM_ID.IAP_3300));

        // Example: if the starter pack is hidden and no-ads is shown, no-ads gets 0, IAP_250 gets
        // 1 and IAP_3300 gets 5, so _itemCount becomes 6. With both hidden, the count is 5.
        int sortindex = 0;
        for (int i = 0; i < itemTypelist.Count; i++)
        {
            if (itemTypelist[i].ifshow)
            {
                // A new ShopItemType is made so its sortIndex holds the assigned number, which
                // Update and the tile names read. The arguments are, in order, type, logic index,
                // sort index, shown flag and purchase id.
                _itemType.Add(sortindex, new ShopItemType(itemTypelist[i].type, itemTypelist[i].logicIndex, sortindex, itemTypelist[i].ifshow, itemTypelist[i].iapId));
                sortindex += 1;
            }
        }
        _itemCount = _itemType.Count;
    }

    /// <summary>
    /// 初始化一项item
    /// </summary>
    /// <param name="item">要初始化的item</param>
    /// <param name="dataIndex">对应所需数据的索引值</param>
    void onInitializeItem(ScrollItem item, int dataIndex)
    {
        // Scroll slots are reused, so the tile currently in the slot is hidden first. It stays in
        // _itemCatch and can be shown again later.
        if (item.CurItem)
        {
            item.CurItem.SetActive(false);
        }


        // A cached tile is reused as is, so building runs once per data index.
        if (_itemCatch.ContainsKey(dataIndex))
        {
            item.CurItem = _itemCatch[dataIndex].itemObj;
        }
        else
        {
            // The dictionary indexer throws for an unknown key, so only indices below the count
            // given to InitContent can be bound.
            ShopItemType itemtype = _itemType[dataIndex];
            if (itemtype.type == (byte)StoreItem.Normal)
            {
                Text tmptext = null;
                // First pass: offers with their own prefab are skipped. Every other offer gets a
                // clone of the diamond template with its price label set to the buy text, and
                // tmptext keeps that label for the second pass.
                switch (itemtype.iapId)
                {
                    case MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500:
                    case MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500:
                    case MergeDef.IAP_ITEM_ID.IAP_NOADS:
                    case MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER:
                        break;
                    default:
                        item.CurItem = GameObject.Instantiate(_itemObjTmp) as GameObject;
                        tmptext = item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>();
                        tmptext.text = LauguageMgr.GetInstance().ShowText("shop_item_buy_bt");
                        break;
                }
                int addbobynum = 0;
                // Second pass fills in each offer. Pack and boost tiles load their own prefab and
                // write the description and price. Diamond tiles set the icon sprite, the star
                // animation and, when IfGetAllPrice is 1, the price in place of the buy text.
                switch (itemtype.iapId)
                {
                    case MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500:
                        {
                            GameObject StarterPack = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "storeitem_starterpack", false, true);
                            item.CurItem = GameObject.Instantiate(StarterPack) as GameObject;

                            item.CurItem.FindTheChildNode("Destr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("store_starterpack");
                            // Kept so Update can refresh this tile's countdown every frame.
                            _starterPackTimeStr = item.CurItem.FindTheChildNode("TimeStr").gameObject.GetComponent<Text>();
                            

                            // With IfGetAllPrice equal to 1, the label shows the entry from
                            // IapPurchasePrice; otherwise it falls back to the buy text.
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500];
                            }
                            else
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_item_buy_bt");
                            }
                        }
                        break;
                    case MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500:

                        {
                            GameObject AdvancePack = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "storeitem_advancepack", false, true);
                            item.CurItem = GameObject.Instantiate(AdvancePack) as GameObject;

                            item.CurItem.FindTheChildNode("Destr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("store_advancepack");
                            _advancePackTimeStr = item.CurItem.FindTheChildNode("TimeStr").gameObject.GetComponent<Text>();

                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500];
                            }
                            else
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_item_buy_bt");
                            }
                        }
                        break;

                    case MergeDef.IAP_ITEM_ID.IAP_NOADS:
                        {
                            GameObject NoAds = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "storeitem_1", false, true);
                            item.CurItem = GameObject.Instantiate(NoAds) as GameObject;

                            item.CurItem.FindTheChildNode("Destr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("store_noads");
                            GameObject noadsicon = item.CurItem.FindTheChildNode("icon").gameObject;
                            // Scale is reset to 1 before SetNativeSize, which sizes the image to
                            // its sprite's pixel size.
                            noadsicon.transform.localScale = Vector3.one;
                            Image noadsiconimg = noadsicon.GetComponent<Image>();
                            noadsiconimg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_item_noads");
                            noadsiconimg.SetNativeSize();
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_NOADS];
                            }
                            else
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_item_buy_bt");
                            }
                            break;
                        }
                    case MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER:
                        {
                            GameObject NoAds = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "storeitem_1", false, true);
                            item.CurItem = GameObject.Instantiate(NoAds) as GameObject;

                            item.CurItem.FindTheChildNode("Destr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("store_mobilize");
                            GameObject boosticon = item.CurItem.FindTheChildNode("icon").gameObject;
                            boosticon.transform.localScale = Vector3.one;
                            Image boosticonimg = boosticon.GetComponent<Image>();
                            boosticonimg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_item_mobilize");
                            boosticonimg.SetNativeSize();
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER];
                            }
                            else
                            {
                                item.CurItem.FindTheChildNode("price").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_item_buy_bt");
                            }
                            break;
                        }
                    case MergeDef.IAP_ITEM_ID.IAP_250:
                        // addbobynum is set before the block; after the switch it becomes the
                        // description text, for example "250".
                        addbobynum = 250;
                        {
                            GameObject iconobj = item.CurItem.FindTheChildNode("icon").gameObject;
                            iconobj.transform.localScale = Vector3.one;
                            Image iconimg = iconobj.GetComponent<Image>();
                            iconimg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_item_diamond_1");
                            iconimg.SetNativeSize();

                            SkeletonGraphic sg = item.CurItem.FindTheChildNode("spine_xing").gameObject.GetComponent<SkeletonGraphic>();
                            sg.AnimationState.SetAnimation(0, "animation1", true);
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                tmptext.text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_250];
                            }

                            Transform tmptr = item.CurItem.FindTheChildNode("Iconroot");
                            // This tile shifts its icon group 40 units left. The 400 tile shifts
                            // 30, and the other tiles keep the template position.
                            tmptr.localPosition = new Vector3(tmptr.localPosition.x - 40, tmptr.localPosition.y, tmptr.localPosition.z);                   
                        break;
                        }
                    case MergeDef.IAP_ITEM_ID.IAP_400:

                        addbobynum = 400;
                        {
                            GameObject iconobj = item.CurItem.FindTheChildNode("icon").gameObject;
                            iconobj.transform.localScale = Vector3.one;
                            Image iconimg = iconobj.GetComponent<Image>();
                            iconimg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_item_diamond_2");
                            iconimg.SetNativeSize();

                            SkeletonGraphic sg = item.CurItem.FindTheChildNode("spine_xing").gameObject.GetComponent<SkeletonGraphic>();
                            sg.AnimationState.SetAnimation(0, "animation2", true);
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                tmptext.text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_400];
                            }

                            Transform tmptr = item.CurItem.FindTheChildNode("Iconroot");
                            tmptr.localPosition = new Vector3(tmptr.localPosition.x - 30, tmptr.localPosition.y, tmptr.localPosition.z);
                            break;
                        }
                    case MergeDef.IAP_ITEM_ID.IAP_700:
                        addbobynum = 700;
                        {
                            GameObject iconobj = item.CurItem.FindTheChildNode("icon").gameObject;
                            // Only this tile scales its icon to 0.8; it uses the same sprite as
                            // the 1500 tile, which keeps scale 1.
                            iconobj.transform.localScale = Vector3.one * 0.8f;
                            Image iconimg = iconobj.GetComponent<Image>();

                            iconimg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_item_diamond_4");


                            iconimg.SetNativeSize();

                            SkeletonGraphic sg = item.CurItem.FindTheChildNode("spine_xing").gameObject.GetComponent<SkeletonGraphic>();
                            sg.AnimationState.SetAnimation(0, "animation3", true);
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                tmptext.text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_700];
                            }
                            break;
                        }
                    case MergeDef.IAP_ITEM_ID.IAP_1500:
                        addbobynum = 1500;
                        {
                            GameObject iconobj = item.CurItem.FindTheChildNode("icon").gameObject;
                            iconobj.transform.localScale = Vector3.one;
                            Image iconimg = iconobj.GetComponent<Image>();
                            iconimg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_item_diamond_4");
                            iconimg.SetNativeSize();

                            SkeletonGraphic sg = item.CurItem.FindTheChildNode("spine_xing").gameObject.GetComponent<SkeletonGraphic>();
                            sg.AnimationState.SetAnimation(0, "animation3", true);
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                tmptext.text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_1500];
                            }
                            break;
                        }
                    case MergeDef.IAP_ITEM_ID.IAP_3300:

                        addbobynum = 3300;
                        {
                            GameObject iconobj = item.CurItem.FindTheChildNode("icon").gameObject;
                            iconobj.transform.localScale = Vector3.one;
                            Image iconimg = iconobj.GetComponent<Image>();

                            iconimg.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_item_diamond_5");
                            iconimg.SetNativeSize();

                            SkeletonGraphic sg = item.CurItem.FindTheChildNode("spine_xing").gameObject.GetComponent<SkeletonGraphic>();
                            sg.AnimationState.SetAnimation(0, "animation4", true);
                            // Only this tile moves its star animation, to the fixed local position
                            // (-31, -4, 0).
                            item.CurItem.FindTheChildNode("spine_xing").localPosition = new Vector3(-31, -4, 0);
                            if (MySdkTool.GetInstance().IfGetAllPrice == 1)
                            {
                                tmptext.text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_3300];
                            }
                            break;
                        }

                }

                // Pack and boost tiles leave addbobynum at 0, so the description text set above is
                // kept.
                if (addbobynum != 0)
                {
                    item.CurItem.FindTheChildNode("Destr").gameObject.GetComponent<Text>().text = addbobynum.ToString();
                }            
                // Cached under dataIndex; Update later reads the same entry through sortIndex,
                // which has the same value.
                _itemCatch.Add(dataIndex, new ShopItem(itemtype.logicIndex, item.CurItem));
                // The name "item_<sortIndex>" is what AddItemNewFunc parses to find the offer, so
                // its format must not change.
                item.CurItem.name = "item_" + itemtype.sortIndex;
            }
        }

        // Every bind, new or cached, reparents the tile under the slot and places it at half the
        // cell size: (863 / 2, -334 / 2) gives a local position of (431.5, -167).
        item.CurItem.transform.SetParent(item.gameObject.transform);
        item.CurItem.transform.localScale = new Vector3(1, 1, 1);
        item.CurItem.transform.localPosition = new Vector3(_itemCellWidth / 2, _itemCellHeight / 2, 0);
        item.CurItem.SetActive(true);

        Transform Addbt = item.CurItem.transform.FindTheChildNode("AddItem");

        // onClick is assigned rather than added, so rebinding a cached tile still leaves one
        // handler.
        EventTriggerListener.Get(Addbt.gameObject).onClick = AddItemNewFunc;
        EventTriggerListener.Get(Addbt.gameObject).SetBtObj(Addbt.gameObject, true);
    }

    void AddItemNewFunc(GameObject obj)
    {
        // The clicked object is the AddItem button, and its parent is the tile named
        // "item_<sortIndex>". For example, "item_3" splits into "item" and "3", and 3 becomes the
        // key into _itemType. AddItem must stay a direct child of the tile root for this lookup to
        // work.
        string[] tmpname = obj.transform.parent.name.Split('_');
        int logicIndex = int.Parse(tmpname[1]);
        ShopItemType _itemtype = _itemType[logicIndex];
        // ifsucc becomes false when the offer can no longer be taken; the lack-of-props sound then
        // plays and nothing starts.
        bool ifsucc = true;
        // Pack offers open their own layer rather than calling MyPurchase here.
        if (_itemtype.iapId == MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500)
        {

            // Update writes 2 to id_21 once the starter pack has been granted.
            if (UserFileData.GetInstance().GetIntForKey("id_21") == 2)
            {
                ifsucc = false;
            }
            else
            {
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
                UIManager.GetInstance().ShowUIForms("StarterPackLayer", "merge_ui_1");
            }
        }
        else if (_itemtype.iapId == MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500)
        {


            if (UserFileData.GetInstance().GetIntForKey("id_22") == 2)
            {
                ifsucc = false;
            }
            else
            {
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
                UIManager.GetInstance().ShowUIForms("AdvancePackLayer", "merge_ui_1");
            }
        }
        else if (_itemtype.iapId == MergeDef.IAP_ITEM_ID.IAP_NOADS)
        {
            // No-ads can be bought only while id_19 is 1; Update writes 2 after granting it.
            if (UserFileData.GetInstance().GetIntForKey("id_19") != 1)
            {
                ifsucc = false;
            }
            else
            {
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
                MySdkTool.GetInstance().MyPurchase(_itemtype.iapId);
            }
        }
        else if (_itemtype.iapId == MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER)
        {


            // The boost can be bought only while id_20 is false.
            if (UserFileData.GetInstance().GetBoolForKey("id_20") == false)
            {
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
                MySdkTool.GetInstance().MyPurchase(_itemtype.iapId);

            }
            else
            {
                ifsucc = false;
            }
            
        }
        else
        {
            // Diamond packs have no limit and always start a purchase.
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
            MySdkTool.GetInstance().MyPurchase(_itemtype.iapId);
        }

        if (ifsucc == false)
        {
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
        }
    }

    void OnDestroy()
    {
        // Stops any running diamond animation along with the store. This relies on Start having
        // set storeGetCoinAnddDaimondAnim.
        storeGetCoinAnddDaimondAnim.StopDaimond();
    }

    void ItemDone(GameObject parentRoot)
    {
        // Adds a "done" stamp image as a new child at the origin of the given node, at its
        // sprite's native size. Each call adds another stamp.
        GameObject ChapterLockkey = new GameObject();
        ChapterLockkey.SetParent(parentRoot, true);
        ChapterLockkey.transform.localPosition = Vector3.zero;
        ChapterLockkey.transform.localScale = Vector3.one;
        Image img = ChapterLockkey.AddComponent<Image>();
        img.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "store_done");
        img.SetNativeSize();
    }
    #endregion
}
