/*
 * Holds shared UI constants. The layer enum is compared against MergeGlobalData.CurLayerIndex, for
 * example by AdvancePackLayer. The path string names the resource group used when loading the coin
 * and diamond prefabs. The remaining strings name the UI forms.
 */
using UnityEngine;
using DG.Tweening;
public class GameUIDef  {
    /// <summary>
    /// Stored as a byte. GAME and MAINLAYER are aliases with value 0, so a check such as
    /// CurLayerIndex == GAME is true exactly when it equals MAIN.
    /// </summary>
    public enum UILAYERINDEX : byte
    {
        MAIN = 0,
        BOXLAYER = 1,
        OFFLINE = 2,
        REMOVETIP = 3,
        STORE = 4,
        SHOP = 5,
        SET = 6,
        LEVELUP = 7,
        NEWMINER = 8,
        BOOST = 9,
        GAME = MAIN,
        MAINLAYER = MAIN,
    }
    //UILAYER PATH
    public const string UILAYER_PATH_HOME = "merge_ui_1";
    public const string MERGE_PLAY = "mergeroot";

    //UIName
    public const string MERGE_MAIN_LAYER = "Gamemainlayer";
    public const string MERGE_SHOP_LAYER = "ShopLayer";
    public const string MERGE_STORE_LAYER = "StoreLayer";
    public const string MERGE_GAMEBOX_LAYER = "GameboxLayer";
    public const string MERGE_ROLEDETIAL_LAYER = "RoleDetialLayer";
    public const string MERGE_LEVELUP_LAYER = "LevelUpLayer";
    public const string MERGE_SET_LAYER = "SetLayer";
    public const string MERGE_BOTTOM_LAYER = "GameBottomLayer";
    public const string MERGE_REMOVE_ITEM_TIP_LAYER = "RemoveItemTipLayer";
    public const string MERGE_OFFLINE_REWARD_LAYER = "OffLineRewardLayer";
    public const string MERGE_MINER_LIST_LAYER = "MinerListLayer";
    public const string MERGE_ASK_CHEST_OPEN_LAYER= "AskChestOpenLayer";
    public const string MERGE_HIGHT_LIGHT_MASK_LAYER = "HighlightMaskLayer";
    public const string MERGE_HIGHT_LIGHT_MASK_FOR_SHOP_LAYER = "HighlightMaskForshopLayer";
    public const string MERGE_GUIDE_COIN_TIP_LAYER = "GuidecoinTip";
    public const string MERGE_GUIDE_SWIPE_SCENE_LAYER = "GuideSwipeScene";
    public const string MERGE_GUIDE_ROTATE_SCENE_LAYER = "GuideRotateScene";
    public const string MERGE_STARTER_PACK_LAYER = "StarterPackLayer";
    public const string MERGE_ADVANCE_PACK_LAYER = "AdvancePackLayer";
    public const string MERGE_CIRCLE_MASK_LAYER = "CircleMask";
    public const string MERGE_CIRCLE_MASK_FORSHOP_LAYER = "CircleMaskForShop";
    public const string MERGE_BOOST_LAYER = "BoostLayer";
    public const string MERGE_NOMOREGEMS_LAYER = "NomoreGemsLayer";
    public const string MERGE_EXIT_LAYER = "ExitLayer";
}
