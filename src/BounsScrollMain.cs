/*
 * Runs a scrolling list of bonus upgrade cards in a shop. Start builds the list of visible
 * entries. It then gives the scroll view a callback that creates or reuses a card for each data
 * index, and finally shows a tapping-hand hint on the first card. Tapping a card's AddItem button
 * reads the bonus type back from the card's name, spends diamonds through MergeGlobalData and
 * raises that bonus's level. It then broadcasts a message for that bonus and redraws the card text
 * and every built card's button sprite. AddTile and GroundLv count purchases of Bonus_5 and
 * Bonus_6 until ResetInfo clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFrameWork;
using UnityEngine.UI;
using System;
using DG.Tweening;
using MergeLogic;
using GameProject;

public class BounsScrollMain : MonoBehaviour
{

    ScrollContent _scrollContent;
    /// <summary>
    /// Cell size is used only to centre each card in its scroll cell: the card is placed at half of
    /// each, 424.5 by -167, and the negative height puts the offset below the cell origin.
    /// </summary>
    float _itemCellWidth = 849;
    float _itemCellHeight = -334;
    /// <summary>
    /// Starting value only; ItemSort overwrites it with the number of visible entries before
    /// InitContent reads it.
    /// </summary>
    int _itemCount = 7;
    /// <summary>
    /// Maps a compacted display index (0-based, no gaps) to its entry; filled once by ItemSort.
    /// </summary>
    Dictionary<int, ShopItemType> _itemType;
    /// <summary>
    /// Holds cards already instantiated, keyed by display index, so a cell shown again reuses its
    /// card instead of building a new one; CheckCanBuyItem and the guide hint also read it.
    /// </summary>
    Dictionary<int, ShopItem> _itemCatch;

    GameObject _itemObjTmp;

    /// <summary>
    /// Kind of entry; only Normal gets a card built in onInitializeItem, and NULL takes the next
    /// value, 3.
    /// </summary>
    enum BounsItemType : byte
    {
        Normal = 1,
        VideoBonus=2,
        NULL,
    };
    /// <summary>
    /// Incremented on each successful Bonus_5 and Bonus_6 purchase respectively; ResetInfo sets
    /// both back to zero.
    /// </summary>
    public int AddTile = 0;
    public int GroundLv = 0;
    // Use this for initialization
    void Start()
    {
        _itemType = new Dictionary<int, ShopItemType>();
        _itemCatch = new Dictionary<int, ShopItem>();
        // Card template cloned for each Normal entry; the scroll view gets a different prefab as
        // the cell root below.
        _itemObjTmp = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "shopbonusitem", false, true);
        // Must run before InitContent so that _itemType and _itemCount are ready when cells ask
        // for data.
        ItemSort();

        _scrollContent = gameObject.GetComponent<ScrollContent>();
        _scrollContent.ItemPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "shopbonusroot", false, true);
        _scrollContent.OnInitializeItem = onInitializeItem;
        _scrollContent.InitContent(_itemCount);
        // Runs after InitContent and parents the hint to _itemCatch[0], so display index 0 must
        // already be built; a missing key would throw KeyNotFoundException.
        CreateGuideToClickFreeIsLand();
    }


    // Update is called once per frame
    void Update()
    {
    }

    void ItemSort()
    {
        // Display order; the fourth argument decides inclusion. The VideoBonus entry is false, so
        // the seven Normal entries become indexes 0 to 6, with Bonus_6 at index 0.
        List<ShopItemType> typeItem = new List<ShopItemType>(){
            new ShopItemType((int)BounsItemType.VideoBonus,(int)GameDef.BonusType.Bonus_1, 0, false, MergeDef.IAP_ITEM_ID.NULL),
            new ShopItemType((int)BounsItemType.Normal,(int)GameDef.BonusType.Bonus_6, 0, true, MergeDef.IAP_ITEM_ID.NULL),
            new ShopItemType((int)BounsItemType.Normal,(int)GameDef.BonusType.Bonus_2, 0, true, MergeDef.IAP_ITEM_ID.NULL),
            new ShopItemType((int)BounsItemType.Normal,(int)GameDef.BonusType.Bonus_3, 0, true, MergeDef.IAP_ITEM_ID.NULL),
            new ShopItemType((int)BounsItemType.Normal,(int)GameDef.BonusType.Bonus_4, 0, true, MergeDef.IAP_ITEM_ID.NULL),
            new ShopItemType((int)BounsItemType.Normal,(int)GameDef.BonusType.Bonus_5, 0, true, MergeDef.IAP_ITEM_ID.NULL),
            new ShopItemType((int)BounsItemType.Normal,(int)GameDef.BonusType.Bonus_7, 0, true, MergeDef.IAP_ITEM_ID.NULL),
            new ShopItemType((int)BounsItemType.Normal,(int)GameDef.BonusType.Bonus_8, 0, true, MergeDef.IAP_ITEM_ID.NULL)     
        
        };
        // index counts only shown entries, so hidden ones leave no gap in the keys.
        int index = 0;
        for (int i = 0; i < typeItem.Count; i++)
        {
            if (typeItem[i].ifshow)
            {
                // The new entry records its compacted index as the third argument.
                _itemType.Add(index, new ShopItemType(typeItem[i].type, typeItem[i].logicIndex, index, true, MergeDef.IAP_ITEM_ID.NULL));
                index++;
            }
        }
        _itemCount = _itemType.Count;
    }

    void onInitializeItem(ScrollItem item, int dataIndex)
    {
        // The cell may still hold the card of another data index; hide it, since it stays in
        // _itemCatch and may be reattached to another cell.
        if (item.CurItem)
        {
            item.CurItem.SetActive(false);
        }


        // Cached cards already have their icon and texts set; only parenting, placement and the
        // click handler below are applied again.
        if (_itemCatch.ContainsKey(dataIndex))
        {
            item.CurItem = _itemCatch[dataIndex].itemObj;
        }
        else
        {
            ShopItemType shopInfo = _itemType[dataIndex];
            if (shopInfo.type == (int)BounsItemType.Normal)
            {
                item.CurItem = GameObject.Instantiate(_itemObjTmp);
                _itemCatch.Add(dataIndex, new ShopItem(shopInfo.logicIndex, item.CurItem));
                // The name carries the bonus type after the underscore, which AddItemNewFunc
                // parses back from the button's parent; for example, item_4 gives type 4.
                item.CurItem.name = "item_" + shopInfo.logicIndex;
                SetBuyBtState(item.CurItem, shopInfo.logicIndex);

            }
            else if (shopInfo.type == (int)BounsItemType.VideoBonus)
            {
                //do nothing
            }
            // The icon is scaled by 1.3 and then sized to its sprite, whose name is built from the
            // bonus type, such as shop_bonus_item_4 for type 4.
            GameObject icon = GameFrameWork.UnityHelper.FindTheChildNode(item.CurItem, "icon").gameObject;
            icon.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            Image iconImage = icon.GetComponent<Image>();
            iconImage.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "shop_bonus_item_" + shopInfo.logicIndex);
            iconImage.SetNativeSize();
            RefreshItemStr(item.CurItem, shopInfo.logicIndex);
        }

        // Reparent into the cell and centre the card using half the cell size.
        item.CurItem.transform.SetParent(item.gameObject.transform);
        item.CurItem.transform.localScale = new Vector3(1f, 1f, 1f);
        item.CurItem.transform.localPosition = new Vector3(_itemCellWidth / 2, _itemCellHeight / 2, 0);
        item.CurItem.SetActive(true);

        Transform bt = GameFrameWork.UnityHelper.FindTheChildNode(item.CurItem, "AddItem");
        // The handler reads the bonus type from this button's parent, so AddItem must stay a
        // direct child of the card root.
        GameFrameWork.EventTriggerListener.Get(bt.gameObject).onClick = AddItemNewFunc;
        GameFrameWork.EventTriggerListener.Get(bt.gameObject).SetBtObj(bt.gameObject);
    }

    void AddItemNewFunc(GameObject obj)
    {
        // Expects a parent name of the form item_<type>; int.Parse and the cast undo the (int)
        // cast made in ItemSort, so item_5 becomes Bonus_5.
        string[] objName = obj.transform.parent.name.Split('_');
        int type = int.Parse(objName[1]);
        GameDef.BonusType bonType = (GameDef.BonusType)type;
        // Only Bonus_2 and later enum values can be bought here; taps on earlier ones do nothing.
        if (bonType >= GameDef.BonusType.Bonus_2)
        {
            // While the new-player guide is active, taps are ignored until its step reaches 20.
            if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
            {
                if (MergeGlobalData.GetInstance().GetNewPlayerGuide() < 20)
                {
                    return;
                }
            }
            // Despite the names, price holds the player's diamond balance and des holds the cost;
            // for example, 120 and 50 pass the check and 70 is saved below.
            int price = MergeGlobalData.GetInstance().GetPlayDiamond();
            int des = MergeGlobalData.GetInstance().GetBonusPrice(bonType);
            if (price >= des)
            {
                // Diamonds are deducted only when SaveBonus returns true, so a refused upgrade
                // keeps the balance unchanged.
                if (MergeGlobalData.GetInstance().SaveBonus(bonType, "null"))
                {

                    switch (bonType)
                    {

                        case GameProject.GameDef.BonusType.Bonus_2:
                            Messenger.Broadcast(MergeMsg.MSG_BONUS_UNLOCK_TYPE_2);
                            break;
                        case GameProject.GameDef.BonusType.Bonus_3:
                            Messenger.Broadcast(MergeMsg.MSG_BONUS_UNLOCK_TYPE_3);
                            break;
                        case GameProject.GameDef.BonusType.Bonus_4:
                            Messenger.Broadcast(MergeMsg.MSG_BONUS_UNLOCK_TYPE_4);
                            break;
                        case GameProject.GameDef.BonusType.Bonus_5:
                            AddTile++;
                            Messenger.Broadcast(MergeMsg.MSG_BONUS_UNLOCK_TILE_LOGIC);
                            break;
                        // Bonus_6 is display index 0, the card the hint hand sits on. Buying it
                        // stops the looping tween, destroys the hand and stores id_34 so
                        // CreateGuideToClickFreeIsLand will not rebuild it.
                        case GameProject.GameDef.BonusType.Bonus_6:
                            GroundLv++;
                            if (_guideHand != null)
                            {
                                _guideHandTween.Kill();
                                GameObject.Destroy(_guideHand);
                                GameFrameWork.UserFileData.GetInstance().SetBoolForKey("id_34", true);
                            }
                            break;
                        case GameProject.GameDef.BonusType.Bonus_7:
                            Messenger.Broadcast(MergeMsg.MSG_BONUS_UNLOCK_TYPE_7);
                            break;
                        case GameProject.GameDef.BonusType.Bonus_8:
                            Messenger.Broadcast(MergeMsg.MSG_BONUS_UNLOCK_TYPE_8);
                            break;
                        default:
                            break;
                    }
                    MergeGlobalData.GetInstance().SavePlayDiamond(price - des);
                    // Redraws this card with the new level's data; CheckCanBuyItem then refreshes
                    // every built card's button because the balance changed.
                    RefreshItemStr(obj.transform.parent.gameObject, type);
                    CheckCanBuyItem();
                    Messenger.Broadcast(MergeMsg.MSG_REFRESH_COINS);
                    Messenger.Broadcast(MergeMsg.MSG_REFRESH_BONUS_TO_OUTPUT);
                    Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Buy_01, 1);

                    // Read after SaveBonus, so the analytics event uses the name of the level just
                    // reached, with spaces turned into underscores.
                    string levelName = MergeGlobalData.GetInstance().GetBonusLeveld(bonType);
                    string name = MergeGlobalData.GetInstance()._bonusInfoConfig[levelName].GetValue("Name");
                    string showName = LauguageMgr.GetInstance().ShowText(name);
                    showName = showName.Replace(" ", "_");
                    MySdkTool.GetInstance().MyFireBaseEvent(showName);
                    MySdkTool.GetInstance().MyTGAEvent(showName, null, null);
                }
            }
            else
            {
                // Not enough diamonds: open the gem shortage panel and play the lack-of-props
                // sound.
                UIManager.GetInstance().ShowUIForms("NomoreGemsLayer", "merge_ui_1");
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1);
            }

        }


    }

    /// <summary>
    /// Fills a card's texts from the config row of the bonus's current level, as returned by
    /// GetBonusLeveld.
    /// </summary>
    void RefreshItemStr(GameObject itemRoot, int type)
    {
        GameDef.BonusType bonType = (GameDef.BonusType)type;
        string levelName = MergeGlobalData.GetInstance().GetBonusLeveld(bonType);
        string name = MergeGlobalData.GetInstance()._bonusInfoConfig[levelName].GetValue("Name");
        UnityHelper.FindTheChildNode(itemRoot, "name").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText(name);

        GameObject type1Tip = UnityHelper.FindTheChildNode(itemRoot, "up").gameObject;

        string description = LauguageMgr.GetInstance().ShowText(MergeGlobalData.GetInstance()._bonusInfoConfig[levelName].GetValue("Des"));


        // Bonus_1 only gets its name set; the level, description, next-level and price texts are
        // left untouched.
        if (bonType != GameDef.BonusType.Bonus_1)
        {
            UnityHelper.FindTheChildNode(itemRoot, "lvstr").gameObject.GetComponent<Text>().text = "LV " + MergeGlobalData.GetInstance()._bonusInfoConfig[levelName].GetValue("Level") + "/5";

            GameObject nextStr = UnityHelper.FindTheChildNode(itemRoot, "next").gameObject;
            GameObject priceObj = UnityHelper.FindTheChildNode(itemRoot, "price").gameObject;
            type1Tip.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bonus_item_upgrade");
            // Bonus_7 values are shown as reductions and all others as increases.
            string sign = string.Empty;
            if (bonType == GameDef.BonusType.Bonus_7)
            {
                sign = "-";
            }
            else
            {
                sign = "+";
            }
            UnityHelper.FindTheChildNode(itemRoot, "des").gameObject.GetComponent<Text>().text = string.Format(description, sign + MergeGlobalData.GetInstance()._bonusInfoConfig[levelName].GetValue("Cur"));

            string next = MergeGlobalData.GetInstance()._bonusInfoConfig[levelName].GetValue("Next");

            // A Next of 10000 is handled as the top level: the next and price texts are hidden and
            // the centred tip shows the max text.
            if (next == "10000")
            {
                nextStr.SetActive(false);
                priceObj.SetActive(false);
                type1Tip.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bonus_item_max");
                type1Tip.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                string nextFormat = LauguageMgr.GetInstance().ShowText("bonus_item_nextlevel");
                // Bonus_5 shows its next value as a plain number and the others as a percentage;
                // for example, Next 15 gives +15% for Bonus_2 and +15 for Bonus_5.
                if (bonType != GameDef.BonusType.Bonus_5)
                {
                    next += "%";
                }

                nextStr.GetComponent<Text>().text = string.Format(nextFormat, sign + next);
                int pric = MergeGlobalData.GetInstance().GetBonusPrice(bonType);

                // A zero price hides the price text and shows the free label, centred, in the tip.
                if (pric == 0)
                {
                    priceObj.SetActive(false);
                    type1Tip.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_free");
                    type1Tip.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    priceObj.SetActive(true);
                    priceObj.GetComponent<Text>().text = pric.ToString();
                }


            }
        }

    }

    /// <summary>
    /// Clears the purchase counters; nothing in this component calls it.
    /// </summary>
    public void ResetInfo()
    {
        AddTile = 0;
        GroundLv = 0;
    }

    /// <summary>
    /// Chooses the disabled or normal buy sprite by comparing the balance with the next level's
    /// price, and reloads the sprite only when its name differs.
    /// </summary>
    void SetBuyBtState(GameObject btroot, int bonusType)
    {
        int curCoins = MergeGlobalData.GetInstance().GetPlayDiamond();
        int nextCoin = MergeGlobalData.GetInstance().GetBonusPrice((GameDef.BonusType)bonusType);
        Image btImage = UnityHelper.FindTheChildNode(btroot, "AddItem").gameObject.GetComponent<Image>();
        if (curCoins < nextCoin)
        {
            if (btImage.sprite.name != "shop_nobuy")
            {
                btImage.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "shop_nobuy");
            }
        }
        else
        {
            if (btImage.sprite.name != "shop_item_bt")
            {
                btImage.sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "shop_item_bt");
            }
        }
    }
    /// <summary>
    /// Reapplies the button state to every built card above Bonus_1; cards not built yet get theirs
    /// when first created.
    /// </summary>
    void CheckCanBuyItem()
    {
        foreach (KeyValuePair<int, ShopItem> kp in _itemCatch)
        {

            GameDef.BonusType bonType = (GameDef.BonusType)kp.Value.logicIndex;
            if (bonType > GameDef.BonusType.Bonus_1)
            {
                SetBuyBtState(kp.Value.itemObj, kp.Value.logicIndex);
            }
        }
    }

    /// <summary>
    /// Public entry point that refreshes the buttons and tries the hint again, which does nothing
    /// if the hint exists or id_34 is set.
    /// </summary>
    public void CheckState()
    {
        CheckCanBuyItem();
        CreateGuideToClickFreeIsLand();
    }

    GameObject _guideHand = null;
    Sequence _guideHandTween;
    /// <summary>
    /// Builds the looping tap hint once, unless the stored key id_34 marks it as dismissed or a
    /// hint already exists.
    /// </summary>
    void CreateGuideToClickFreeIsLand()
    {
        if (GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_34", false))
        {
            return;
        }
        if (_guideHand != null)
        {
            return;
        }
        GameObject helpHandObj = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand_1", false, true);
        _guideHand = GameObject.Instantiate(helpHandObj);
        _guideHand.transform.SetParent(_itemCatch[0].itemObj.transform);
        _guideHand.transform.localPosition = new Vector3(355f, -60f, -1000);
        _guideHand.transform.localScale = Vector3.one * 0.8f;
        // Swaps the click_1 and click_2 sprites every 0.5 s; SetLoops(-1) repeats the sequence
        // until AddItemNewFunc kills it.
        _guideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
        {
            _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1");
        }).AppendInterval(0.5f).AppendCallback(
            () =>
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2");
            }
            ).SetLoops(-1);
    }
}
