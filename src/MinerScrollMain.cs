/*
 * Builds a scrolling list of miner entries on the ScrollContent component of the same object.
 * Start fills an index-to-type table with ItemSort, then gives ScrollContent a per-cell callback
 * and a row prefab. The callback builds each entry's UI object once per data index and reuses it
 * afterwards. CheckItemLock and SetProgress fill a new entry either as a locked placeholder or
 * with its sprite, name and four stat bars read from MergeGlobalData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameFrameWork;
using UnityEngine.UI;
using MergeLogic;
using DG.Tweening;
using GameProject;

public class MinerScrollMain:MonoBehaviour
{
    private ScrollContent _scrollContent;
    private GameObject _itemObjTmp;

    /// <summary>
    /// Maps a gap-free display index (0, 1, 2...) to the entry type shown at that position; only
    /// ItemSort fills it.
    /// </summary>
    private Dictionary<int,ShopItemType> _itemType = new Dictionary<int, ShopItemType>();
    /// <summary>
    /// Built entry objects keyed by display index, so a cell that scrolls back into view reuses its
    /// object instead of instantiating a new one.
    /// </summary>
    private Dictionary<int,ShopItem> _itemCatch = new Dictionary<int, ShopItem>();
    /// <summary>
    /// Cell size is used only to place an entry at half the cell: (1050 * 0.5, -334 * 0.5) gives
    /// local position (525, -167).
    /// </summary>
    private float _itemCellWidth = 1050;
    private float _itemCellHeight =-334;
    /// <summary>
    /// ItemSort overwrites this with the number of shown entries before InitContent reads it.
    /// </summary>
    private int  _itemCount=5;

	// Use this for initialization
	void Start () 
    {
        _itemObjTmp = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "mineritem", false, true);
        // ItemSort must run before InitContent, so that _itemCount holds the real count and
        // _itemType has every index the callback can be asked for.
        ItemSort();

        _scrollContent = gameObject.GetComponent<ScrollContent>();
        _scrollContent.OnInitializeItem = onInitializeItem;
        _scrollContent.ItemPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "mineritemroot", false, true);           //itemPrefab 你的每一条内容的UI prefab
        _scrollContent.InitContent(_itemCount, 0);
    }
    private void Update()
    {
    }

    /// <summary>
    /// 把类型做排序
    /// </summary>
    private void ItemSort() 
    {
        List<ShopItemType> items = new List<ShopItemType> ();
        items.Add (new ShopItemType(1, 1, 0));
        items.Add (new ShopItemType(1, 2, 0));
        items.Add (new ShopItemType(1, 3, 0));
        items.Add (new ShopItemType(1, 4, 0));
        items.Add (new ShopItemType(1, 5, 0));
        items.Add (new ShopItemType(1, 6, 0));
        items.Add (new ShopItemType(1, 7, 0));
        items.Add (new ShopItemType(1, 8, 0));
        items.Add (new ShopItemType(1, 9, 0));
        items.Add (new ShopItemType(1, 10, 0));
        items.Add (new ShopItemType(1, 11, 0));
        items.Add (new ShopItemType(1, 12, 0));
        items.Add (new ShopItemType(1, 13, 0));
        items.Add (new ShopItemType(1, 14, 0));
        items.Add (new ShopItemType(1, 15, 0));
        items.Add (new ShopItemType(1, 16, 0));

        // Only entries whose ifshow is true are copied, and they are renumbered without gaps: if
        // the second and fifth of the sixteen were the only ones shown, they would get keys 0 and
        // 1.
        int index = 0;
        for (int i = 0; i < items.Count; i++) {
            if (items[i].ifshow) {
                _itemType.Add(index,new ShopItemType(items[i].type, items[i].logicIndex, index,true));
                index++;
            }
        }
        _itemCount = _itemType.Count;
    }

    private void onInitializeItem(ScrollItem item, int dataIndex)
    {
        // A recycled cell may still hold another index's entry object, so it is hidden rather than
        // destroyed, because _itemCatch keeps it for later reuse.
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
            // Type 1 entries are instantiated from the mineritem template, cached, and given their
            // texts, lock state and bars here, which happens only when the object is first built.
            if ((byte)itemType.type == 1)
            {
                item.CurItem = Instantiate(_itemObjTmp);
                _itemCatch.Add(dataIndex, new ShopItem(itemType.logicIndex, item.CurItem));
                item.CurItem.name = "item_" + itemType.logicIndex;
                Text lvText = UnityHelper.FindTheChildNode(item.CurItem,"lvstr").GetComponent<Text>();
                lvText.text = itemType.logicIndex.ToString();
                CheckItemLock(item.CurItem, itemType.logicIndex);
                UnityHelper.FindTheChildNode(item.CurItem, "speedtile").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_speed");
                UnityHelper.FindTheChildNode(item.CurItem, "miningtile").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_mining");
                UnityHelper.FindTheChildNode(item.CurItem, "transporttitle").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_transport");
                UnityHelper.FindTheChildNode(item.CurItem, "valuetitle").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("new_miner_earning");
            }
        }
        // Every shown entry is reparented to the cell, reset to unit scale and placed at half the
        // cell size before it is activated.
        item.CurItem.transform.SetParent(item.gameObject.transform);
        item.CurItem.transform.localScale = new Vector3(1, 1, 1);
        item.CurItem.transform.localPosition = new Vector3(_itemCellWidth * 0.5f, _itemCellHeight * 0.5f, 0);
        item.CurItem.SetActive(true);
    }
    private void OnDestroy()
    {
    }

    /// <summary>
    /// 判断是否解锁
    /// </summary>
    /// <param name="itemRoot">Item root.</param>
    /// <param name="type">Type.</param>
    /// <param name="unlock">Unlock.</param>
    private void CheckItemLock(GameObject itemRoot, int type, bool unlock = false) 
    {
        Image rolePic = UnityHelper.FindTheChildNode(itemRoot, "roleicon").gameObject.GetComponent<Image>();
        Transform speedProgress = UnityHelper.FindTheChildNode(itemRoot, "speedprog");
        Transform miningProgress = UnityHelper.FindTheChildNode(itemRoot, "miningprog");
        Transform transpotProgress = UnityHelper.FindTheChildNode(itemRoot, "transportprog");
        Transform valueProgress = UnityHelper.FindTheChildNode(itemRoot, "valueprog");
        // An entry counts as locked while GetNewItenIndex(0) is below its type number; for
        // example, a returned value of 5 leaves types 6 to 16 locked.
        if (MergeGlobalData.GetInstance().GetNewItenIndex(0) < type) 
        {
            // Locked entries get a per-type lock sprite, hidden fill bars and "???" as their name;
            // types 15 and 10 use a smaller scale than the rest.
            Sprite lockSprite = ResourcesMgr.GetInstance().LoadSpResource("merge_worker_tex", "shop_role_item", "shop_lock_role_" + type.ToString(), false, true);
            rolePic.sprite = lockSprite;
            rolePic.SetNativeSize();
                if (type == 15 || type == 10) 
                {
                    rolePic.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
                } 
                else 
                {
                    rolePic.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
            speedProgress.Find("cur1").gameObject.SetActive(false);
            miningProgress.Find("cur1").gameObject.SetActive(false);
            transpotProgress.Find("cur1").gameObject.SetActive(false);
            valueProgress.Find("cur1").gameObject.SetActive(false);

            UnityHelper.FindTheChildNode(itemRoot, "name").gameObject.GetComponent<Text>().text = "???";
        } 
        else 
        {
            // Unlocked entries show the role sprite and the name from MergeGlobalData, plus four
            // bars filled from property indices 4 to 7 in the order speed, mining, transport,
            // value.
            Sprite roleSprite = MergeGlobalData.GetInstance().GetShopRoleItem(type);

            rolePic.sprite = roleSprite;
            rolePic.SetNativeSize();

            if (type == 10)
            {
                rolePic.gameObject.transform.localScale = Vector3.one * 0.95f;
            }
            else 
                rolePic.gameObject.transform.localScale = Vector3.one;

            SetProgress(type, 4, speedProgress.gameObject);
            SetProgress(type, 5, miningProgress.gameObject);
            SetProgress(type, 6, transpotProgress.gameObject);
            SetProgress(type, 7, valueProgress.gameObject);
            UnityHelper.FindTheChildNode(itemRoot, "name").gameObject.GetComponent<Text>().text = MergeGlobalData.GetInstance().GetItemShowName(type);
        }
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    /// <param name="roleType">Role type.</param>
    /// <param name="index">Index.</param>
    /// <param name="progress">Progress.</param>
    private void SetProgress(int roleType, int index, GameObject progress) 
    {
        // The property is read for the current scene and role type, and Unity clamps an Image fill
        // amount to 0..1, so a value of 0.4 fills 40% of the cur1 bar.
        float prg = MergeGlobalData.GetInstance().GetRoleProperty(MergeGlobalData.GetInstance().CurSceneIndex, (GameDef.MergeItemType)roleType, index);

        UnityHelper.FindTheChildNode(progress, "cur1").gameObject.GetComponent<Image>().fillAmount = prg;
    }
}
