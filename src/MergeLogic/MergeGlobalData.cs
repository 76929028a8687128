/*
 * Keeps the merge game's shared state in one lazily created instance. It holds per-scene player
 * level, experience, unlocked tile counts, shop purchase records and bonus levels, and reads and
 * writes them through UserFileData under short string keys. Init must run first: it loads the CSV
 * tables, restores saved progress, picks the map layouts and starts the timed features from one
 * start-of-session timestamp. After that, Update advances the one-second countdowns for the video
 * bonus, purchase packs and click lock on each call. Callers pass a scene index to most methods,
 * and the arrays they index are filled by Init.
 */
using System;
using System.Collections.Generic;
using static MergeLogic.MergeDef;
using GameProject;
using UnityEngine;
using GameFrameWork;
using System.Text;
using System.Globalization;
using IxlaTorGame.Tools;
using static GameProject.GameDef;

namespace MergeLogic
{
    public class MergeGlobalData
    {
        /// <summary>
        /// One tile of the map as GetMapData rebuilds it. logicIndex always comes from the active
        /// layout grid, never from the saved text. itemType keeps the enum's default value unless a
        /// branch sets it.
        /// </summary>
        public class MapDataKey
        {
            public int logicIndex;
            public MergeItemState state;
            public MergeItemType itemType;

            public MapDataKey()
            {
                
            }
        }

        /// <summary>
        /// Purchase record for one shop item type. count starts at 1 when GetShopItemPrice first
        /// caches a price and grows by one per SaveShopItemBuyCount. coin holds the price of the
        /// next purchase.
        /// </summary>
        public class ShopItemDataKV
        {
            public int count;
            public MergeCoin coin;

            public ShopItemDataKV(int tc,float price,char unit)
            {
                count = tc;
                coin = new MergeCoin(price, unit);
            }
        }

        /// <summary>
        /// Result that PlayerLevelUp returns. The constructor zeroes every field, so the untouched
        /// instance returned at max level reads as "no level-up, nothing gained".
        /// </summary>
        public class LevelUpInfo
        {
            public bool ifLevelUp;
            public int curLevel;
            public float curExp;
            public float curUpNeedExp;
            public float addExp;
            public float nextUpNeedExp;
            public int ifUnlockNewRole;
            public float levelUpCoins;

            public LevelUpInfo()
            {
                ifLevelUp = false;
                curLevel = 0;
                curExp = 0;
                curUpNeedExp = 0;
                addExp = 0;
                nextUpNeedExp = 0;
                ifUnlockNewRole = 0;
                levelUpCoins = 0;
            }
        }

        /// <summary>
        /// Created on first GetInstance call; the private constructor means every caller shares
        /// this one object.
        /// </summary>
        private static MergeGlobalData _instance = null;

        /// <summary>
        /// Scene used by the methods that take no scene argument, such as CanBuyItem, GetCurExp,
        /// GetLevelExp, GetNullItemTile, GetRoleLvToUnlockPlayLv and GetRandItemTime2.
        /// </summary>
        public int CurSceneIndex = 0;

        public IAP_ITEM_ID CurIapSuccessItem = IAP_ITEM_ID.NULL;
        /// <summary>
        /// Set from outside this class. CheckRestore applies the matching entitlement on the next
        /// Update and then resets it to NULL, so one restored item is handled per call.
        /// </summary>
        public IAP_ITEM_ID CurIapRestoreItem = IAP_ITEM_ID.NULL;

        /// <summary>
        /// Seconds from GetCurSec, taken once in Init. The video bonus and pack countdowns and
        /// GameDay are all measured from this value, not from the live clock.
        /// </summary>
        public int CurStartSecond = 0;
        /// <summary>
        /// Gate for SaveEndGameTime; while false, only a forced call writes id_12.
        /// </summary>
        public bool CanSaveEndTime = false;

        public bool IfLoadingSuc = false;

        public bool IfInGame = false;

        public GameObject LoadingLayerObj;

        public GameUIDef.UILAYERINDEX CurLayerIndex;
        /// <summary>
        /// Remaining seconds of the video bonus; 0 means no bonus countdown runs.
        /// </summary>
        public int VideoBonusResTime = 0;
        /// <summary>
        /// Frame time collected toward the next one-second tick of VideoBonusResTime.
        /// </summary>
        public float CkeckVideoBonus = 0;
        //是否点击了paidhome
        public bool IfClickPhoneHomeBt = false;

        public int PauseTime = 0;
        public bool IfNewPlayerGuide = false;
        public int GuideMustDragX;
        public int GuideMustDragY;

        
        /// <summary>
        /// Seconds left on the starter and advanced pack offers; 0 means that countdown is idle.
        /// </summary>
        public int StartPackResTime = 0;
        public int AdvancePackResTime = 0;
        private float _starterPackUpdateTime = 0;
        private float _advancePackUpdateTime = 0;


        /// <summary>
        /// Cleared by CheckNewPlayerGuide while the saved guide step is below 11.
        /// </summary>
        public bool CanRandItem = true;

        public bool CanClick = true;

        /// <summary>
        /// Whole days since the id_27 timestamp, clamped by CheckGameState to 0..100.
        /// </summary>
        public int GameDay = 1;
        /// <summary>
        /// -1 means no click-unlock countdown is running; any value of 0 or more is the elapsed
        /// time that CheckUnlockCanClick counts toward 5.
        /// </summary>
        private float _CheckCanClickTime = -1;


        //下标为0的数据表示第一个场景 依次类推
        private int[] _curPlayerLevel;
        /// <summary>
        /// Tiles unlocked through level progress, per scene. It is not persisted: Init resets it to
        /// the current level's TileCount, and GetMergeSceneTileCount adds the Bonus_5 value on top.
        /// </summary>
        private int[] _curTileLevelUnlockCount;
        /// <summary>
        /// Experience collected toward the next level, per scene. The surplus after a level-up
        /// stays here.
        /// </summary>
        private float[] _curAllExp;
        private CSVTable[] _playerLevelConfig;
        private CSVTable[] _itemInfoConfig;
        /// <summary>
        /// Bonus table whose rows are keyed by level id strings, the same ids that GetBonusLeveld
        /// and SaveBonus store.
        /// </summary>
        public CSVTable _bonusInfoConfig;

        /// <summary>
        /// Cap and floor item types for random spawns. GetRandItemLevel derives them from the
        /// highest item reached; RandItem reads the cap.
        /// </summary>
        private MergeItemType[] _randItemMaxLv;
        private MergeItemType[] _randItemMinLv;

        /// <summary>
        /// Per-scene shop records keyed by item type. They are loaded from id_5_&lt;scene&gt;, and
        /// the whole dictionary is rewritten on each purchase.
        /// </summary>
        private Dictionary<MergeItemType, ShopItemDataKV>[] _curAllItemCount;

        public CSVTable GameConfig;

        /// <summary>
        /// Map item scale per scene: 1.28 with the small layout, 1 with the large one.
        /// </summary>
        private float[] _mapItemScale = new float[2];

        /// <summary>
        /// Bonus type mapped to its current level id. Types not stored here fall back to the
        /// defaults in GetBonusLeveld.
        /// </summary>
        private Dictionary<BonusType, string> _curBonusLevel;

        //地图的逻辑索引
        private int[,] _mapIndex_1;
        /// <summary>
        /// Logic-index grid for scenes other than 0 (_mapIndex_1 serves scene 0). Cell [row, col]
        /// holds the tile's logic index.
        /// </summary>
        private int[,] _mapIndex_2;

        private MergeGlobalData()
        {
            
        }

        /// <summary>
        /// Returns the single shared instance, creating it on first use.
        /// </summary>
        public static MergeGlobalData GetInstance()
        {
            if(_instance == null)
            {
                _instance = new MergeGlobalData();
            }
            return _instance;
        }

        /// <summary>
        /// Loads one player-level table and one item-info table (index 0), plus the bonus and game
        /// config tables, all from the Merge/ path. Every method that indexes these tables depends
        /// on this having run.
        /// </summary>
        private void MergeConfigLoad()
        {
            _playerLevelConfig = new CSVTable[1];
            _itemInfoConfig = new CSVTable[1];

            for(int i = 0;i < 1; ++i)
            {
                _playerLevelConfig[i] = CSVDataManager.GetInstance().LoadFromRes("Merge/", "PlayerLevel_" + i);
                _itemInfoConfig[i] = CSVDataManager.GetInstance().LoadFromRes("Merge/", "ItemInfo_" + i);         
            }
            _bonusInfoConfig = CSVDataManager.GetInstance().LoadFromRes("Merge/", "BonusInfo_0");

            GameConfig = CSVDataManager.GetInstance().LoadFromRes("Merge/", "GameConfig");
        }

        /// <summary>
        /// Order matters here. The guide check comes first so CanRandItem is set early. The tables
        /// must load before the level loop reads TileCount. Bonus levels must load before
        /// CheckGameState, because CheckVideoBonus calls SaveBonus, which rewrites id_6 from the
        /// in-memory dictionary and would drop saved entries if it were still empty.
        /// </summary>
        public void Init()
        {
            CheckNewPlayerGuide();

            MergeConfigLoad();

            CurStartSecond = GetCurSec();
            // Seeding Unity's Random with the start second gives each launch a different spawn
            // sequence.
            UnityEngine.Random.InitState(CurStartSecond);

            _curPlayerLevel = new int[1];
            _curTileLevelUnlockCount = new int[1];
            _curAllExp = new float[1];

            _randItemMaxLv = new MergeItemType[1];
            _randItemMinLv = new MergeItemType[1];

            _curAllItemCount = new Dictionary<MergeItemType, ShopItemDataKV>[1];

            _curBonusLevel = new Dictionary<BonusType, string>();
            for(int i = 0;i < 1; ++i)
            {
                _curAllItemCount[i] = new Dictionary<MergeItemType, ShopItemDataKV>();
            }

            for(int i = 0;i < 1; ++i)
            {
                _curPlayerLevel[i] = UserFileData.GetInstance().GetIntForKey("id_2_" + i, 1);
                // A saved level above MaxPlayerLevel is clamped, so later lookups by level string
                // stay inside the table.
                if(_curPlayerLevel[i] > MaxPlayerLevel)
                {
                    _curPlayerLevel[i] = MaxPlayerLevel;
                }
                // The unlocked tile count is rebuilt from the level table on every launch.
                _curTileLevelUnlockCount[i] = _playerLevelConfig[i][_curPlayerLevel[i].ToString()].getIntForKey("TileCount");
                _curAllExp[i] = UserFileData.GetInstance().GetFloatForKey("id_4_" + i, 0);
            }


            for(int i = 0;i < 1; ++i)
            {
                // Needs id_8_<scene> (the highest item reached) but nothing else from this loop.
                GetRandItemLevel(i);
                GetAllShopItemBuyCount(i);
            }

            LoadBonusLevel();

            // Layouts must be chosen before GetMapData, GetMapLogicIndex or GetMapItemScale are
            // used.
            SetMapTileLogicIndex();

            CheckGameState();
        }

        /// <summary>
        /// Picks each scene's layout and scale from its id_7_&lt;scene&gt; flag: unset gives the
        /// 3-by-4 small grid at 1.28 scale, set gives the 4-by-5 large grid at 1.
        /// </summary>
        public void SetMapTileLogicIndex()
        {
            int[,] smallLayout = new int[,] { { 8, 0, 1, 9 }, { 6, 2, 3, 7 }, { 10, 4, 5, 11 } };
            // The large grid keeps the small grid's numbers in columns 1–4 of rows 0–2. It adds
            // indices 12–14 in a new left column and 15–19 in a new bottom row.
            int[,] largeLayout = new int[,] { { 12, 8, 0, 1, 9 }, { 13, 6, 2, 3, 7 }, { 14, 10, 4, 5, 11 }, { 18, 16, 15, 17, 19 } };

            if (!UserFileData.GetInstance().GetBoolForKey("id_7_0", false))
            {
                _mapIndex_1 = smallLayout;
                _mapItemScale[0] = 1.28f;
            }
            else
            {
                _mapIndex_1 = largeLayout;
                _mapItemScale[0] = 1f;
            }

            if (!UserFileData.GetInstance().GetBoolForKey("id_7_1", false))
            {
                _mapIndex_2 = smallLayout;
                _mapItemScale[1] = 1.28f;
            }
            else
            {
                _mapIndex_2 = largeLayout;
                _mapItemScale[1] = 1f;
            }

        }

        /// <summary>
        /// Each call advances the timed features by one frame's Time.deltaTime, then applies any
        /// pending restore.
        /// </summary>
        public void Update()
        {
            CheckVideoBonusUpdate();
            CheckPurchasePackUpdate();
            CheckRestore();
            CheckUnlockCanClick();
        }

        /// <summary>
        /// Adds the merged item's MergeExp to the scene's experience and levels up at most once per
        /// call. Example: stored 80, need 100, gain 30 gives 110, so the level rises by one and 10
        /// is kept. At MaxPlayerLevel it returns the zeroed info and adds nothing.
        /// </summary>
        public LevelUpInfo PlayerLevelUp(MergeItemType itemType, int curMergeScene)
        {
            LevelUpInfo info = new LevelUpInfo();
            int lv = GetMergeScenePlayerLevel(curMergeScene);
            if (lv >= MaxPlayerLevel)
            {
                return info;
            }

            info.curExp = _curAllExp[curMergeScene];
            info.curLevel = lv;

            float exp = GetRoleProperty(curMergeScene, itemType, 1);
            _curAllExp[curMergeScene] += exp * 1;

            float needExp = _playerLevelConfig[curMergeScene][info.curLevel.ToString()].getFloatForKey("Exp");

            info.addExp = exp * 1;
            info.curUpNeedExp = needExp * 1;
            // This always holds here, because the early return leaves lv below MaxPlayerLevel, so
            // the next level's row exists in the loop range.
            if(info.curLevel + 1 <= MaxPlayerLevel)
            {
                info.nextUpNeedExp = _playerLevelConfig[curMergeScene][(info.curLevel + 1).ToString()].getFloatForKey("Exp");
            }
            
            if (_curAllExp[curMergeScene] >= needExp)
            {
                // Coins come from the level just finished; the CanUnlockItem flag below comes from
                // the new level's row.
                info.levelUpCoins = _playerLevelConfig[curMergeScene][info.curLevel.ToString()].getFloatForKey("LevelUpCoins");
                info.curLevel += 1;
                info.ifLevelUp = true;
                _curPlayerLevel[curMergeScene] += 1;
                UserFileData.GetInstance().SetIntForKey("id_2_" + curMergeScene, GetMergeScenePlayerLevel(curMergeScene));

                _curAllExp[curMergeScene] -= needExp;
                UserFileData.GetInstance().SetFloatForKey("id_4_" + curMergeScene, _curAllExp[curMergeScene]);

                info.ifUnlockNewRole = _playerLevelConfig[curMergeScene][info.curLevel.ToString()].getIntForKey("CanUnlockItem");
                return info;
            }
            // Without a level-up only the experience is saved; the level key stays as it was.
            UserFileData.GetInstance().SetFloatForKey("id_4_" + curMergeScene, _curAllExp[curMergeScene]);
            return info;
        }

        /// <summary>
        /// Unlocks one more tile if the current level's TileCount allows it. Because Init sets the
        /// count to that limit, a call only succeeds after a level-up raises TileCount. It returns
        /// -1 when nothing is unlocked.
        /// </summary>
        public int UnlockTile(int curMergeScene,out bool ifGetMaxMap)
        {
            ifGetMaxMap = false;
            //20个格子已经全部解锁
            if (GetMergeSceneTileCount(curMergeScene) >= MaxTileCount)
            {
                // The total, including the Bonus_5 tiles, has reached MaxTileCount.
                return -1;
            }

            int maxUnlockTile = _playerLevelConfig[curMergeScene][GetMergeScenePlayerLevel(curMergeScene).ToString()].getIntForKey("TileCount");
            if (_curTileLevelUnlockCount[curMergeScene] < maxUnlockTile)
            {
                // A total of 11 before the increment means this call unlocks the 12th tile, the
                // size of the 3-by-4 small grid; the caller learns this through ifGetMaxMap.
                if(GetMergeSceneTileCount(curMergeScene) == 11)
                {
                    ifGetMaxMap = true;
                }
                _curTileLevelUnlockCount[curMergeScene] += 1;
                // Zero-based index of the new tile. For example, a total of 7 becomes 8 and the
                // method returns 7.
                return GetMergeSceneTileCount(curMergeScene) - 1;
            }
            return -1;
        }

        /// <summary>
        /// Rebuilds the scene's tile grid from id_3_&lt;scene&gt;, or builds a fresh start grid
        /// when nothing is saved. The result reflects the last SaveMapData call, not the live map.
        /// </summary>
        public List<List<MapDataKey>> GetMapData(int curMergeScene)
        {
            List<List<MapDataKey>> retList = new List<List<MapDataKey>>();
            string mapdata = UserFileData.GetInstance().GetStringForKey("id_3_" + curMergeScene, string.Empty);
            // With no save, a 3-by-4 grid is read from the layout. Logic indices 0–3 start empty;
            // every other tile starts locked with LV_END.
            if (mapdata == string.Empty)
            {
                for (int i = 0; i< 3; ++i)
                {
                    List<MapDataKey> tempCol = new List<MapDataKey>();
                    for(int j = 0;j < 4; ++j)
                    {
                        MapDataKey info = new MapDataKey();
                        if (curMergeScene == 0)
                        {
                            info.logicIndex = _mapIndex_1[i, j];
                        }
                        else
                        {
                            info.logicIndex = _mapIndex_2[i, j];
                        }

                        if (info.logicIndex < 2)
                        {
                            info.state = MergeItemState.NO_ITEM;
                        }
                        else if (info.logicIndex < 4)
                        {
                            info.state = MergeItemState.NO_ITEM;
                        }
                        else
                        {
                            info.state = MergeItemState.TILE_LOCK;
                            info.itemType = MergeItemType.LV_END;
                        }
                        tempCol.Add(info);
                    }
                    retList.Add(tempCol);
                }
                return retList;
            }


            // Saved text format: rows separated by ',', tiles by '-', and each tile is
            // "state*type". For example, "10*3-1*0,..." starts with a tile of state 10 and type 3.
            string[] mapCol = mapdata.Split(new char[] { ',' });
            for (int i = 0; i < mapCol.Length; ++i)
            {
                List<MapDataKey> tempCol = new List<MapDataKey>();
                string[] mapRow = mapCol[i].Split(new char[] { '-' });
                for (int j = 0; j < mapRow.Length; ++j)
                {
                    string[] mapInfo = mapRow[j].Split(new char[] { '*' });

                    MapDataKey info = new MapDataKey();
                    if (curMergeScene == 0)
                    {
                        // The logic index comes from the layout at [i, j], so the saved rows and
                        // tiles must fit inside that grid.
                        info.logicIndex = _mapIndex_1[i, j];
                    }
                    else
                    {
                        info.logicIndex = _mapIndex_2[i, j];
                    }

                    // int.Parse throws on a malformed field, which aborts the whole load.
                    info.state = (MergeItemState)(byte)int.Parse(mapInfo[0]);
                    info.itemType = (MergeItemType)(int.Parse(mapInfo[1]));

                
                    // Tiles whose state value is 10..20 keep their item; a type outside 1..16 is
                    // replaced with LV_1. Every other state is loaded as TILE_LOCK.
                    if((byte)info.state >= 10 && (byte)info.state < 21)
                    {
                        if((int)info.itemType >= 1 && (int)info.itemType < 17)
                        {
                          
                        }
                        else
                        {
                            info.itemType = MergeItemType.LV_1;
                        }
                    }
                    else
                    {
                        info.state = MergeItemState.TILE_LOCK;
                    }
                        
                    tempCol.Add(info);
                }
                retList.Add(tempCol);
            }
            return retList;
        }

        /// <summary>
        /// Serialises the live grid into the format GetMapData parses and stores it under
        /// id_3_&lt;scene&gt;.
        /// </summary>
        public void SaveMapData(List<List<MergeMapTile>> mapRowAndCol,int curMergeScene)
        {
            StringBuilder fullMapInfo = new StringBuilder(256);
            for (int i = 0; i< mapRowAndCol.Count; ++i)
            {
                StringBuilder tempRowInfo = new StringBuilder(64);
                for(int j = 0;j < mapRowAndCol[i].Count; ++j)
                {
                    MergeItemState state = mapRowAndCol[i][j].ItemState;
                    string stateText = ((int)state).ToString();
                    
            
                    // Locked, empty and NULL tiles keep type 0; only tiles holding an item
                    // overwrite it below.
                    string typeText = 0.ToString();
                    // Locked, empty and NULL tiles store type 0. Every other tile's Item must carry
                    // a MergeBaseItem component.
                    if (state != MergeItemState.TILE_LOCK && state != MergeItemState.NO_ITEM && state != MergeItemState.NULL)
                    {
                        if(state == MergeItemState.DRAG)
                        {
                            // A tile being dragged is written with UPGRADE's value, so a reload
                            // never sees the drag state.
                            stateText = ((int)MergeItemState.UPGRADE).ToString();
                        }
                        typeText = ((int)(mapRowAndCol[i][j].Item.GetComponent<MergeBaseItem>().BaseItemType)).ToString();
                    }
                    // '-' goes between tiles but not after the last one in a row.
                    if(j != mapRowAndCol[i].Count - 1)
                    {
                        tempRowInfo.Append(stateText + "*" + typeText + "-");
                    }
                    else
                    {
                        tempRowInfo.Append(stateText + "*" + typeText);
                    }
                }

                fullMapInfo.Append(tempRowInfo);

                // ',' goes between rows but not after the last one.
                if(i != mapRowAndCol.Count - 1)
                {
                    fullMapInfo.Append(",");
                }   
            }

            UserFileData.GetInstance().SetStringForKey("id_3_" + curMergeScene, fullMapInfo.ToString());
        }

        /// <summary>
        /// Sets the spawn cap to the highest item reached minus 5 and the floor to minus 10, each
        /// clamped to at least LV_1. Example: a highest item of 12 gives cap 7 and floor 2; a
        /// highest item of 4 gives LV_1 for both.
        /// </summary>
        public void GetRandItemLevel(int curMergeScene)
        {
            MergeItemType maxType = GetCurMaxItem(curMergeScene);
            _randItemMaxLv[curMergeScene] = (MergeItemType)((int)maxType - 5);
            if ((int)_randItemMaxLv[curMergeScene] < 1)
            {
                _randItemMaxLv[curMergeScene] = MergeItemType.LV_1;
            }

            _randItemMinLv[curMergeScene] = (MergeItemType)((int)maxType - 10);
            if ((int)_randItemMinLv[curMergeScene] < 1)
            {
                _randItemMinLv[curMergeScene] = MergeItemType.LV_1;
            }
        }

        /// <summary>
        /// Reads the CanBuyItem column from the current level's row. RandItemByChest treats this
        /// number as an item type.
        /// </summary>
        public int CanBuyItem()
        {
            return _playerLevelConfig[CurSceneIndex][GetMergeScenePlayerLevel(CurSceneIndex).ToString()].getIntForKey("CanBuyItem");
        }

        /// <summary>
        /// Draws a spawn type at or below the cap, with lower types weighted more. Thresholds are
        /// running sums of descending weights over total = 1+2+…+min(cap, 6), scaled to 100.
        /// </summary>
        public MergeItemType RandItem(int curMergeScene)
        {
            if ((int)_randItemMaxLv[curMergeScene] <= 1)
            {
                return MergeItemType.LV_1;
            }

            float total = 0;
            int level = 0;
            // Example: a cap whose value is 4 gives level 4 and total 10.
            if ((int)_randItemMaxLv[curMergeScene] >= 6)
            {
                level = 6;
            }
            else
            {
                level = (int)_randItemMaxLv[curMergeScene];
            }
            for (int i = 1; i <= level; ++i)
            {
                total += i;
            }
            // Unity's integer Range excludes the maximum, so this gives 0..99.
            int random = UnityEngine.Random.Range(0, 100);

            // Unlike the other branches, this one compares with <=, so the threshold value itself
            // still returns LV_1.
            if (_randItemMaxLv[curMergeScene] == MergeItemType.LV_2)
            {
                if (random <= 2 / total * 100)
                {
                    return MergeItemType.LV_1;
                }
                else
                {
                    return MergeItemType.LV_2;
                }
            }
            else if (_randItemMaxLv[curMergeScene] == MergeItemType.LV_3)
            {
                if (random < 3 / total * 100)
                {
                    return MergeItemType.LV_1;
                }
                else if (random < 5 / total * 100)
                {
                    return MergeItemType.LV_2;
                }
                else
                {
                    return MergeItemType.LV_3;
                }
            }
            else if (_randItemMaxLv[curMergeScene] == MergeItemType.LV_4)
            {
                if (random < 4 / total * 100)
                {
                    return MergeItemType.LV_1;
                }
                else if (random < 7 / total * 100)
                {
                    return MergeItemType.LV_2;
                }
                else if (random < 9 / total * 100)
                {
                    return MergeItemType.LV_3;
                }
                else
                {
                    return MergeItemType.LV_4;
                }
            }
            else if (_randItemMaxLv[curMergeScene] == MergeItemType.LV_5)
            {
                if (random < 5 / total * 100)
                {
                    return MergeItemType.LV_1;
                }
                else if (random < 9 / total * 100)
                {
                    return MergeItemType.LV_2;
                }
                else if (random < 12 / total * 100)
                {
                    return MergeItemType.LV_3;
                }
                else if (random < 14 / total * 100)
                {
                    return MergeItemType.LV_4;
                }
                else
                {
                    return MergeItemType.LV_5;
                }
            }
            else
            {
                // Covers every cap that is not LV_2..LV_5. With total 21, the thresholds are about
                // 28.6, 52.4, 71.4, 85.7 and 95.2. That gives cap-5 for 29 of the 100 draws, then
                // 24, 19, 14 and 10, and the cap itself for 4.
                if (random < 6 / total * 100)
                {
                    return (MergeItemType)((int)_randItemMaxLv[curMergeScene] - 5);
                }
                else if (random < 11 / total * 100)
                {
                    return (MergeItemType)((int)_randItemMaxLv[curMergeScene] - 4);
                }
                else if (random < 15 / total * 100)
                {
                    return (MergeItemType)((int)_randItemMaxLv[curMergeScene] - 3);
                }
                else if (random < 18 / total * 100)
                {
                    return (MergeItemType)((int)_randItemMaxLv[curMergeScene] - 2);
                }
                else if (random < 20 / total * 100)
                {
                    return (MergeItemType)((int)_randItemMaxLv[curMergeScene] - 1);
                }
                else
                {
                    return _randItemMaxLv[curMergeScene];
                }
            }
        }

        /// <summary>
        /// Chest drop: picks a type uniformly from the three types ending at the CanBuyItem value,
        /// or from 1..3 when that value is below 4.
        /// </summary>
        public MergeItemType RandItemByChest(int curMergeScene)
        {

            MergeItemType maxRandType = (MergeItemType)(CanBuyItem());
            if ((int)maxRandType >= 4)
            {
                // The upper bound is exclusive, so a value of 7 yields 5, 6 or 7.
                int level = UnityEngine.Random.Range((int)maxRandType - 2, (int)maxRandType + 1);
                return (MergeItemType)level;
            }
            else
            {
                int level = UnityEngine.Random.Range(1,4);
                return (MergeItemType)level;
            }

        }

        /// <summary>
        /// Loads the shop records saved by SaveShopItemBuyCount; an empty string leaves the
        /// dictionary empty.
        /// </summary>
        private void GetAllShopItemBuyCount(int curMergeScene)
        {
            string savedCounts = UserFileData.GetInstance().GetStringForKey("id_5_" + curMergeScene, string.Empty);
            if (savedCounts == string.Empty)
            {
                return;
            }

            string[] entries = savedCounts.Split(new char[] { ',' });
            for (int i = 0; i < entries.Length; ++i)
            {
                string[] fields = entries[i].Split(new char[] { '*' });

                // Each entry is "type*count*priceNum*unit". The price is parsed with the invariant
                // culture to match how it was written. A type that appears twice makes
                // Dictionary.Add throw.
                _curAllItemCount[curMergeScene].Add((MergeItemType)int.Parse(fields[0]), new ShopItemDataKV(int.Parse(fields[1]), float.Parse(fields[2], CultureInfo.InvariantCulture), char.Parse(fields[3])));
            }
        }

        /// <summary>
        /// Returns the cached next-purchase price. On first request it computes a starting price
        /// and caches it with count 1, but only in memory; nothing is persisted until
        /// SaveShopItemBuyCount.
        /// </summary>
        public MergeCoin GetShopItemPrice(MergeItemType type,int curMergeScene)
        {
            if (_curAllItemCount[curMergeScene].ContainsKey(type))
            {
                return _curAllItemCount[curMergeScene][type].coin;
            }
            else
            {
                //没有就创建一个且存在里面
                MergeCoin price = new MergeCoin(GetRoleProperty(curMergeScene, type + 1, 2));
                // Starting price = OutPut of the next type up × the type's integer value × its
                // UpRatio × Itemprice_Ratio.
                float multiple = GetRoleProperty(curMergeScene, type, 3);
                MergeCoin initial = price * (int)type * multiple * Itemprice_Ratio;
                _curAllItemCount[curMergeScene].Add(type, new ShopItemDataKV( 1, initial.GetPriceNum(), initial.GetPriceUnit()));

                return initial;
            }
        }

        /// <summary>
        /// Records one purchase: it raises the stored price, increments the count, then rewrites
        /// every record of the scene to id_5_&lt;scene&gt; and sends two analytics events. The type
        /// must already be in the dictionary, normally through an earlier GetShopItemPrice call, or
        /// the indexer throws.
        /// </summary>
        public void SaveShopItemBuyCount(MergeItemType type,int curMergeScene)
        {
            // The price is computed before the count changes, because CalcShopItemPrice reads the
            // current count.
            _curAllItemCount[curMergeScene][type].coin = CalcShopItemPrice(type, curMergeScene);
            _curAllItemCount[curMergeScene][type].count = GetShopItemBuyCount(type, curMergeScene) + 1;

            //id_5 a1*1*1.1e,a2*3*3.5B
            StringBuilder saveText = new StringBuilder(512);
            // pos counts the entries written so far, so no ',' follows the last one.
            int pos = 0;
            foreach (var item in _curAllItemCount[curMergeScene])
            {
                string minerType = ((int)item.Key).ToString();
                string minerCount = (item.Value.count).ToString();
                // Invariant culture keeps '.' as the decimal point whatever the device locale,
                // matching the parse in GetAllShopItemBuyCount.
                string priceNum = item.Value.coin.GetPriceNum().ToString(CultureInfo.InvariantCulture);
                string priceUnit = item.Value.coin.GetPriceUnit().ToString();

                string addData = minerType + "*" + minerCount + "*" + priceNum + "*" + priceUnit;

                if (pos != _curAllItemCount[curMergeScene].Count - 1)
                {
                    addData += ",";
                }

                saveText.Append(addData);
                pos++;
            }
            if (pos > 0)
            {
                UserFileData.GetInstance().SetStringForKey("id_5_"+ curMergeScene, saveText.ToString());
                // The event suffix is 1000 plus the number of distinct types bought; three types
                // give BuyMiner_1003.
                MySdkTool.GetInstance().MyFireBaseEvent("BuyMiner_" + (1000 + _curAllItemCount[curMergeScene].Count));
                MySdkTool.GetInstance().MyTGAEvent("BuyMiner",new string[] { "LV"}, new string[] { (1000 + _curAllItemCount[curMergeScene].Count).ToString() });
            }
            
        }

        /// <summary>
        /// Returns 0 for a type never priced or bought.
        /// </summary>
        private int GetShopItemBuyCount(MergeItemType type,int curMergeScene)
        {
            if (_curAllItemCount[curMergeScene].ContainsKey(type))
            {
                return _curAllItemCount[curMergeScene][type].count;
            }
            return 0;
        }

        /// <summary>
        /// New price = current price × T/(T−n) × UpRatio, where n is count+1 and T = 1+…+n. That
        /// ratio equals (n+1)/(n−1). Example: count 1 gives n 2, T 3 and factor 3; count 2 gives n
        /// 3, T 6 and factor 2; count 3 gives 10/6.
        /// </summary>
        private MergeCoin CalcShopItemPrice(MergeItemType type,int curMergeScene)
        {
            int count = GetShopItemBuyCount(type, curMergeScene);
            count += 1;
            int totalPer = 0;

            for (int i = 1; i <= count; ++i)
            {
                totalPer += i;
            }
            float mul = GetRoleProperty(curMergeScene, type, 3);
            return GetShopItemPrice(type, curMergeScene) * ((totalPer * 1f) / (totalPer - count)) * mul;
        }

        public int GetMergeScenePlayerLevel(int curMergeScene)
        {
            return _curPlayerLevel[curMergeScene];
        }

        /// <summary>
        /// Level-based unlocks plus the Cur value of the current Bonus_5 level.
        /// </summary>
        public int GetMergeSceneTileCount(int curMergeScene)
        {
            return _curTileLevelUnlockCount[curMergeScene] + GetBonusCur(BonusType.Bonus_5);
        }

        /// <summary>
        /// True while the id_7_&lt;scene&gt; flag is unset, the same condition under which
        /// SetMapTileLogicIndex picks the small layout.
        /// </summary>
        public bool IfMapIsMin(int curMergeScene)
        {
            if (!UserFileData.GetInstance().GetBoolForKey("id_7_" + curMergeScene, false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Restores bonus levels from id_6, with entries as "type*id" separated by ','. It runs
        /// once from Init; a repeated type makes Dictionary.Add throw.
        /// </summary>
        private void LoadBonusLevel()
        {
            string loadBonusInfo = UserFileData.GetInstance().GetStringForKey("id_6", string.Empty);
            if(loadBonusInfo == string.Empty)
            {
                return;
            }
            string[] entries = loadBonusInfo.Split(new char[] { ',' });

            for(int i = 0;i < entries.Length; ++i)
            {
                string[] fields = entries[i].Split(new char[] { '*' });
                _curBonusLevel.Add((BonusType)(int.Parse(fields[0])),fields[1]);
            }
        }

        /// <summary>
        /// With the default id it moves the type's bonus to its next level; with any other id it
        /// stores that id directly. Either way it then rewrites all stored bonuses to id_6. It
        /// returns false when no next level exists or nothing could be written.
        /// </summary>
        public bool SaveBonus(BonusType type,string id = "null")
        {
            bool ifUpdateSuc = true;
            //升级 并存储的情况
            if(id == "null")
            {
                string curId = GetBonusLeveld(type);
                // The id "1044" moves to "1001" without consulting the NextLevel column.
                if(curId == "1044")
                {
                    _curBonusLevel[type] = "1001";
                }
                else
                {
                    string nextId = _bonusInfoConfig[curId].GetValue("NextLevel");
                    // A NextLevel of "0" or "10000" leaves the level unchanged and makes the
                    // method return false. The save below still runs.
                    if (nextId != "0" && nextId != "10000")
                    {
                        _curBonusLevel[type] = nextId;
                    }
                    else
                    {
                        ifUpdateSuc = false;
                    }
                }
                
            }
            //购买不同的情况
            else
            {
                // Overwrites any stored id, for example when CheckVideoBonus resets Bonus_1 to
                // "1044".
                _curBonusLevel[type] = id;
            }

            StringBuilder saveText = new StringBuilder(512);
            int pos = 0;
            // Writes every stored entry as "type*id", with ',' between entries but not after the
            // last.
            foreach (var item in _curBonusLevel)
            {
                string typeBonus = ((int)item.Key).ToString();
                string curLeve = item.Value;
                
                string addData = (typeBonus) + "*" + curLeve;

                if (pos != _curBonusLevel.Count - 1)
                {
                    addData += ",";
                }

                saveText.Append(addData);
                pos++;
            }
            if (pos > 0)
            {
                UserFileData.GetInstance().SetStringForKey("id_6", saveText.ToString());
            }
            else
            {
                // pos is 0 only when the dictionary is empty, which happens when an upgrade fails
                // before any bonus was stored.
                ifUpdateSuc = false;
            }

            return ifUpdateSuc;
        }

        /// <summary>
        /// Returns the stored level id, otherwise a fixed default id per type. Bonus types not
        /// listed get the string "null".
        /// </summary>
        public string GetBonusLeveld(BonusType type)
        {
            if (_curBonusLevel.ContainsKey(type))
            {

                return _curBonusLevel[type];
            }

            switch (type)
            {
                case BonusType.Bonus_1:
                    return "1044";
                case BonusType.Bonus_2:
                    return "1037";
                case BonusType.Bonus_3:
                    return "1038";
                case BonusType.Bonus_4:
                    return "1039";
                case BonusType.Bonus_5:
                    return "1040";
                case BonusType.Bonus_6:
                    return "1041";
                case BonusType.Bonus_7:
                    return "1042";
                case BonusType.Bonus_8:
                    return "1043";
            }

            return "null";
        }

        /// <summary>
        /// Price column of the type's current bonus row.
        /// </summary>
        public int GetBonusPrice(BonusType type)
        {
            string levelId = GetBonusLeveld(type);
            return _bonusInfoConfig[levelId].getIntForKey("Price");
        }

        /// <summary>
        /// Cur column of the type's current bonus row. Tile count, output, spawn time and the video
        /// bonus all read it as a percentage or a count.
        /// </summary>
        public int GetBonusCur(BonusType type)
        {
            string levelId = GetBonusLeveld(type);
            return _bonusInfoConfig[levelId].getIntForKey("Cur");
        }

        /// <summary>
        /// Level column of the type's current bonus row.
        /// </summary>
        public int GetBonusLevel(BonusType type)
        {
            string levelId = GetBonusLeveld(type);
            return _bonusInfoConfig[levelId].getIntForKey("Level");
        }

        public float GetMapItemScale(int curMergeScene)
        {
            return _mapItemScale[curMergeScene];
        }

        /// <summary>
        /// Scene 0 gets _mapIndex_1; every other index gets _mapIndex_2.
        /// </summary>
        public int[,] GetMapLogicIndex(int curMergeScene)
        {
            if(curMergeScene == 0)
            {
                return _mapIndex_1;
            }
            return _mapIndex_2;
        }

        /// <summary>
        /// Sums Output_Ratio × OutPut over the saved map, not the live one, so the total reflects
        /// the last SaveMapData call.
        /// </summary>
        public double GetMapAllItemOutput(int curMergeScene)
        {

            List<List<MapDataKey>> tempMapData = GetMapData(curMergeScene);
            float output = 0;
            for (int i = 0; i < tempMapData.Count; ++i)
            {
                for(int j = 0;j < tempMapData[i].Count; ++j)
                {
                    MergeItemState state = tempMapData[i][j].state;
                    MergeItemType type = tempMapData[i][j].itemType;

                    // Only state values 11..14 with types 1..16 count, a narrower state range than
                    // the 10..20 that GetMapData keeps.
                    if((byte)state > 10 && (byte)state <= 14)
                    {
                        if((int)type >= 1 && (int)type < 17)
                        {
                            output += Output_Ratio * GetRoleProperty(curMergeScene, type, 2);
                        }
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// id_8_&lt;scene&gt; holds the highest item type reached. It returns true and stores the
        /// type only when the type is higher; equal or lower types return false.
        /// </summary>
        public bool IfShowNewItem(int curMergeScene,MergeItemType type)
        {
            int oldIndex = UserFileData.GetInstance().GetIntForKey("id_8_" + curMergeScene.ToString(), 1);
            if (oldIndex < (int)type)
            {
                UserFileData.GetInstance().SetIntForKey("id_8_" + curMergeScene.ToString(), (int)type);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the same id_8_&lt;scene&gt; value as GetCurMaxItem, but as an int.
        /// </summary>
        public int GetNewItenIndex(int curMergeScene = 0)
        {
            return UserFileData.GetInstance().GetIntForKey("id_8_" + curMergeScene.ToString(), 1);
        }

        /// <summary>
        /// Coins are stored as a float number under id_9_1 and a unit character saved as its int
        /// code under id_9_2, defaulting to 0 and code 64.
        /// </summary>
        public MergeCoin GetPlayerCoins()
        {
            return new MergeCoin(UserFileData.GetInstance().GetFloatForKey("id_9_1", 0),
                (char)UserFileData.GetInstance().GetIntForKey("id_9_2", 64));
        }

        /// <summary>
        /// The char converts implicitly to int for storage; GetPlayerCoins casts it back.
        /// </summary>
        public void SavePlayerCoins(float priceNum,char unit)
        {
            UserFileData.GetInstance().SetFloatForKey("id_9_1",priceNum);
            UserFileData.GetInstance().SetIntForKey("id_9_2", unit);
        }

        public void SavePlayerCoins(MergeCoin coins)
        {
            this.SavePlayerCoins(coins.GetPriceNum(), coins.GetPriceUnit());
        }

        public int GetPlayDiamond()
        {
            return UserFileData.GetInstance().GetIntForKey("id_10", 0);
        }

        /// <summary>
        /// Sends the new gem count as a user property before storing it under id_10.
        /// </summary>
        public void SavePlayDiamond(int num)
        {
            Json.JsonObject jo = new Json.JsonObject();
            jo["Gem"] = new Json.JsonProperty(num);
            IxlatorIAPSDK.setTGAUserProperties(jo.ToString());
            UserFileData.GetInstance().SetIntForKey("id_10", num);
        }

        /// <summary>
        /// Output of one item type scaled by Output_Ratio, returned as a MergeCoin.
        /// </summary>
        public MergeCoin GetRealItemOutPut(int curMergeScene,MergeItemType type)
        {
            return Output_Ratio * new MergeCoin(GetRoleProperty(curMergeScene, type, 2));
        }

        /// <summary>
        /// Experience of CurSceneIndex, not of an arbitrary scene.
        /// </summary>
        public float GetCurExp()
        {
            return _curAllExp[CurSceneIndex];
        }

        /// <summary>
        /// Exp column of the current level's row: the amount PlayerLevelUp compares against.
        /// </summary>
        public float GetLevelExp()
        {
            return _playerLevelConfig[CurSceneIndex][GetMergeScenePlayerLevel(CurSceneIndex).ToString()].getFloatForKey("Exp");
        }

        //1 exp     2 output    3 updaRatio    4 moveRatio     5 productionRatio   6 transportRatio    7 earnRatio    8 movDef    9 productDef
        public float GetRoleProperty(int curMergeScene,MergeItemType type,int popIndex)
        {      
            // Reads one column from the item-info row keyed by the type's integer value; a
            // popIndex outside 1..9 falls through and returns 1.
            switch (popIndex)
            {
                case 1:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("MergeExp");
                case 2:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("OutPut");
                case 3:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("UpRatio");
                case 4:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("MoveRatio");
                case 5:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("ProductionRatio");
                case 6:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("TransporRatio");
                case 7:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("EarnRatio");
                case 8:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("MoveDef");
                case 9:
                    return _itemInfoConfig[curMergeScene][((int)type).ToString()].getFloatForKey("ProductionDef");
            }
            return 1;
        }

        /// <summary>
        /// Counts NO_ITEM tiles in the saved map of CurSceneIndex, so tiles changed since the last
        /// SaveMapData are not reflected.
        /// </summary>
        public int GetNullItemTile()
        {
            int emptyItem = 0;
            List<List<MapDataKey>> tempMapData = GetMapData(CurSceneIndex);
            for (int i = 0; i < tempMapData.Count; ++i)
            {
                for (int j = 0; j < tempMapData[i].Count; ++j)
                {
                    MergeItemState state = tempMapData[i][j].state;

                    if (state == MergeItemState.NO_ITEM)
                    {
                        emptyItem++;
                    }
                }
            }
            return emptyItem;
        }

        /// <summary>
        /// Every branch builds the same sprite name from index's string form; for example, 3 loads
        /// shop_role_3.
        /// </summary>
        public Sprite GetShopRoleItem(float index)
        {
            if(index <= 6)
            {
                return ResourcesMgr.GetInstance().LoadSpResource("merge_worker_tex", "shop_role_item", "shop_role_" + index.ToString());
            }
            else if(index <= 12)
            {
                return ResourcesMgr.GetInstance().LoadSpResource("merge_worker_tex", "shop_role_item", "shop_role_" + index.ToString());
            }
            return ResourcesMgr.GetInstance().LoadSpResource("merge_worker_tex", "shop_role_item", "shop_role_" + index.ToString());
        }

        /// <summary>
        /// Stores the current second under id_12 when CanSaveEndTime is set or save is true.
        /// CheckPurchasePack copies this value when it starts a pack timer.
        /// </summary>
        public void SaveEndGameTime(bool save = false)
        {
            if(CanSaveEndTime || save)
            {
                UserFileData.GetInstance().SetIntForKey("id_12", GetCurSec());
            }
        }

        /// <summary>
        /// Returns the first player level whose CanBuyItem equals rolelv, scanning from 1 upward,
        /// or MaxPlayerLevel when none matches.
        /// </summary>
        public int GetRoleLvToUnlockPlayLv(int rolelv)
        {
            for(int i = 1;i <= MaxPlayerLevel; ++i)
            {
                int lv = _playerLevelConfig[CurSceneIndex][i.ToString()].getIntForKey("CanBuyItem");
                if(lv == rolelv)
                {
                    return i;
                }
            }

            return MaxPlayerLevel;
        }

        /// <summary>
        /// Scales base output by the bonus-adjusted move and production values. Each percentage
        /// factor also adds the video bonus percentage. With every bonus and the video bonus at 0,
        /// the two ratios equal 1 and the result is Output_Ratio × OutPut.
        /// </summary>
        public float GetItemBonusOutPut(int curMergeScene,MergeItemType type)
        {
            float outPut = Output_Ratio * GetRoleProperty(curMergeScene,type,2);
            float move = GetRoleProperty(curMergeScene, type, 8);
            float product = GetRoleProperty(curMergeScene, type, 9);

            float currentVideoBonus = GetVideoBonus() / 100f;
            float nomalmove = move / (1 + GetBonusCur(BonusType.Bonus_2) / 100f + currentVideoBonus);
            float nomalprudct = product / (1 + GetBonusCur(BonusType.Bonus_3) / 100f + currentVideoBonus) * (1 + GetBonusCur(BonusType.Bonus_4) / 100f + currentVideoBonus);

            outPut = outPut * (2 * move + product) / (2 * nomalmove + nomalprudct) * (1 + GetBonusCur(BonusType.Bonus_4) / 100f + currentVideoBonus) *
                (1 + GetBonusCur(BonusType.Bonus_6) / 100f + currentVideoBonus);
            return outPut;
        }

        /// <summary>
        /// Runs once from Init after the start second is known. It refreshes the video bonus and
        /// pack timers, schedules notifications and derives GameDay.
        /// </summary>
        public void CheckGameState()
        {
            CheckVideoBonus();
            CheckPurchasePack();
            CheckPushnotifytion();

            int oldDayTime = UserFileData.GetInstance().GetIntForKey("id_27", 0);
            // Integer division by 86,400; for example, 90,000 seconds since id_27 gives day 1.
            GameDay = (CurStartSecond - oldDayTime) / (24 * 3600);
            if (GameDay < 0)
            {
                GameDay = 0;
            }
            else if (GameDay > 100)
            {
                GameDay = 100;
            }
        }

        /// <summary>
        /// A permanent unlock under id_20 forces Bonus_1 to "1044" and stops the countdown.
        /// Otherwise the 120-second window restarts from the id_13 timestamp.
        /// </summary>
        public void CheckVideoBonus()
        {
            if (UserFileData.GetInstance().GetBoolForKey("id_20", false))
            {
                SaveBonus(BonusType.Bonus_1, "1044");
                VideoBonusResTime = 0;
                return;
            }
            int oldVideoTime = UserFileData.GetInstance().GetIntForKey("id_13", 0);
            // Example: id_13 saved 50 seconds before CurStartSecond leaves 70 seconds.
            VideoBonusResTime = 120 - (CurStartSecond - oldVideoTime);

            // A result above 120 means id_13 is later than CurStartSecond; that case, like an
            // expired window, resets the bonus.
            if (VideoBonusResTime <= 0 || VideoBonusResTime > 120)
            {
                SaveBonus(BonusType.Bonus_1, "1044");
                VideoBonusResTime = 0;
            }
        }

        /// <summary>
        /// Restarts the countdown in memory only; id_13 is not written here.
        /// </summary>
        public void SetVideoBonus()
        {
            VideoBonusResTime = 120;
        }

        /// <summary>
        /// Ticks VideoBonusResTime down by one per whole second. When it reaches 0, the method
        /// resets Bonus_1 and broadcasts the two refresh messages.
        /// </summary>
        private void CheckVideoBonusUpdate()
        {
            if(VideoBonusResTime > 0)
            {
                CkeckVideoBonus += Time.deltaTime;
                // The counter resets to 0 rather than subtracting 1, so the part of a frame beyond
                // one second is dropped.
                if(CkeckVideoBonus >= 1)
                {
                    CkeckVideoBonus = 0;
                    VideoBonusResTime -= 1;

                    if(VideoBonusResTime <= 0)
                    {
                        SaveBonus(BonusType.Bonus_1, "1044");
                        Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
                        Messenger.Broadcast("MSG_BONUS_CANCEL_TYPE_1");
                    }
                }
            }
        }

        /// <summary>
        /// Minutes without padding and seconds padded to two digits; for example, 75 gives "1:15"
        /// and 65 gives "1:05".
        /// </summary>
        public string GetVideoBonusTimeStr()
        {
            int sec = VideoBonusResTime % 60;
            int min = VideoBonusResTime / 60;

            if (sec <= 9)
            {
                return min.ToString() + ":0" + sec.ToString();
            }
            else
            {
                return min.ToString() + ":" + sec.ToString();
            }
        }

        /// <summary>
        /// Seconds between the local clock and 1970-01-01, truncated to int.
        /// </summary>
        public int GetCurSec()
        {
            return (int)(DateTime.Now.Subtract(DateTime.Parse("1970-1-1")).TotalMilliseconds / 1000);
        }

        /// <summary>
        /// Outside the guide it returns 50, so callers comparing guide steps treat the guide as
        /// finished.
        /// </summary>
        public int GetNewPlayerGuide()
        {
            if (!IfNewPlayerGuide)
            {
                return 50;
            }
            return UserFileData.GetInstance().GetIntForKey("id_14", 1);
        }

        /// <summary>
        /// A saved step below 26 turns the guide on. Because IfNewPlayerGuide is set first, the
        /// follow-up GetNewPlayerGuide call sees the saved step, and a step below 11 blocks random
        /// spawns.
        /// </summary>
        private void CheckNewPlayerGuide()
        {
            int index = UserFileData.GetInstance().GetIntForKey("id_14", 1);
            if (index < 26)
            {
                IfNewPlayerGuide = true;
            }
            if(GetNewPlayerGuide() < 11)
            {
                CanRandItem = false;
            }
        }

        /// <summary>
        /// For each pack whose state (id_21 starter, id_22 advanced) is 1, checkIndex 1 or 2 starts
        /// a fresh 24-hour window from the id_12 time, while 0 recomputes the remaining time from
        /// the saved start. An expired or future-dated window sets the state to 2.
        /// </summary>
        public void CheckPurchasePack(int checkIndex = 0)
        {
            if (UserFileData.GetInstance().GetIntForKey("id_21", 0) == 1)
            {
                if (checkIndex == 0 || checkIndex == 1)
                {
                    if (checkIndex == 1)
                    {
                        UserFileData.GetInstance().SetIntForKey("id_23", UserFileData.GetInstance().GetIntForKey("id_12", 0));
                        StartPackResTime = 24 * 3600;
                    }
                    else
                    {
                        int oldStartTime = UserFileData.GetInstance().GetIntForKey("id_23", 0);
                        // Example: a start saved 3,600 seconds before CurStartSecond leaves 82,800
                        // seconds.
                        StartPackResTime = 24 * 3600 - (CurStartSecond - oldStartTime);

                        if (StartPackResTime <= 0 || StartPackResTime > 24 * 3600)
                        {
                            UserFileData.GetInstance().SetIntForKey("id_21", 2);
                            StartPackResTime = 0;
                        }
                    }
                }
            }

            if (UserFileData.GetInstance().GetIntForKey("id_22", 0) == 1)
            {
                if (checkIndex == 0 || checkIndex == 2)
                {
                    if (checkIndex == 2)
                    {
                        UserFileData.GetInstance().SetIntForKey("id_24", UserFileData.GetInstance().GetIntForKey("id_12", 0));
                        AdvancePackResTime = 24 * 3600;
                    }
                    else
                    {
                        int oldAdvanceTime = UserFileData.GetInstance().GetIntForKey("id_24", 0);
                        AdvancePackResTime = 24 * 3600 - (CurStartSecond - oldAdvanceTime);          
                        if (AdvancePackResTime <= 0 || AdvancePackResTime > 24 * 3600)
                        {
                            UserFileData.GetInstance().SetIntForKey("id_22", 2);
                            AdvancePackResTime = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same one-second ticking as the video bonus. A pack reaching 0 gets state 2 and
        /// broadcasts its hide message.
        /// </summary>
        private void CheckPurchasePackUpdate()
        {
            if (StartPackResTime > 0)
            {
                _starterPackUpdateTime += Time.deltaTime;
                if (_starterPackUpdateTime >= 1)
                {
                    _starterPackUpdateTime = 0;
                    StartPackResTime -= 1;

                    if (StartPackResTime <= 0)
                    {
                        UserFileData.GetInstance().SetIntForKey("id_21", 2);
                        Messenger.Broadcast("MSG_HIDE_STARTER_PACK");
                    }
                }
            }

            if (AdvancePackResTime > 0)
            {
                _advancePackUpdateTime += Time.deltaTime;
                if (_advancePackUpdateTime >= 1)
                {
                    _advancePackUpdateTime = 0;
                    AdvancePackResTime -= 1;

                    if (AdvancePackResTime <= 0)
                    {
                        UserFileData.GetInstance().SetIntForKey("id_22", 2);
                        Messenger.Broadcast("MSG_HIDE_ADVANCE_PACK");
                    }
                }
            }
        }

        /// <summary>
        /// Formats a pack's remaining time as HH:MM:SS, each part padded to two digits; 3,725 gives
        /// "01:02:05". An index other than 1 or 2 gives "00:00:00".
        /// </summary>
        public string GetPurchasePackTimeStr(int index)
        {
            int oldTime = 0;
            switch (index)
            {
                case 1:
                    oldTime = StartPackResTime;
                    break;
                case 2:
                    oldTime = AdvancePackResTime;
                    break;
                default:
                    break;
            }
            int hour = oldTime / 3600;
            int min = (oldTime / 60) % 60;
            int sec = oldTime % 60;

            string ret = string.Empty;

            if(hour > 9)
            {
                ret = hour.ToString() + ":";
            }
            else
            {
                ret = "0" + hour.ToString() + ":";
            }

            if(min > 9)
            {
                ret = ret + min.ToString() + ":";
            }
            else
            {
                ret = ret + "0" + min.ToString() + ":";
            }

            if(sec > 9)
            {
                ret = ret + sec.ToString();
            }
            else
            {
                ret = ret + "0" + sec.ToString();
            }

            return ret;
        }

        /// <summary>
        /// With the permanent unlock under id_20, it uses the Cur value of bonus row "1001";
        /// otherwise it uses Bonus_1's current level.
        /// </summary>
        public int GetVideoBonus()
        {
            int ret = 0;
            if (UserFileData.GetInstance().GetBoolForKey("id_20", false))
            {
                ret = _bonusInfoConfig["1001"].getIntForKey("Cur");
            }
            else
            {
                ret = GetBonusCur(BonusType.Bonus_1);
            }
            return ret;
        }

        /// <summary>
        /// Highest item type reached in the scene, defaulting to 1.
        /// </summary>
        public MergeItemType GetCurMaxItem(int curMergeScene)
        {
            return (MergeItemType)UserFileData.GetInstance().GetIntForKey("id_8_" + curMergeScene.ToString(), 1);
        }

        /// <summary>
        /// Spawn interval by player level: 10+lv below 20, 30+1.5 per level from 20, 60+2 per level
        /// from 40, and 120 from 60. This is then divided by 1+Bonus_7/100. Example: level 30 gives
        /// 45, or 30 with a Bonus_7 Cur of 50.
        /// </summary>
        public float GetRandItemTime(int curMergeScene)
        {
            float time = 0;
            int roleLv = GetMergeScenePlayerLevel(curMergeScene);
            if (roleLv < 20)
            {
                time = 10 + roleLv;
            }
            else if(roleLv >= 20 && roleLv < 40)
            {
                time = 30 + (roleLv - 20) * 1.5f;
            }
            else if(roleLv >= 40 && roleLv < 60)
            {
                time = 60 + (roleLv - 40) * 2f;
            }
            else
            {
                time = 120;
            }

            time /= (1 + GetBonusCur(BonusType.Bonus_7)/100f);

            return time;
        }

        /// <summary>
        /// Uses the level of CurSceneIndex: 15 up to level 10, then one more per level, so level 25
        /// gives 30.
        /// </summary>
        public float GetRandItemTime2(int curMergeScene)
        {
            float time = 15;
            int roleLv = GetMergeScenePlayerLevel(CurSceneIndex);
            if (roleLv > 10)
            {
                time += roleLv - 10;
            }

            return time;
        }

        /// <summary>
        /// Grants the entitlement of a restored purchase once, then clears CurIapRestoreItem. Item
        /// ids not listed are only cleared.
        /// </summary>
        private void CheckRestore()
        {
            if(CurIapRestoreItem != IAP_ITEM_ID.NULL)
            {
                switch (CurIapRestoreItem)
                {
                    case IAP_ITEM_ID.IAP_NOADS:
                        UserFileData.GetInstance().SetIntForKey("id_19", 2);
                        break;
                    case IAP_ITEM_ID.IAP_MOBILIZE_FOREVER:
                        VideoBonusResTime = 0;
                        if (!UserFileData.GetInstance().GetBoolForKey("id_20", false))
                        {
                            UserFileData.GetInstance().SetBoolForKey("id_20", true);
                            Messenger.Broadcast("MSG_MOBILIZE_FOREVER");
                            Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
                        }
                        break;
                    // Applies only while the advanced pack's state is not already 2; it then also
                    // grants the id_20 unlock and ends the pack.
                    case IAP_ITEM_ID.IAP_ADVANCED_700_1500:
                        VideoBonusResTime = 0;
                        if (UserFileData.GetInstance().GetIntForKey("id_22", 0) != 2)
                        {
                            UserFileData.GetInstance().SetBoolForKey("id_20", true);
                            UserFileData.GetInstance().SetIntForKey("id_22", 2);
                            Messenger.Broadcast("MSG_MOBILIZE_FOREVER");
                            Messenger.Broadcast("MSG_HIDE_ADVANCE_PACK");
                            Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
                        }
                        break;
                }
                CurIapRestoreItem = IAP_ITEM_ID.NULL;
            }
        }

        /// <summary>
        /// Schedules local notifications as hour and minute offsets from now, each under a fixed
        /// id.
        /// </summary>
        private void CheckPushnotifytion()
        {
            int nowHour = System.DateTime.Now.Hour;
            int nowMin = System.DateTime.Now.Minute;

            int sendHour = 0;
            int sendMin = 0;
            // Example: at 09:30, 2 h and 31 min gives 12:01; at 14:30, 21 h and 31 min gives 12:01
            // the next day.
            if (nowHour < 12)
            {
                sendHour = 11 - nowHour;
                sendMin = 60 - nowMin + 1;
            }
            else
            {
                sendHour = (23 - nowHour) + 12;
                sendMin = 60 - nowMin + 1;
            }
            IxlatorIAPSDK.startNotification(1001, 0, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_1"));

            // Example: at 09:30, 8 h and 31 min gives 18:01.
            if (nowHour < 18)
            {
                sendHour = 17 - nowHour;
                sendMin = 60 - nowMin + 1;
            }
            else
            {
                sendHour = (23 - nowHour) + 18;
                sendMin = 60 - nowMin + 1;
            }
            IxlatorIAPSDK.startNotification(1002, 0, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_1"));


            //两个小时后如果在半夜8点前会提示这个
            int reminderHour = 0;
            // When now+2 falls between 09 and 22, the reminder fires in 2 h. When it falls before
            // 08, it fires at (8−hour) h and (60−minute) min; for example, at 03:20 that is 5 h 40
            // min, giving 09:00. Otherwise it waits (23−hour)+8 h; for example, at 21:10 that is
            // 10 h 50 min, giving 08:00.
            int hoursAhead = 2;
            reminderHour = nowHour + hoursAhead;
            if(reminderHour > 8 && reminderHour < 23)
            {
                IxlatorIAPSDK.startNotification(1003, 0, 2, 00, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }
            else if(nowHour < 8  && reminderHour < 8)
            {
                sendHour = 8 - nowHour;
                sendMin = 60 - nowMin;
                IxlatorIAPSDK.startNotification(1010, 0, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }
            else
            {
                sendHour = (23 - nowHour) + 8;
                sendMin = 60 - nowMin;
                IxlatorIAPSDK.startNotification(1010, 0, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }



            //6个小时后如果在半夜8点前会提示这个
            hoursAhead = 6;
            // Same three-way choice with a 6-hour offset. The fallbacks reuse notification id
            // 1010.
            reminderHour = nowHour + hoursAhead;
            if (reminderHour > 8 && reminderHour < 23)
            {
                IxlatorIAPSDK.startNotification(1004, 0, 6, 00, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }
            else if(nowHour < 8 && reminderHour < 8)
            {
                sendHour = 8 - nowHour;
                sendMin = 60 - nowMin;
                IxlatorIAPSDK.startNotification(1010, 0, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }
            else
            {
                sendHour = (23 - nowHour) + 8;
                sendMin = 60 - nowMin;
                IxlatorIAPSDK.startNotification(1010, 0, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }

            //12小时后如果在半夜8点前会提示这个
            hoursAhead = 12;
            // The 12-hour reminder also requires the current hour to be before 12; otherwise it
            // takes the (23−hour)+8 fallback.
            reminderHour = nowHour + hoursAhead;
            if (nowHour < 12 && reminderHour > 8 && reminderHour < 23)
            {
                IxlatorIAPSDK.startNotification(1005, 0, 12, 00, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }
            else
            {
                sendHour = (23 - nowHour) + 8;
                sendMin = 60 - nowMin;
                IxlatorIAPSDK.startNotification(1010, 0, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }

            hoursAhead = 24;
            reminderHour = nowHour + hoursAhead;
            // reminderHour - 24 is simply the current hour, so the 24-hour reminder lands at the same
            // time tomorrow if that hour is between 09 and 22.
            if (reminderHour - 24 > 8 && reminderHour - 24 < 23)
            {
                IxlatorIAPSDK.startNotification(1006, 0, 24, 00, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }
            else
            {
                sendHour = (23 - nowHour) + 8;
                sendMin = 60 - nowMin;
                // This fallback uses id 1011 and passes 1 as the second argument, where the other
                // calls pass 0.
                IxlatorIAPSDK.startNotification(1011, 1, sendHour, sendMin, "Happy Miners", LauguageMgr.GetInstance().ShowText("push_notifytion_2"));
            }
        }

        /// <summary>
        /// Subtracts the seconds spent away from the video bonus. Expiring here does the same reset
        /// and broadcasts as CheckVideoBonusUpdate.
        /// </summary>
        public void ResumeCheck(int resumeTime)
        {
            if(VideoBonusResTime > 0)
            {
                VideoBonusResTime -= resumeTime;

                if(VideoBonusResTime <= 0)
                {
                    VideoBonusResTime = 0;
                    SaveBonus(BonusType.Bonus_1, "1044");
                    Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
                    Messenger.Broadcast("MSG_BONUS_CANCEL_TYPE_1");
                }
            }
        }

        /// <summary>
        /// Maps indices 1–5, 6–10 and 11–16 to three text keys, each formatted with the index's
        /// position in its group; index 7 formats the second key with 2. Any other index returns a
        /// single space.
        /// </summary>
        public string GetItemShowName(int index,bool ifNewRole = false)
        {
            if (ifNewRole)
            {
                if (index <= 5)
                {
                    return string.Format(LauguageMgr.GetInstance().ShowText("item_name_1_newminer"), index);
                }
                else if (index <= 10)
                {
                    return string.Format(LauguageMgr.GetInstance().ShowText("item_name_2_newminer"), index - 5);
                }
                else if (index <= 16)
                {
                    return string.Format(LauguageMgr.GetInstance().ShowText("item_name_3_newminer"), index - 10);
                }
            }
            else
            {
                if (index <= 5)
                {
                    return string.Format(LauguageMgr.GetInstance().ShowText("item_name_1"), index);
                }
                else if (index <= 10)
                {
                    return string.Format(LauguageMgr.GetInstance().ShowText("item_name_2"), index - 5);
                }
                else if (index <= 16)
                {
                    return string.Format(LauguageMgr.GetInstance().ShowText("item_name_3"), index - 10);
                }
            }
            return " ";
        }

        public void DelayUnlockCanClick(float startTime = 0)
        {
            //等待时间
            _CheckCanClickTime = startTime;
            //0代表正常情况，不可点而已
            if(startTime == -1)
            {
                // -1 makes clicks available at once. Any other value blocks them, and
                // CheckUnlockCanClick counts up from that value to 5: 0 waits 5 seconds, 3 waits
                // 2. A negative value other than -1 blocks with no countdown.
                CanClick = true;
            }
            else
            {
                CanClick = false;
            }
        }

        /// <summary>
        /// Counts frame time only while a countdown is set and clicks are blocked, then restores
        /// clicks and clears the countdown.
        /// </summary>
        private void CheckUnlockCanClick()
        {
            if(_CheckCanClickTime >= 0 && !CanClick)
            {
                _CheckCanClickTime += Time.deltaTime;
                if(_CheckCanClickTime >= 5)
                {
                    _CheckCanClickTime = -1;
                    CanClick = true;
                }
            }
        }

    }
}
