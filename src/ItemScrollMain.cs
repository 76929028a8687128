/*
 * Runs a shop list of role items inside a recycling scroll view. Start builds a map from display
 * slot to item descriptor, then hands ScrollContent a row prefab and the onInitializeItem
 * callback, which it calls whenever a pooled row is given a data index. The callback builds each
 * shop entry once, caches it by slot in _itemCatch, and moves the cached entry into whichever row
 * now shows that slot. A buy click reads the item level back from the entry's name, then checks
 * the guide step, unlock level, coins and free tiles. It then broadcasts messages and refreshes
 * every cached button, and that refresh can start the new-player guide hand.
 */
using System.Collections.Generic;
using DG.Tweening;
using GameFrameWork;
using GameProject;
using MergeLogic;
using UnityEngine;
using UnityEngine.UI;

public class ItemScrollMain : MonoBehaviour
{
    /// <summary>
    /// Shop entry prefab; each slot instantiates its own copy from it.
    /// </summary>
    private GameObject _itemObjTmp;

    private ScrollContent _scrollContent;

    private GameObject _guideHand;

    /// <summary>
    /// Looping tween that swaps the hand sprite; it is killed in the same step that destroys
    /// _guideHand.
    /// </summary>
    private Sequence _guideHandTween;

    /// <summary>
    /// Maps display slot to descriptor; ItemSort fills slots 0 to _itemCount-1 with no gaps.
    /// </summary>
    private Dictionary<int, ShopItemType> _itemType = new Dictionary<int, ShopItemType>();

    /// <summary>
    /// Built entries keyed by display slot, so an entry is made once and then only moved between
    /// pooled rows.
    /// </summary>
    private Dictionary<int, ShopItem> _itemCatch = new Dictionary<int, ShopItem>();

    /// <summary>
    /// ItemSort overwrites this with the number of shown items (16 as built) before InitContent
    /// reads it.
    /// </summary>
    private int _itemCount = 12;

    /// <summary>
    /// Entries are placed at half of these two values, so each entry sits at (525, -167) inside its
    /// row.
    /// </summary>
    private float _itemCellWidth = 1050f;

    private float _itemCellHeight = -334f;

    private void Start()
    {
        _itemObjTmp = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "shopitem", false, true, false);
        // ItemSort must run before InitContent, which sizes the list from _itemCount and fills the
        // first rows through onInitializeItem, which reads _itemType.
        ItemSort();
        _scrollContent = gameObject.GetComponent<ScrollContent>();
        // The callback is set before InitContent because InitContent is what first assigns indices
        // to rows.
        _scrollContent.OnInitializeItem = onInitializeItem;
        _scrollContent.ItemPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "shopitemroot", false, true, false);
        _scrollContent.InitContent(_itemCount, 0);
    }

    private void Update()
    {
    }

    private void onInitializeItem(ScrollItem item, int dataIndex)
    {
        // Hide the entry this row showed before; it stays cached and can be moved into another row
        // later.
        if (item.CurItem)
        {
            item.CurItem.SetActive(false);
        }
        if (_itemCatch.ContainsKey(dataIndex))
        {
            item.CurItem = _itemCatch[dataIndex].itemObj;
        }
        else
        {
            ShopItemType itemType = _itemType[dataIndex];
            // Only type 1 builds an entry, and ItemSort makes every descriptor type 1.
            if (itemType.type == 1)
            {
                item.CurItem = Instantiate(_itemObjTmp);
                _itemCatch.Add(dataIndex, new ShopItem(itemType.logicIndex, item.CurItem));
                // The name "item_<level>" is parsed back by AddItemNewFunc and CreateGuideToBuy,
                // which split the buy button's parent name on '_' and read the second part as the
                // level.
                item.CurItem.name = "item_" + itemType.logicIndex;
                UnityHelper.FindTheChildNode(item.CurItem, "lvstr").GetComponent<Text>().text = itemType.logicIndex.ToString();
                UnityHelper.FindTheChildNode(item.CurItem, "buystr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_item_buy_bt");
                UnityHelper.FindTheChildNode(item.CurItem, "earntitle").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_earning");
                // Sets the icon, name and button state once at build time; later changes come
                // through CheckAllItem or a purchase.
                CheckItemState(item.CurItem, itemType.logicIndex);
            }
        }
        // Reparenting into the row the pool assigned makes the entry follow that row's grid
        // position.
        item.CurItem.transform.SetParent(item.gameObject.transform);
        item.CurItem.transform.localScale = new Vector3(1f, 1f, 1f);
        item.CurItem.transform.localPosition = new Vector3(_itemCellWidth / 2f, _itemCellHeight / 2f, 0f);
        item.CurItem.SetActive(true);

        Transform addItem = UnityHelper.FindTheChildNode(item.CurItem, "AddItem");
        // Assigning onClick replaces any earlier handler, so showing the entry again does not
        // stack click handlers.
        EventTriggerListener.Get(addItem.gameObject).onClick = AddItemNewFunc;
        EventTriggerListener.Get(addItem.gameObject).SetBtObj(addItem.gameObject, true, Vector3.zero);
    }

    /// <summary>
    /// 购买按钮点击
    /// </summary>
    private void AddItemNewFunc(GameObject obj)
    {
        // obj is the AddItem button, and its parent's name "item_5" gives level 5, which is also
        // used as the MergeItemType value.
        string[] nameParts = obj.transform.parent.name.Split('_');
        int roleType = int.Parse(nameParts[1]);
        GameDef.MergeItemType itemType = (GameDef.MergeItemType)roleType;

        // At guide step 18 only the LV_2 button responds. It ends the guide by stopping the hand,
        // broadcasting MSG_GUIDE_2 with 20, re-enabling scrolling and closing the mask, then goes
        // on as a normal purchase.
        if (MergeGlobalData.GetInstance().GetNewPlayerGuide() == 18)
        {
            if (itemType == GameDef.MergeItemType.LV_2)
            {
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Buy_01, 1f);
                _guideHandTween.Kill(false);
                Destroy(_guideHand);
                Messenger.Broadcast<int>("MSG_GUIDE_2", 20);
                _scrollContent.CanScroll(true);
                UIManager.GetInstance().CloseUIFormsAndClearCatch("CircleMaskForShop");
            }
            else
            {
                return;
            }
        }

        // Levels above CanBuyItem are refused, and the message carries the play level that unlocks
        // them.
        if (roleType > MergeGlobalData.GetInstance().CanBuyItem())
        {
            Messenger.Broadcast<int>("MSG_NO_MORE_LV_UNLOCK", MergeGlobalData.GetInstance().GetRoleLvToUnlockPlayLv(roleType));
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
            return;
        }

        // The price depends on the current scene index.
        MergeCoin price = MergeGlobalData.GetInstance().GetShopItemPrice(itemType, MergeGlobalData.GetInstance().CurSceneIndex);
        MergeCoin coins = MergeGlobalData.GetInstance().GetPlayerCoins();
        if (coins >= price)
        {
            // A zero count from GetNullItemTile is reported as no space, and nothing is charged.
            if (MergeGlobalData.GetInstance().GetNullItemTile() == 0)
            {
                Messenger.Broadcast("MSG_NO_MORE_SPACE");
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
            }
            else
            {
                // Coins are saved before MSG_ADD_NEW_ITEM is broadcast.
                MergeGlobalData.GetInstance().SavePlayerCoins(coins - price);
                Messenger.Broadcast<GameDef.MergeItemType>("MSG_ADD_NEW_ITEM", itemType);
                MergeGlobalData.GetInstance().SaveShopItemBuyCount(itemType, 0);
                CheckBuyBtState(obj, roleType);
                Messenger.Broadcast("MSG_REFRESH_COINS");
                if (itemType == GameDef.MergeItemType.LV_1)
                {
                    Messenger.Broadcast("MSG_REFRESH_QUICKBUY");
                }
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Buy_01, 1f);
                // Coins changed, so every cached button is rechecked, since other items may have
                // become unaffordable.
                foreach (KeyValuePair<int, ShopItem> pair in _itemCatch)
                {
                    CheckBuyBtState(UnityHelper.FindTheChildNode(pair.Value.itemObj, "AddItem").gameObject, pair.Value.logicIndex);
                }
            }
        }
        else
        {
            Messenger.Broadcast("MSG_NO_MORE_COINS");
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
        }
    }

    /// <summary>
    /// 商品排序
    /// </summary>
    private void ItemSort()
    {
        // Makes 16 descriptors, levels 1 to 16, all of type 1 and all shown.
        List<ShopItemType> allItems = new List<ShopItemType>();
        for (int level = 1; level <= 16; level++)
        {
            allItems.Add(new ShopItemType(1, level, 0, true, MergeDef.IAP_ITEM_ID.NULL));
        }

        // Only shown descriptors get consecutive slot numbers. With all 16 shown, slot 0 holds
        // level 1 and slot 15 holds level 16.
        int sortIndex = 0;
        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].ifshow)
            {
                _itemType.Add(sortIndex, new ShopItemType(allItems[i].type, allItems[i].logicIndex, sortIndex, true, MergeDef.IAP_ITEM_ID.NULL));
                sortIndex++;
            }
        }
        _itemCount = _itemType.Count;
    }

    /// <summary>
    /// 新手引导购买
    /// </summary>
    private void CreateGuideToBuy(GameObject buyBt)
    {
        // Acts only at guide step 18, only while no hand exists, and only for the LV_2 button, so
        // at most one hand is created.
        if (MergeGlobalData.GetInstance().GetNewPlayerGuide() != 18)
        {
            return;
        }
        if (_guideHand != null)
        {
            return;
        }
        string[] nameParts = buyBt.transform.parent.name.Split('_');
        int roleType = int.Parse(nameParts[1]);
        GameDef.MergeItemType itemType = (GameDef.MergeItemType)roleType;
        if (itemType != GameDef.MergeItemType.LV_2)
        {
            return;
        }

        GameObject handPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true, false);
        _guideHand = Instantiate(handPrefab);
        _guideHand.transform.SetParent(buyBt.transform);
        _guideHand.transform.localPosition = new Vector3(130f, -100f, -1000f);
        _guideHand.transform.localScale = Vector3.one;
        // Waits 0.5 s, shows click_1, waits 0.5 s, shows click_2, and repeats endlessly (-1) until
        // AddItemNewFunc kills it.
        _guideHandTween = DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1", false, true, false);
            })
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2", false, true, false);
            })
            .SetLoops(-1);

        // The two mask animations differ only in x (240 against 280), chosen by IsFuLLScreen.
        GameObject maskObj = UIManager.GetInstance().ShowUIForms("CircleMaskForShop", "merge_ui_1");
        maskObj.transform.localPosition = new Vector3(0f, 0f, -1000f);
        CircleMask circleMask = maskObj.GetComponent<CircleMask>();
        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            circleMask.SetPosAndSizeAnim(new Vector2(240f, -95f), 800f, new Vector2(240f, -95f), 175f, 0.5f);
        }
        else
        {
            circleMask.SetPosAndSizeAnim(new Vector2(280f, -95f), 800f, new Vector2(280f, -95f), 175f, 0.5f);
        }
    }

    /// <summary>
    /// Refreshes both the icon and name part and the button part for one entry, on build and from
    /// CheckAllItem.
    /// </summary>
    private void CheckItemState(GameObject itemRoot, int type)
    {
        CheckRoleUnlockNotCanBuy(itemRoot, type);
        CheckBuyBtState(UnityHelper.FindTheChildNode(itemRoot, "AddItem").gameObject, type);
    }

    /// <summary>
    /// 角色未解锁时显示锁定状态
    /// </summary>
    private void CheckRoleUnlockNotCanBuy(GameObject itemRoot, int roletype)
    {
        Image roleIcon = UnityHelper.FindTheChildNode(itemRoot, "roleicon").gameObject.GetComponent<Image>();
        // Levels above GetNewItenIndex(0) show a lock sprite, a hidden progress fill and the name
        // "???".
        if (roletype > MergeGlobalData.GetInstance().GetNewItenIndex(0))
        {
            // Comparing sprite names skips reloading when the right sprite is already set;
            // CheckBuyBtState uses the same check.
            if (roleIcon.sprite.name != "shop_lock_role_" + roletype.ToString())
            {
                Sprite lockSprite = ResourcesMgr.GetInstance().LoadSpResource("merge_worker_tex", "shop_role_item", "shop_lock_role_" + roletype.ToString(), false, true, false);
                roleIcon.sprite = lockSprite;
                roleIcon.SetNativeSize();
                // Levels 10 and 15 use a 1.35 scale and the other locked levels use 1.5.
                if (roletype == 15 || roletype == 10)
                {
                    roleIcon.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
                }
                else
                {
                    roleIcon.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
                UnityHelper.FindTheChildNode(itemRoot, "earntitleprog").Find("cur1").gameObject.SetActive(false);
                UnityHelper.FindTheChildNode(itemRoot, "name").gameObject.GetComponent<Text>().text = "???";
            }
        }
        else if (roleIcon.sprite.name != "shop_role_" + roletype.ToString())
        {
            Sprite roleSprite = MergeGlobalData.GetInstance().GetShopRoleItem(roletype);
            roleIcon.sprite = roleSprite;
            roleIcon.SetNativeSize();
            // Unlocked level 10 is scaled to 0.95 and other levels to 1.
            if (roletype == 10)
            {
                roleIcon.transform.localScale = Vector3.one * 0.95f;
            }
            else
            {
                roleIcon.transform.localScale = Vector3.one;
            }
            SetItemPropProgress(7, roletype, UnityHelper.FindTheChildNode(itemRoot, "earntitleprog").gameObject);
            UnityHelper.FindTheChildNode(itemRoot, "name").gameObject.GetComponent<Text>().text = MergeGlobalData.GetInstance().GetItemShowName(roletype, false);
        }
    }

    private void SetItemPropProgress(int index, int roleType, GameObject progress)
    {
        // Reads role property 7 (index passed in) for the current scene as the fill; Unity clamps
        // fillAmount to 0 to 1.
        float value = MergeGlobalData.GetInstance().GetRoleProperty(MergeGlobalData.GetInstance().CurSceneIndex, (GameDef.MergeItemType)roleType, index);
        GameObject cur = UnityHelper.FindTheChildNode(progress, "cur1").gameObject;
        cur.SetActive(true);
        cur.GetComponent<Image>().fillAmount = value;
    }

    /// <summary>
    /// 刷新购买按钮状态
    /// </summary>
    private void CheckBuyBtState(GameObject btobj, int roletype)
    {
        GameObject btRoot = UnityHelper.FindTheChildNode(btobj, "btroot").gameObject;
        // btroot is hidden first and shown again only on the buyable branch.
        btRoot.SetActive(false);
        GameObject unlockLv = UnityHelper.FindTheChildNode(btobj, "unlocklv").gameObject;
        // The button is locked if the level is past either the unlocked item index or CanBuyItem.
        if (roletype > MergeGlobalData.GetInstance().GetNewItenIndex(0) || roletype > MergeGlobalData.GetInstance().CanBuyItem())
        {
            unlockLv.SetActive(true);
            if (btobj.GetComponent<Image>().sprite.name != "shop_item_lockbt")
            {
                btobj.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "shop_item_lockbt", false, true, false);
                // The LV text is written only when the sprite switches to the lock sprite.
                unlockLv.GetComponent<Text>().text = "LV " + MergeGlobalData.GetInstance().GetRoleLvToUnlockPlayLv(roletype).ToString();
            }
        }
        else
        {
            unlockLv.SetActive(false);
            btRoot.SetActive(true);
            MergeCoin coins = MergeGlobalData.GetInstance().GetPlayerCoins();
            MergeCoin price = MergeGlobalData.GetInstance().GetShopItemPrice((GameDef.MergeItemType)roletype, MergeGlobalData.GetInstance().CurSceneIndex);
            Image btImage = btobj.GetComponent<Image>();
            Text priceText = UnityHelper.FindTheChildNode(btobj, "price").GetComponent<Text>();
            // The price text is rewritten on every call. The sprite becomes shop_nobuy when the
            // price is above the coins, and shop_item_bt otherwise.
            priceText.text = price.GetShowPrice();
            if (price > coins)
            {
                if (btImage.sprite.name != "shop_nobuy")
                {
                    btImage.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "shop_nobuy", false, true, false);
                }
            }
            else if (btImage.sprite.name != "shop_item_bt")
            {
                btImage.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "shop_item_bt", false, true, false);
            }
            // The guide hand is created from here, so it appears once the LV_2 button is shown as
            // buyable.
            CreateGuideToBuy(btobj);
        }
    }

    /// <summary>
    /// Only cached entries are refreshed; slots not built yet get the current state when first
    /// shown.
    /// </summary>
    public void CheckAllItem()
    {
        foreach (KeyValuePair<int, ShopItem> pair in _itemCatch)
        {
            CheckItemState(pair.Value.itemObj, pair.Value.logicIndex);
        }
    }
}
