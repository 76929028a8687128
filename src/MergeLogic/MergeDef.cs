/*
 * Holds one shared set of settings for the merge board: screen and layout sizes, depth constants,
 * board and timing limits, store item ids and default prices, state enums, and the string keys for
 * saved player data, config tables and property names. GetInstance creates the single instance on
 * first call. Init must then run once to shrink the scalable sizes on tall screens and to fill the
 * two tile colors that GetTileBg picks between. Most values are constants or plain fields; Init
 * changes the scalable vectors and IsFuLLScreen in place.
 */
using System.Collections.Generic;
using UnityEngine;
using GameProject;

namespace MergeLogic
{
    public class MergeDef
    {
        /// <summary>
        /// Reference resolution the layout is laid out for; VisibleWidth maps the real screen onto
        /// its height.
        /// </summary>
        public const float ResolutionWidth = 1080f;
        public const float ResolutionHeight = 1920f;
        /// <summary>
        /// Set once when the class's statics initialize: the screen width measured in units where
        /// the screen height counts as 1920. Example: a 1080 × 2340 screen gives 2340 / 1920 =
        /// 1.21875, and 1080 / 1.21875 ≈ 886. Later changes to the screen size are not picked up.
        /// </summary>
        public static float VisibleWidth = Screen.width / (Screen.height / ResolutionHeight);
        public static Vector2 TileDis = new Vector2(6f, 6f);
        /// <summary>
        /// Maps item ids to store product id strings. Only the listed ids have entries, so indexing
        /// with another value, such as a _DEF id or IAP_STARTER_200_700, throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<IAP_ITEM_ID, string> IapPurchaseId = new Dictionary<IAP_ITEM_ID, string>
        {
            {IAP_ITEM_ID.IAP_NEWPLAYER_400_1500,"com.fentaria.happyminers.mergegame.start"},
	        {IAP_ITEM_ID.IAP_250,"com.fentaria.happyminers.mergegame.2hgems" },
            {IAP_ITEM_ID.IAP_400,"com.fentaria.happyminers.mergegame.4hgems" },
            {IAP_ITEM_ID.IAP_700,"com.fentaria.happyminers.mergegame.7hgems" },
            {IAP_ITEM_ID.IAP_1500,"com.fentaria.happyminers.mergegame.1kgems" },
            {IAP_ITEM_ID.IAP_3300,"com.fentaria.happyminers.mergegame.3kgems" },
            {IAP_ITEM_ID.IAP_ADVANCED_700_1500,"iap.advanced" },
            {IAP_ITEM_ID.IAP_NOADS,"iap.noads" },
            {IAP_ITEM_ID.IAP_MOBILIZE_FOREVER,"iap.mobilize" },
            {IAP_ITEM_ID.IAP_NEWPLAYER_OFF,"iap.newplayer_off" },
        };
        /// <summary>
        /// Default prices for the six listed items only; the other ids have no entry.
        /// </summary>
        public Dictionary<IAP_ITEM_ID, float> IapPurchaseDefPrice = new Dictionary<IAP_ITEM_ID, float>
        {
            {IAP_ITEM_ID.IAP_NEWPLAYER_400_1500,4.99f},
	        { IAP_ITEM_ID.IAP_250,1.99f},
            { IAP_ITEM_ID.IAP_400,2.99f},
            { IAP_ITEM_ID.IAP_700,4.99f},
            { IAP_ITEM_ID.IAP_1500,9.99f},
            { IAP_ITEM_ID.IAP_3300,19.99f},
        };
        /// <summary>
        /// Starts empty, and nothing in this class adds to it.
        /// </summary>
        public Dictionary<IAP_ITEM_ID, string> IapPurchasePrice = new Dictionary<IAP_ITEM_ID, string>();
        public Vector2 TileItemSize = new Vector2(205f, 212f);
        /// <summary>
        /// Backed by byte, so every value must stay within 0 to 255.
        /// </summary>
        public enum IAP_ITEM_ID : byte
        {
            NULL = 0,
            IAP_NEWPLAYER_400_1500 = 1,
            IAP_ADVANCED_700_1500 = 2,
            IAP_NOADS = 3,
            IAP_MOBILIZE_FOREVER = 4,
            IAP_250 = 5,
            IAP_400 = 6,
            IAP_700 = 7,
            IAP_1500 = 8,
            IAP_3300 = 9,
            IAP_NEWPLAYER_400_1500_DEF = 10,
            IAP_ADVANCED_700_1500_DEF = 11,
            IAP_NOADS1oo = 12,
            IAP_NOADS_adv = 13,
            IAP_NEWPLAYER_OFF = 14,
            IAP_STARTER_200_700 = 15,
        }

        public enum MergePlayState : byte
        {
            NULL = 0,
            INIT = 1,
            RUN = 2,
            UNLOCK_TILE = 3,
        }

        /// <summary>
        /// NULL takes the next value, 2.
        /// </summary>
        public enum WorkerItemType : byte
        {
            WORKER = 1,
            NULL,
        }

        /// <summary>
        /// New-player guide steps; each value is its step number, as saved under "id_14".
        /// </summary>
        public enum MergeTutorialState
        {
            T_1_MERGE_WITHBTCLICK = 1,
            T_2_MERGE_WITHBTCLICK2 = 2,
            T_3_DRAG_MERGE = 3,
            T_4 = 4,
            T_5 = 5,
            T_6 = 6,
            T_7_CLICK2 = 7,
            T_8 = 8,
            T_11 = 11,
            T_12 = 12,
            T_13 = 13,
            T_14 = 14,
            T_15 = 15,
            T_16 = 16,
            T_17 = 17,
            T_18 = 18,
            T_19 = 19,
            T_20 = 20,
            T_22 = 22,
            T_23 = 23,
            T_24 = 24,
            T_25 = 25,
            T_26 = 26,
        }

        /// <summary>
        /// The box kinds of MergeBaseItem.SetItemBoxType.
        /// </summary>
        public enum MergeItemBoxType
        {
            NORMAL = 0,
            SHOP = 1,
        }

        /// <summary>
        /// MergeMaxItem is an enum member, so code needs a cast to use it as the number 16.
        /// </summary>
        public enum MergeGlobalConst
        {
            MergeMaxItem = 16,
        }

        public const int MapRowMax = 5;
        public const int MapRowSizeMax = 5;

        public Vector2 BaseItemSize = new Vector2(205f, 212f);
        public const float ShowGameViewPortY = 0.6f;
        public const string ItemShadow = "_shadow";
        public Vector3 StageBgScale = new Vector3(1f, 1f, 1f);
        public Vector3 ItemScale = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// Depth layers in z: TitlePosZ 0, ItemPosZ -100, BoxShowPosZ -200, DragItemPosZ -250 and
        /// BoxBoomPosZ -300, each further toward negative z than the one before.
        /// </summary>
        public const int TitlePosZ = 0;
        public const float ItemPosZ = -100f;
        public const float BoxShowPosZ = -200f;
        public const float DragItemPosZ = -250f;
        public const float BoxBoomPosZ = -300f;

        /// <summary>
        /// MaxMapRow 4 × MaxMapCol 5 also comes to 20.
        /// </summary>
        public const int MaxTileCount = 20;
        public const int MinTileCount = 4;
        public const int MaxPlayerLevel = 50;
        public const int MaxMergeScene = 1;
        public const string RoleItemName = "role";
        public const string BoxItemName = "box";
        public const string BoxboomParticle = "BoxboomParticle";
        public const string BoxboomParticleShop = "BoxboomParticleShop";
        public const string RoleShowParticle = "RoleShowParticle";
        public const string BoxItem_Normal = "merge_box_normal";
        public const string BoxItem_Shop = "merge_box_shop";
        List<Color> _tileBgColor = new List<Color>();
        /// <summary>
        /// The single shared instance, created lazily; the private constructor keeps other code
        /// from making a second one.
        /// </summary>
        static MergeDef _Instance = null;
        private MergeDef()
        {
        }
        /// <summary>
        /// Creates the instance on first call and returns that same one afterwards; it does not
        /// call Init.
        /// </summary>
        public static MergeDef GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new MergeDef();
            }
            return _Instance;
        }
        /// <summary>
        /// Must run before GetTileBg, which indexes the two colors added here. A second call would
        /// scale the sizes by 0.8 again and add two more colors after the first two.
        /// </summary>
        public void Init()
        {
            // Multiplying by 1f forces float division. A 1080 × 2340 screen gives about 2.17 and
            // takes the smaller sizes; a 1080 × 1920 screen gives about 1.78 and does not.
            if (Screen.height * 1f / Screen.width >= 2f)
            {
                // All four vectors shrink by the same 0.8, so 205 × 212 becomes 164 × 169.6.
                float rate = 0.8f;
                StageBgScale *= rate;
                ItemScale *= rate;
                BaseItemSize *= rate;
                TileItemSize *= rate;
                IsFuLLScreen = true;
            }

            // Index 0 is fully transparent and index 1 is black at 5% alpha; GetTileBg alternates
            // between them.
            _tileBgColor.Add(new Color(0, 0, 0, 0));
            _tileBgColor.Add(new Color(0, 0, 0, 0.05f));
        }

        /// <summary>
        /// Per-cell record of a board tile: its grid position, logic index, item state, world
        /// position and the scene objects drawn for it.
        /// </summary>
        public class MergeMapTile
        {
            public int MapIndex_x;
            public int MapIndex_y;
            public int LogicIndex;
            public MergeItemState ItemState;
            public Vector3 Pos;
            public GameObject Item;
            public GameObject ItemShadow;
            public GameObject TileBg;
            public GameObject ItemLv;
        };
        /// <summary>
        /// UPGRADE shares IDLE's value 11, so once stored the two cannot be told apart.
        /// </summary>
        public enum MergeItemState : byte
        {
            TILE_LOCK = 0,
            NO_ITEM = 10,
            IDLE = 11,
            WORK = 12,
            DRAG = 13,
            IDLE_SHOW = 14,
            IDLE_SHOW_QUCIK = 15,
            BOX_PRE_SHOP = 16,
            BOX_SHOW_NORMAL = 17,
            BOX_SHOW_SHOP = 18,
            BOX_IDLE = 19,
            BOX_IDLE_SHOP = 20,
            NULL = 21,
            // A tile saved mid-drag is stored as UPGRADE and loads back as its idle miner.
            UPGRADE = IDLE,
            // Upper bound of the saved states that MergePlay.CreateTile rebuilds.
            WORK_TO_IDEL = 22,
        };

        /// <summary>
        /// Builds a checkerboard in which both x parity and y parity flip the color. Without
        /// maxMap, y = 0 with x = 0 gives color 0, x = 1 gives color 1, and y = 1 with x = 0 gives
        /// color 1. With maxMap the row test is reversed, so the whole pattern shifts by one row.
        /// Negative odd coordinates leave a remainder of -1 and still count as odd.
        /// </summary>
        public Color GetTileBg(int x, int y, bool maxMap = false)
        {
            bool changeColor = false;
            if (maxMap)
            {
                if (y % 2 != 0)
                {
                    changeColor = true;
                }
            }
            else
            {
                if (y % 2 == 0)
                {
                    changeColor = true;
                }
            }

            if (changeColor)
            {
                if (x % 2 == 0)
                {
                    return _tileBgColor[0];
                }
                else
                {
                    return _tileBgColor[1];
                }
            }
            else
            {
                if (x % 2 == 0)
                {
                    return _tileBgColor[1];
                }
                else
                {
                    return _tileBgColor[0];
                }
            }
        }

        public const int MinMapRow = 3;
        public const int MaxMapRow = 4;
        public const int MinMapCol = 4;
        public const int MaxMapCol = 5;
        /// <summary>
        /// The width equals ResolutionWidth, so the board spans the full reference width.
        /// </summary>
        public static Vector2 MergeMapSize = new Vector2(1080f, 890f);
        /// <summary>
        /// Each Min/Max pair bounds a range, and in every pair the minimum is below the maximum.
        /// </summary>
        public const int MinPlayIdle_1 = 7;
        public const int MaxPlayIdle_1 = 12;
        public const int MinPlayIdle_2 = 9;
        public const int MaxPlayIdle_2 = 15;
        public const int MinBoxIdle = 5;
        public const int MaxBoxIdle = 11;
        public const float RandItemMaxTime = 30f;
        public const int VideoBonusMaxTime = 120;
        /// <summary>
        /// 86400 equals 24 × 60 × 60, which is one day if the value is counted in seconds.
        /// </summary>
        public const int PackMaxTime = 86400;
        /// <summary>
        /// The y component takes ItemPosZ's value, -100.
        /// </summary>
        public Vector3 GuideHandStartPos = new Vector3(100, MergeDef.ItemPosZ, -1000f);
        public Vector3 ItemBgLvSc = new Vector3(0.7f, 0.7f, 0.7f);
        /// <summary>
        /// Set true only by Init, on screens at least twice as tall as they are wide.
        /// </summary>
        public bool IsFuLLScreen = false;
        public readonly Vector3 FullScreenScale = new Vector3(0.85f, 0.85f, 0.85f);
        public const float RandItem_2_MinTime = 5f;
        public const float RandItem_2_MaxTime = 10f;

        public const float Output_Ratio = 15f;

        public const float Itemprice_Ratio = 12f;

        /// <summary>
        /// Each key is a distinct string of the form "id_N", running from "id_1" to "id_34".
        /// </summary>
        public const string IF_FIRST_IN = "id_1";
        public const string PLAYER_LEVEL = "id_2";
        public const string MAP_DATA = "id_3";
        public const string CUR_EXP = "id_4";
        public const string SHOP_ITEM_BUY_COUNT = "id_5";
        public const string BONUS_ITEM_INF = "id_6";
        public const string IF_GET_MAX_MAP = "id_7";
        public const string CUR_SHOW_ROLE_INDEX = "id_8";
        public const string PLAYER_COINS = "id_9";
        public const string PLAYER_DAIMONDS = "id_10";
        public const string IF_HAVE_SOUND = "id_11";
        public const string OFFLINE_START_TIME = "id_12";
        public const string VIDEO_BONUS_SEC_TIME = "id_13";
        public const string NEW_PLAYER_GUIDE = "id_14";
        public const string GUIDE_OPEN_DAIMON_BOX = "id_16";
        public const string GUIDE_OPEN_GOLD_BOX = "id_17";
        public const string GUIDE_OPEN_SILVER_BOX = "id_18";
        public const string IAP_NOADS = "id_19";
        public const string IAP_MOBILIZE = "id_20";
        public const string IAP_STARTER_PACK = "id_21";
        public const string IAP_ADVANCE_PACK = "id_22";
        public const string STARTER_PACK_SEC_TIME = "id_23";
        public const string ADVANCE_PACK_SEC_TIME = "id_24";
        public const string GUIDE_EVENT_INDEX_START = "id_25";
        public const string GUIDE_EVENT_INDEX_END = "id_26";
        public const string FIRST_LOGIN_TIME_SEC = "id_27";
        public const string FIRST_LOGIN_TIME_DATE = "id_28";
        public const string GUIDE_EVENT_CHEST_GUIDE_START = "id_29";
        public const string GUIDE_EVENT_CHEST_GUIDE_END = "id_30";
        public const string GUIDE_SHOP_TIP = "id_31";
        public const string TGA_PROP_FIRST = "id_32";
        public const string IF_HAVE_MUSIC = "id_33";
        public const string IF_HAVE_GET_FREE_ISLAND = "id_34";
        /// <summary>
        /// Ends with a slash, so appending a table name such as PlayerLevelConfig directly gives
        /// "Merge/PlayerLevel".
        /// </summary>
        public const string MergeConfig = "Merge/";
        /// <summary>
        /// Each table name is followed by the field-name constants that share its prefix.
        /// </summary>
        public const string PlayerLevelConfig = "PlayerLevel";
        public const string PlayerLevelConfig_TileCount = "TileCount";
        public const string PlayerLevelConfig_Exp = "Exp";
        public const string PlayerLevelConfig_CanBuyItem = "CanBuyItem";
        public const string PlayerLevelConfig_CanUnlockItem = "CanUnlockItem";
        public const string PlayerLevelConfig_LevelUpCoins = "LevelUpCoins";
        public const string ItemInfoConfig = "ItemInfo";
        public const string ItemInfoConfig_MergeExp = "MergeExp";
        public const string ItemInfoConfig_OutPut = "OutPut";
        public const string ItemInfoConfig_UpRatio = "UpRatio";
        public const string ItemInfoConfig_MoveRatio = "MoveRatio";
        public const string ItemInfoConfig_ProductionRatio = "ProductionRatio";
        public const string ItemInfoConfig_TransporRatio = "TransporRatio";
        public const string ItemInfoConfig_EarnRatio = "EarnRatio";
        public const string ItemInfoConfig_MoveDef = "MoveDef";
        public const string ItemInfoConfig_ProductionDef = "ProductionDef";
        public const string BonusInfoConfig = "BonusInfo";
        public const string BonusInfoConfig_NextLevel = "NextLevel";
        public const string BonusInfoConfig_Price = "Price";
        public const string BonusInfoConfig_Cur = "Cur";
        public const string BonusInfoConfig_Name = "Name";
        public const string BonusInfoConfig_Level = "Level";
        public const string BonusInfoConfig_Des = "Des";
        public const string BonusInfoConfig_Next = "Next";
        public const string GameConfig_GameVersion = "GameVersion";


        /// <summary>
        /// Plain property names that, unlike the keys above, do not use the "id_N" form.
        /// </summary>
        public const string TAG_PROPERTY_Purchase = "Purchase";
        public const string TAG_PROPERTY_Gem = "Gem";
        public const string TAG_PROPERTY_PurchaseTimes = "PurchaseTimes";
        public const string TAG_PROPERTY_MaxMiner = "MaxMiner";
        public const string TAG_PROPERTY_PlayerLV = "PlayerLV";
        public const string TAG_PROPERTY_BOOST_Video = "Boost_Video";
        public const string TAG_PROPERTY_BOOST_Diamond = "Boost_Diamond";
    }

}
