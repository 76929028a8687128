/*
 * Runs the merge board: a grid of tiles, each holding at most one leveled item. Dropping an item
 * on an equal one makes the next level, dropping it high on screen sends it to work, and dropping
 * it on the remove button asks to delete it. Awake subscribes handlers to Messenger events and
 * creates pools, Start builds the grid from saved data, and Update spawns boxes on timers while
 * the state is RUN. Tile state lives in mapRowAndCol and is saved through MsgSaveMapData after
 * most changes. Level-ups unlock tiles in data first and animate them later, and a tutorial state
 * machine draws hints and sends analytics events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
 using GameFrameWork;
using GameProject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameProject.GameDef;

/**
 * 合成游戏玩法逻辑
 */
namespace MergeLogic
{
    /// <summary>
    /// MonoBehaviour on the board root. Awake sets MergeRoot to this object, and every tile
    /// background, item, shadow and tip is parented under it, so the local positions used
    /// throughout the class are in this object's space.
    /// </summary>
    public class MergePlay : MonoBehaviour
    {
        /** 合成地图根节点 **/
        public GameObject MergeRoot;
        /// <summary>
        /// Scene slot for this board. It is passed to MergeGlobalData for map data, tile counts,
        /// spawn timings and saves, and it is appended to the stored key id_7_, which
        /// SetMaxMapByLogic sets and CreateTile reads for tile colours.
        /// </summary>
        public int CurMergeSceneIndex = 0;
       
        // 每行的Tile
        private List<List<MergeDef.MergeMapTile>> mapRowAndCol = new List<List<MergeDef.MergeMapTile>>();

        //屏幕中拖动的物体
        private Dictionary<string, MergeBaseItem> curDragItem = new Dictionary<string, MergeBaseItem>();
        
        //物体对象池
        private Dictionary<MergeItemType, GameObject> baseItemPool = new Dictionary<MergeItemType, GameObject>();

        /// <summary>
        /// Prefab cache per item type for shadows, filled lazily by loadBaseItemShadow. Like
        /// baseItemPool it holds loaded templates only; live instances are recycled through
        /// GameObjectPoolManager pools named by the type plus _shadow.
        /// </summary>
        private Dictionary<MergeItemType, GameObject> baseItemShadowPool = new Dictionary<MergeItemType, GameObject>();
        // 转换场景坐标转换
        private int _mapRowSize = 3, _mapColSize = 4;
        //当前物体的开出时间
        private float _randItemTime = 0;
        /// <summary>
        /// Timer for the second spawner in RandItemInGame, which always adds LV_1 items. It
        /// accumulates Time.deltaTime and returns to 0 each time the spawner fires.
        /// </summary>
        private float _randItemTime2 = 0;
        /// <summary>
        /// Interval for that second spawner. It starts at 0, is loaded by MsgRandTimeChange during
        /// GameStartCkeck, and is read again from MergeGlobalData each time the spawner fires.
        /// </summary>
        private float _randItemTargetTime2 = 0;
        //初始化用的物体脚本模板
        private GameObject _tileBg, _tileBgLock, _tileBgNextUnLock;
        //TileItem 的大小
        private Vector2 _tileItemSize = MergeDef.GetInstance().TileItemSize;
        //底图的比例
        private Vector3 _stageBgScale = MergeDef.GetInstance().StageBgScale;
        //合成物体的比例
        private Vector3 _itemScale = MergeDef.GetInstance().ItemScale;
        //合成物体的比例大小
        private Vector2 _baseItemSize = MergeDef.GetInstance().BaseItemSize;
        //删除物体指针的位置
        private Vector3 _removePos;
        //场景的状态
        private MergeDef.MergePlayState _mergePlayState;
        /// <summary>
        /// Logic index of a tile unlocked in data by UnlockTileByLogic whose animation has not
        /// played yet; -1 means nothing is pending. MsgUnlockTileAnim consumes it and sets it back
        /// to -1.
        /// </summary>
        private int _nextUnlockTileLogicIndex = -1;
        /// <summary>
        /// Backgrounds of the tiles created by SetMaxMapByLogic (three new first-column tiles, then
        /// a five-tile fourth row), kept hidden until ShowMaxMapByAnim reveals them; null when no
        /// grid growth is waiting to be shown.
        /// </summary>
        private List<GameObject> _willLockMaxMapTile = null;
        /// <summary>
        /// Logic index that BonusUnlockTileShow wants marked as the next unlockable tile.
        /// UnTileCoroutineAnim passes it to CreateNextUnlockTile, where -1 means the index is taken
        /// from the scene's tile count instead.
        /// </summary>
        private int _bonusWillUnlockIndex = -1;
        /// <summary>
        /// True while BonusUnlockTileShow runs its sequence. Each UnTileCoroutineAnim it starts
        /// then leaves the state at UNLOCK_TILE, and only the sequence itself returns the board to
        /// RUN.
        /// </summary>
        private bool _bonusTileUnlockAnim = false;
        //保存间隔,一分钟
        private float _saveEndTime = 0;
        //目标时间
        private float _randItemTargetTime = 60f;
        //手指图片
        private GameObject _guideHand;
        /// <summary>
        /// Looping DOTween sequence that animates _guideHand. Guide steps kill it together with
        /// destroying the hand before a new hand and sequence replace both references.
        /// </summary>
        private Sequence _guideHandTween;
        /// <summary>
        /// Current tutorial tip object built by CreatGuideTip; only the newest one is referenced,
        /// and later guide steps destroy it.
        /// </summary>
        private GameObject _guideTip;
        /// <summary>
        /// Set by CreateGuideMergeAgain2 when two idle LV_2 items were found and the merge hint
        /// could be drawn.
        /// </summary>
        private bool _guide_11_succ = false;
        /// <summary>
        /// Hand for the fallback hints built by CreateNoClickGuide. It is kept apart from
        /// _guideHand so step 1001 can remove it without touching the tutorial hand.
        /// </summary>
        private GameObject _extraGuideHand;
        /// <summary>
        /// Looping sequence for _extraGuideHand; null until the first fallback hint is built.
        /// </summary>
        private Sequence _extraGuideHandTween = null;
        /// <summary>
        /// Which fallback hint CreateNoClickGuide picked: 1 for a merge, 2 for quick buy. Only step
        /// 1001 of MsgGuideToStep sets it back to 0, and the drag-to-work branch leaves it as it
        /// was.
        /// </summary>
        private int _extraGuideIndex;
        
        //新手引导能看到同ICON 
        private List<GameObject> _ShowSameIcon = new List<GameObject>();
        //新手引导置灰其他格子 
        private List<GameObject> _ShowStageIcon = new List<GameObject>();
        /// <summary>
        /// CircleMask component that dims the screen around one spot during tutorial steps. Steps
        /// reuse it while _circleMaskObj is non-null, moving the hole either instantly or with an
        /// animation.
        /// </summary>
        private CircleMask _circleMask = null; 
        /// <summary>
        /// The CircleMask form object opened through UIManager. Each guide step either reuses it or
        /// opens it fresh, then sets its local position, usually with a z of 0, -250 or -1000.
        /// </summary>
        private GameObject _circleMaskObj = null;
        //商店中，购买的物体，要预先播放出来的掉落动画
        private List<MergeDef.MergeMapTile> _preToSHowItwem = new List<MergeDef.MergeMapTile>();

        /// <summary>
        /// Registers every board handler on the Messenger. The shop purchase and the game box feed
        /// the same AddNewItemByShop, and both of their close events replay the queued box falls
        /// through MsgShowItemOnShopBack.
        /// </summary>
        private void Awake()
        {
            //监听 一个角色被拖动
            Messenger.AddListener<MergeBaseItem>("MERGR_PLAY_ITEM_BEGINDRAG", ItemOnBeginDrag);
            Messenger.AddListener<MergeBaseItem, PointerEventData>("MERGR_PLAY_ITEM_ENDDRAG", ItemEndDrag);
            Messenger.AddListener<MergeBaseItem>("MSG_ITEM_WORK_TO_IDLE",MsgWorkToIdleCallBack);
            // A shop purchase arrives here once per item; the box is queued and falls only when
            // MSG_MERGE_SHOP_BACK arrives.
            Messenger.AddListener<MergeItemType>("MSG_ADD_NEW_ITEM",AddNewItemByShop);
            Messenger.AddListener("MSG_MERGE_SHOP_BACK",MsgShowItemOnShopBack);
            Messenger.AddListener("MSG_MERGE_SAVE_DATA",MsgSaveMapData);
            // Sent when a box opens and reveals its role; BoxItemShow then shows the tile's level
            // badge and saves.
            Messenger.AddListener<MergeDef.MergeMapTile,MergeItemType>("MSG_BOX_SHOW_ROLE",BoxItemShow);
            Messenger.AddListener("MSG_QUICK_BUY_ITEM",MsgQuickBuyItem);
            Messenger.AddListener("MSG_BONUS_UNLOCK_TILE_LOGIC",MsgBonusUnlockTileByLogic);
            Messenger.AddListener<int>("MSG_BONUS_UNLOCK_TILE_ANIM",MsgBonusUnlockTileAnim);

            Messenger.AddListener<MergeItemType>("MSG_GAMEBOX_ROLE",AddNewItemByShop);
            Messenger.AddListener("MSG_MERGE_GAEMBOX_BACK",MsgShowItemOnShopBack);
            Messenger.AddListener("MSG_MERGE_UNLOCKTILE_ANIM",MsgUnlockTileAnim);
            Messenger.AddListener<MergeItemType, int, int>("MSG_SHOW_SAME_ITEM",ShowSameItemIcon);
            // The removal prompt answers with one of these two events, confirming or cancelling
            // the delete that IfRomoveItem started.
            Messenger.AddListener<MergeBaseItem>("MSG_REMOVE_MERGE_ITEM",RomoveItem);
            Messenger.AddListener<MergeBaseItem>("MSG_REMOVE_MERGE_ITEM_CANCEL",CancelRomoveItem);
            Messenger.AddListener("MSG_BONUS_UNLOCK_TYPE_7",MsgRandTimeChange);
            Messenger.AddListener("MSG_REFRESH_BONUS_TO_OUTPUT",CheckGameCollectOutPut);
            Messenger.AddListener<int>("MSG_RESUME_SHOW_OFFLINE_REWARD",MsgResumeOffLineCalc);

            //新手引导
            if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
            {
                // Tutorial listeners are added only while the guide is active. MSG_GUIDE_2 and
                // MSG_GUIDE_6 both pass a step number to MsgGuideToStep, while MSG_GUIDE_4
                // rebuilds the send-to-work hint.
                Messenger.AddListener<int>("MSG_GUIDE_2", MsgGuideToStep);
                Messenger.AddListener("MSG_GUIDE_4", CreateGuideWork);
                Messenger.AddListener<int>("MSG_GUIDE_6",MsgGuideToStep);

            }
           
            // MergeRoot is overwritten with this object, so every tile and item becomes a child of
            // the board and shares its local coordinates.
            MergeRoot = this.gameObject;
            
            // One pool per MergeItemType value, plus one per value with a _shadow suffix.
            // InstantiateBaseItem, MergeItem and RomoveItem look pools up by the same ToString
            // names, so these pools must exist before Start calls GameInit.
            foreach (MergeItemType itemType in Enum.GetValues(typeof(MergeItemType)))
            {
                GameObjectPoolManager.GetInstance().NewPool(itemType.ToString());
                GameObjectPoolManager.GetInstance().NewPool(itemType.ToString()+"_shadow");
            }
            GameObjectPoolManager.GetInstance().NewPool("BoxboomParticle");
            GameObjectPoolManager.GetInstance().NewPool("BoxboomParticleShop");
            GameObjectPoolManager.GetInstance().NewPool("RoleShowParticle");
            GameObjectPoolManager.GetInstance().NewPool("merge_box_normal");
            GameObjectPoolManager.GetInstance().NewPool("merge_box_shop");
        }

        // Use this for initialization
        void Start()
        {
            // Caches the remove button's position in the space of its great-grandparent transform.
            // IfRomoveItem later offsets it by half the design width and height before comparing
            // it with the scaled pointer position.
            Transform removeBt = UnityHelper.FindTheChildNode(this.gameObject.transform.parent.gameObject, "removebt");
            _removePos = removeBt.transform.parent.parent.parent.InverseTransformPoint(removeBt.position);
            _mergePlayState = MergeDef.MergePlayState.INIT;
            GameInit();
            _mergePlayState = MergeDef.MergePlayState.RUN;
        }

        // Update is called once per frame
        void Update()
        {
            //查看游戏场景状态
            switch (_mergePlayState)
            {
                // Only RUN spawns new items. INIT, and UNLOCK_TILE (set while unlock animations
                // play), leave the board untouched by the spawn timers.
                case MergeDef.MergePlayState.INIT:
                    break;
                case MergeDef.MergePlayState.RUN:
                    RandItemInGame();
                    break;
                case MergeDef.MergePlayState.UNLOCK_TILE:
                    
                    break;
            }
            //60秒保存一次时间信息
            _saveEndTime += Time.deltaTime;
            // Every 60 seconds the end-game time is saved. The timer restarts at 0 rather than
            // subtracting 60, so the leftover part of the frame is dropped and the real interval
            // is slightly over a minute.
            if (_saveEndTime > 60)
            {
                _saveEndTime = 0;
                MergeGlobalData.GetInstance().SaveEndGameTime(false);
            }
        }
        /// <summary>
        /// Removes each handler registered in Awake, including the three tutorial listeners, so
        /// later broadcasts no longer call into this destroyed board.
        /// </summary>
        private void OnDestroy()
        {
            Messenger.RemoveListener<MergeBaseItem>("MERGR_PLAY_ITEM_BEGINDRAG", ItemOnBeginDrag);
            Messenger.RemoveListener<MergeBaseItem, PointerEventData>("MERGR_PLAY_ITEM_ENDDRAG", ItemEndDrag);
            Messenger.RemoveListener<MergeBaseItem>("MSG_ITEM_WORK_TO_IDLE",MsgWorkToIdleCallBack);
            Messenger.RemoveListener<MergeItemType>("MSG_ADD_NEW_ITEM",AddNewItemByShop);
            Messenger.RemoveListener("MSG_MERGE_SHOP_BACK",MsgShowItemOnShopBack);
            Messenger.RemoveListener("MSG_MERGE_SAVE_DATA",MsgSaveMapData);
            Messenger.RemoveListener<MergeDef.MergeMapTile,MergeItemType>("MSG_BOX_SHOW_ROLE",BoxItemShow);
            Messenger.RemoveListener("MSG_QUICK_BUY_ITEM",MsgQuickBuyItem);
            Messenger.RemoveListener<int>("MSG_BONUS_UNLOCK_TILE_ANIM",MsgBonusUnlockTileAnim);

            Messenger.RemoveListener<MergeItemType>("MSG_GAMEBOX_ROLE",AddNewItemByShop);
            Messenger.RemoveListener("MSG_MERGE_GAEMBOX_BACK",MsgShowItemOnShopBack);
            Messenger.RemoveListener("MSG_MERGE_UNLOCKTILE_ANIM",MsgUnlockTileAnim);
            Messenger.RemoveListener("MSG_BONUS_UNLOCK_TILE_LOGIC",MsgBonusUnlockTileByLogic);
            Messenger.RemoveListener<MergeItemType, int, int>("MSG_SHOW_SAME_ITEM",ShowSameItemIcon);
            Messenger.RemoveListener<MergeBaseItem>("MSG_REMOVE_MERGE_ITEM",RomoveItem);
            Messenger.RemoveListener<MergeBaseItem>("MSG_REMOVE_MERGE_ITEM_CANCEL",CancelRomoveItem);
            Messenger.RemoveListener("MSG_BONUS_UNLOCK_TYPE_7",MsgRandTimeChange);
            Messenger.RemoveListener("MSG_REFRESH_BONUS_TO_OUTPUT",CheckGameCollectOutPut);
            Messenger.RemoveListener<int>("MSG_RESUME_SHOW_OFFLINE_REWARD",MsgResumeOffLineCalc);
            //新手引导
            Messenger.RemoveListener<int>("MSG_GUIDE_2", MsgGuideToStep);
            Messenger.RemoveListener("MSG_GUIDE_4", CreateGuideWork);
            Messenger.RemoveListener<int>("MSG_GUIDE_6",MsgGuideToStep);
        }

        #region 构造方法
        /// <summary>
        /// Builds the board in a fixed order. SetTileScale must run first because it picks the grid
        /// shape (3x4 or 4x5) and the scaled sizes that the position helpers read. The three tile
        /// prefabs must be loaded before CreatRowTile clones them. Then the next-unlock marker is
        /// placed and GameStartCkeck runs on the finished grid.
        /// </summary>
        private void GameInit()
        {
            //读取配置信息
            MergeGlobalData.GetInstance().CurSceneIndex = CurMergeSceneIndex;
            SetTileScale();
            _tileBg = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "Stage", false, true);
            _tileBgLock = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "StageLock", false, true);
            _tileBgNextUnLock = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "StageNextUnlock", false, true);

            // Saved rows of MapDataKey. It may hold fewer rows or columns than the grid, and any
            // missing cell becomes a locked tile in CreatRowTile.
            List<List<MergeGlobalData.MapDataKey>> mapData = MergeGlobalData.GetInstance().GetMapData(CurMergeSceneIndex);
            for (int i = 0; i < _mapRowSize; i++)
            {
                // Rows are appended in index order, so mapRowAndCol[row][column] mirrors the saved
                // layout.
                mapRowAndCol.Add(CreatRowTile(i, mapData));
            }
            
            // 创建下一个解锁Tile
            CreateNextUnlockTile();
            GameStartCkeck();
            
        }
        /// <summary>
        /// Builds one row of _mapColSize tiles at the column x positions and this row's y. A cell
        /// with saved data uses it; otherwise CreateTile gets null and makes a locked tile with
        /// LogicIndex -1.
        /// </summary>
        private List<MergeDef.MergeMapTile> CreatRowTile(int rowIndex, List<List<MergeGlobalData.MapDataKey>> mapData)
        {
            //计算每个TileItem 的 X坐标
            List<float> dimItemXPos = GetRowItemPosX();
            //计算每个TileItem 的 Y坐标
            List<float> dimItemYPos = GetItemPosY();
            List<MergeDef.MergeMapTile> tmpRowList = new List<MergeDef.MergeMapTile>();
            for (int i = 0; i < _mapColSize; i++)
            {
                if (rowIndex < mapData.Count && i < mapData[rowIndex].Count)
                {
                    tmpRowList.Add(CreateTile(i, rowIndex, new Vector2(dimItemXPos[i], dimItemYPos[rowIndex]), mapData[rowIndex][i]));
                }
                else
                {
                    tmpRowList.Add(CreateTile(i, rowIndex, new Vector2(dimItemXPos[i], dimItemYPos[rowIndex])));
                }
            }
            return tmpRowList;
        }
        //行的X 坐标
        private List<float> GetRowItemPosX()
        {
            // Returns the centre x of each column, centring the row in MergeDef.VisibleWidth. The
            // margin is the width minus all tiles and gaps, cast to int and halved. For example, a
            // width of 720, tiles 150 wide, gaps of 10 and four columns give (720-600-30)/2 = 45
            // and centres 120, 280, 440 and 600.
            List<float> tmpList = new List<float>();
            //左右间隔
            int dimX = (int)(MergeDef.VisibleWidth - _tileItemSize.x * _mapColSize - MergeDef.TileDis.x * (_mapColSize - 1)) / 2;
            for (int i = 0; i < _mapColSize; i++)
            {
                tmpList.Add(dimX + _tileItemSize.x / 2 + (_tileItemSize.x + MergeDef.TileDis.x) * i);
            }
            return tmpList;
        }
        //列的Y 坐标
        private List<float> GetItemPosY()
        {
            // Returns the centre y of each row, centred vertically in MergeDef.MergeMapSize.y and
            // counted downward from the top, so row 0 has the largest y. For example, a height of
            // 600, tiles 150 high, gaps of 10 and three rows give a margin of (600-450-20)/2 = 65
            // and centres 460, 300 and 140.
            List<float> tmpList = new List<float>();
            //左右间隔
            int dimY = (int)(MergeDef.MergeMapSize.y - _tileItemSize.y * _mapRowSize - MergeDef.TileDis.y * (_mapRowSize - 1)) / 2;
            for (int i = 0; i < _mapRowSize; i++)
            {
                tmpList.Add(MergeDef.MergeMapSize.y - dimY - _tileItemSize.y / 2 - (_tileItemSize.y + MergeDef.TileDis.y) * i);
            }
            return tmpList;
        }

        //最重要，每一个基础Tile的创建
        private MergeDef.MergeMapTile CreateTile(int xIndex, int yIndex, Vector2 pos, MergeGlobalData.MapDataKey tileData = null)
        {
            // Creates the logical tile and its background. A null tileData means an unsaved cell,
            // which gets LogicIndex -1 and TILE_LOCK. The background sits under MergeRoot at
            // TitlePosZ, while items use ItemPosZ. Its colour comes from MergeDef.GetTileBg using
            // the column, the row and this scene's stored id_7_ flag.
            MergeDef.MergeMapTile tmpTile = new MergeDef.MergeMapTile();
            tmpTile.MapIndex_x = xIndex;
            tmpTile.MapIndex_y = yIndex;
            tmpTile.Pos = new Vector3(pos.x, pos.y, MergeDef.ItemPosZ);
            if (tileData == null)
            {
                tmpTile.LogicIndex = -1;
                tmpTile.ItemState = MergeDef.MergeItemState.TILE_LOCK;
            }
            else
            {
                tmpTile.LogicIndex = tileData.logicIndex;
                tmpTile.ItemState = tileData.state;
            }
            GameObject tmpBg = GameObject.Instantiate(_tileBg);
            tmpBg.transform.parent = MergeRoot.transform;
            tmpBg.transform.localPosition = new Vector3(tmpTile.Pos.x, tmpTile.Pos.y, MergeDef.TitlePosZ);
			tmpTile.TileBg = tmpBg;
            tmpTile.ItemLv = UnityHelper.FindTheChildNode(tmpBg, "lvbg").gameObject;
			Image tileImg = UnityHelper.FindTheChildNode (tmpBg, "bg").GetComponent<Image> ();
            tileImg.color = MergeDef.GetInstance().GetTileBg(xIndex,yIndex,UserFileData.GetInstance().GetBoolForKey("id_7_" + CurMergeSceneIndex,false));

            // Locked tiles get a child cloned from the lock prefab and named lock.
            // CreateNextUnlockTile and UnTileCoroutineAnim find the marker by that name, so the
            // name must not change. The level badge and the stage child stay hidden until
            // UnTileCoroutineAnim turns the stage back on.
            if (tmpTile.ItemState == MergeDef.MergeItemState.TILE_LOCK)
            {
                GameObject lockTile = GameObject.Instantiate(_tileBgLock);
                lockTile.transform.parent = tmpTile.TileBg.transform;
                lockTile.transform.localPosition = new Vector3(0,0,0);
                lockTile.name = "lock";
                tmpTile.ItemLv.SetActive(false);
                UnityHelper.FindTheChildNode(tmpBg, "stage").gameObject.SetActive(false);

            }
            //修改Item 的大小
            tmpBg.transform.localScale = _stageBgScale;
            // Only saved states between NO_ITEM and WORK_TO_IDEL, with a real item type,
            // get an item; anything else loads as an empty or locked tile.
            if (tileData != null && tileData.state > MergeDef.MergeItemState.NO_ITEM && tileData.state < MergeDef.MergeItemState.WORK_TO_IDEL && (int)tileData.itemType > 0 && (int)tileData.itemType < (int)MergeItemType.LV_END)
            {
                // Passing true marks a restore, so InstantiateBaseItem settles show and fall
                // states into their idle forms instead of replaying their animations.
                InstantiateBaseItem(tmpTile,tileData.itemType,true);
                
            }

            return tmpTile;
        }
        /// <summary>
        /// Returns the prefab for an item type, loading it once from the merge_worker_preb bundle
        /// and caching it in baseItemPool. LV_1 to LV_16 each map to RoleItem_ plus their number,
        /// and any other value loads the RoleItem_1 prefab. The result is a template that callers
        /// clone with Instantiate.
        /// </summary>
        private GameObject loadBaseItem(MergeItemType type)
        {
            GameObject baseItem;
            if (!baseItemPool.ContainsKey(type))
            {
                switch (type)
                {   
                    case MergeItemType.LV_1:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_1", false, true);
                        break;
                    case MergeItemType.LV_2:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_2", false, true);
                        break;
                    case MergeItemType.LV_3:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_3", false, true);
                        break;
                    case MergeItemType.LV_4:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_4", false, true);
                        break;
                    case MergeItemType.LV_5:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_5", false, true);
                        break;
                    case MergeItemType.LV_6:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_6", false, true);
                        break;
                    case MergeItemType.LV_7:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_7", false, true);
                        break;
                    case MergeItemType.LV_8:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_8", false, true);
                        break;
                    case MergeItemType.LV_9:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_9", false, true);
                        break;
                    case MergeItemType.LV_10:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_10", false, true);
                        break;
                    case MergeItemType.LV_11:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_11", false, true);
                        break;
                    case MergeItemType.LV_12:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_12", false, true);
                        break;
                    case MergeItemType.LV_13:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_13", false, true);
                        break;
                    case MergeItemType.LV_14:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_14", false, true);
                        break;
                    case MergeItemType.LV_15:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_15", false, true);
                        break;
                    case MergeItemType.LV_16:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_16", false, true);
                        break;
                    default:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_1", false, true);
                        break;
                }
                baseItemPool[type] = baseItem;
            }else
            {
                baseItem = baseItemPool[type];
            }
            return baseItem;
        } 
        
        /// <summary>
        /// Puts an item of the given type on tmpTile. It reuses a pooled object or clones the
        /// prefab, places it at the tile with the current item scale, links tile and item both
        /// ways, and attaches a hidden shadow. The tile's ItemState must be set before the call,
        /// because the switch below decides visibility and animation from it.
        /// </summary>
        private GameObject InstantiateBaseItem(MergeDef.MergeMapTile tmpTile, MergeItemType type, bool ifInitWithData = false)
        {
            // New() returning null means the type's pool is empty, so a fresh clone is made.
            // Objects come back into pools deactivated, so a reused one is switched on again.
            GameObject baseItem = GameObjectPoolManager.GetInstance().GetPool(type.ToString()).New();
            if (baseItem == null)
            {
                var roleItem = loadBaseItem(type);
                baseItem  = GameObject.Instantiate(roleItem);

            }
            else
            {
                baseItem.SetActive(true);
            }
            baseItem.transform.parent = MergeRoot.transform;
            baseItem.transform.localPosition = new Vector3(tmpTile.Pos.x, tmpTile.Pos.y, tmpTile.Pos.z);
            baseItem.transform.localScale = _itemScale;
            tmpTile.Item = baseItem;
            MergeBaseItem tmpItem = baseItem.gameObject.GetComponent<MergeBaseItem>();
            tmpItem.BaseItemType = type;
            tmpItem.CurTile = tmpTile;
	        
            // Every item gets a shadow, but it starts hidden; only the WORK case below and
            // IfDragToWork show it.
            InstantiateBaseItemShadow(tmpTile,type);
            bool ifSetLv = true;
            switch (tmpTile.ItemState)
            {
                case MergeDef.MergeItemState.IDLE:
                    tmpItem.RoleObj.SetActive(true);
                    break;
                case MergeDef.MergeItemState.DRAG:
                    tmpItem.RoleObj.SetActive(true);
                    break;
                case MergeDef.MergeItemState.WORK:
                    tmpItem.RoleObj.SetActive(false);
                    tmpTile.ItemShadow.SetActive(true);
                    UnityHelper.FindTheChildNode(tmpTile.ItemShadow,"backicon").transform.gameObject.SetActive(true);
                    break;
                // Role show states display the character. On restore they settle to IDLE with no
                // animation; IDLE_SHOW_QUCIK becomes IDLE_SHOW and plays the quick show; plain
                // IDLE_SHOW plays the normal show.
                case MergeDef.MergeItemState.IDLE_SHOW:
                case MergeDef.MergeItemState.IDLE_SHOW_QUCIK:
                    tmpItem.RoleObj.SetActive(true);
                    if (ifInitWithData)
                    {
                        tmpTile.ItemState = MergeDef.MergeItemState.IDLE;
                    }else if (tmpTile.ItemState == MergeDef.MergeItemState.IDLE_SHOW_QUCIK)
                    {
                        tmpTile.ItemState = MergeDef.MergeItemState.IDLE_SHOW;
                        tmpItem.PlayRoleIdleShow(true);
                    }
                    else
                    {
                        tmpItem.PlayRoleIdleShow();
                    }
                    break;
                // A shop box placed while the shop is open is only dressed as a shop box here, and
                // StartFallShowItem plays its fall when the shop closes. On restore it becomes
                // BOX_IDLE_SHOP and idles at once.
                case MergeDef.MergeItemState.BOX_PRE_SHOP:
                    if (ifInitWithData)
                    {
                        tmpTile.ItemState = MergeDef.MergeItemState.BOX_IDLE_SHOP;
                        tmpItem.SetItemBoxType(MergeDef.MergeItemBoxType.SHOP, true);
                        tmpItem.PlayBoxIdle();
                    }
                    else
                    {
                        tmpItem.SetItemBoxType(MergeDef.MergeItemBoxType.SHOP);

                    }
                    tmpItem.RoleObj.SetActive(false);
                    ifSetLv = false;
                    break;
                // Newly spawned boxes play their fall, while restored ones switch to BOX_IDLE and
                // idle, so reloading does not replay the drop.
                case MergeDef.MergeItemState.BOX_SHOW_NORMAL:
                    tmpItem.SetItemBoxType (MergeDef.MergeItemBoxType.NORMAL,true);
                    tmpItem.RoleObj.SetActive(false);
                    if (ifInitWithData)
                    {
                        tmpTile.ItemState = MergeDef.MergeItemState.BOX_IDLE;
                        tmpItem.PlayBoxIdle();
                    }
                    else
                    {
                        tmpItem.PlayBoxFall();
                    }

                    ifSetLv = false;
                    break;
                case MergeDef.MergeItemState.BOX_SHOW_SHOP:
                    tmpItem.SetItemBoxType (MergeDef.MergeItemBoxType.SHOP,true);
                    tmpItem.RoleObj.SetActive(false);
                    if (ifInitWithData)
                    {
                        tmpTile.ItemState = MergeDef.MergeItemState.BOX_IDLE_SHOP;
                        tmpItem.PlayBoxIdle();
                    }
                    else
                    {
                        tmpItem.PlayBoxFall();
                    }
                    ifSetLv = false;
                    break;
                // Boxes already idle are dressed as normal or shop boxes according to their state
                // and keep idling.
                case MergeDef.MergeItemState.BOX_IDLE:
                case MergeDef.MergeItemState.BOX_IDLE_SHOP:
                    if (tmpTile.ItemState == MergeDef.MergeItemState.BOX_IDLE)
                    {   
                        tmpItem.SetItemBoxType (MergeDef.MergeItemBoxType.NORMAL,true);
                    }
                    else
                    {
                        tmpItem.SetItemBoxType (MergeDef.MergeItemBoxType.SHOP,true);
                    }
                    tmpItem.RoleObj.SetActive(false);
                    tmpItem.PlayBoxIdle();
                    ifSetLv = false;
                    break;
                // Any other state hides the character but still shows the level badge below.
                default:
                    tmpItem.RoleObj.SetActive(false);
                    break;
            }
            // Boxes keep the level badge hidden; BoxItemShow shows it once the box reveals its
            // role.
            if (ifSetLv)
            {
                SetTileItemLv(tmpTile,type);
            }

            return baseItem;
        }
        
        /// <summary>
        /// Shadow counterpart of loadBaseItem. It caches RoleItem_Shadow_ prefabs per type in
        /// baseItemShadowPool and falls back to the RoleItem_Shadow_1 prefab for any other value.
        /// </summary>
        private GameObject loadBaseItemShadow(MergeItemType type)
        {
            GameObject baseItem;
            if (!baseItemShadowPool.ContainsKey(type))
            {
                switch (type)
                {
                    case MergeItemType.LV_1:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_1", false, true);
                        break;
                    case MergeItemType.LV_2:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_2", false, true);
                        break;
                    case MergeItemType.LV_3:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_3", false, true);
                        break;
                    case MergeItemType.LV_4:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_4", false, true);
                        break;
                    case MergeItemType.LV_5:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_5", false, true);
                        break;
                    case MergeItemType.LV_6:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_6", false, true);
                        break;
                    case MergeItemType.LV_7:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_7", false, true);
                        break;
                    case MergeItemType.LV_8:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_8", false, true);
                        break;
                    case MergeItemType.LV_9:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_9", false, true);
                        break;
                    case MergeItemType.LV_10:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_10", false, true);
                        break;
                    case MergeItemType.LV_11:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_11", false, true);
                        break;
                    case MergeItemType.LV_12:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_12", false, true);
                        break;
                    case MergeItemType.LV_13:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_13", false, true);
                        break;
                    case MergeItemType.LV_14:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_14", false, true);
                        break;
                    case MergeItemType.LV_15:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_15", false, true);
                        break;
                    case MergeItemType.LV_16:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_16", false, true);
                        break;
                    default:
                        baseItem = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "RoleItem_Shadow_1", false, true);
                        break;
                }
                baseItemShadowPool[type] = baseItem;
            }else
            {
                baseItem = baseItemShadowPool[type];
            }
            return baseItem;
        }
        /// <summary>
        /// Creates or reuses the shadow for tmpTile from the type's _shadow pool. It places the
        /// shadow on the tile with the item scale, stores it in tmpTile.ItemShadow and leaves it
        /// inactive; the caller switches it on when the item goes to work.
        /// </summary>
        private GameObject InstantiateBaseItemShadow(MergeDef.MergeMapTile tmpTile, MergeItemType type)
        {
            GameObject baseItem = GameObjectPoolManager.GetInstance().GetPool(type.ToString()+"_shadow").New();
            if (baseItem == null)
            {
                var roleItem = loadBaseItemShadow(type);
                baseItem  = GameObject.Instantiate(roleItem);
            }
            else
            {
                baseItem.SetActive(true);
            }
            baseItem.transform.parent = MergeRoot.transform;
            baseItem.transform.localPosition = new Vector3(tmpTile.Pos.x, tmpTile.Pos.y, tmpTile.Pos.z);
            baseItem.transform.localScale = _itemScale;
            tmpTile.ItemShadow = baseItem;
            baseItem.SetActive(false);

            

            return baseItem;
        }
        #endregion
        
        #region 游戏控制相关
        //某一个角色被拖动时响应
        private void ItemOnBeginDrag(MergeBaseItem selectItem)
        {
            // Registers a drag under the key column,row of the item's tile at drag start. A second
            // begin for the same tile is ignored, so each tile has at most one tracked drag.
            string itemName = selectItem.CurTile.MapIndex_x + @"," + selectItem.CurTile.MapIndex_y;
            if (curDragItem.ContainsKey(itemName))
            {
                return;
            }
            curDragItem.Add(itemName, selectItem);
        }

        /// <summary>
        /// Decides what a drop does. The drag must have been registered under the same column,row
        /// key, or the item snaps back. During the tutorial only the current step's action is
        /// accepted. Outside it, drops are tried in order: too short, the work zone, the remove
        /// button, then a merge or move onto a tile. A snap-back follows if none applies.
        /// </summary>
        private void ItemEndDrag(MergeBaseItem selectItem, PointerEventData eventData)
        {
            string itemName = selectItem.CurTile.MapIndex_x + @"," + selectItem.CurTile.MapIndex_y;

            if (curDragItem.ContainsKey(itemName))
            {
                curDragItem.Remove(itemName);
            }
            else
            {
                //程序非法了
                selectItem.ResetLastPos();
                // A drop without a matching begin entry is undone and not processed any further.
                HideSameItemIcon();
                return;
            }
            
            if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
            {
                //这里处理有点复杂
                int curTutroState = MergeGlobalData.GetInstance().GetNewPlayerGuide();
                //合并
                if (curTutroState == (int)MergeDef.MergeTutorialState.T_3_DRAG_MERGE)
                {
                    // In the drag-merge step only a real merge (result 2) counts; it advances the
                    // guide to T_4 and saves. Any other result calls ResetLastPos instead.
                    if (SelectMerge(selectItem) == 2)
                    {
                        MsgGuideToStep((int)MergeDef.MergeTutorialState.T_4);
                        MsgSaveMapData();
                    }
                    else
                    {
                        selectItem.ResetLastPos();
                    }
                    HideSameItemIcon();
                    return;
                }
                if (curTutroState == (int)MergeDef.MergeTutorialState.T_4)
                {
                    // In step T_4 the item must be dropped into the work zone to reach T_5. It is
                    // returned to its tile position either way, because a working item stays on
                    // its tile.
                    if (IfDragToWork(selectItem,eventData))
                    {
                        MsgGuideToStep((int)MergeDef.MergeTutorialState.T_5);   
                        MsgSaveMapData();
                    }
                    selectItem.ResetLastPos();
                    return;
                }
                if (curTutroState == (int)MergeDef.MergeTutorialState.T_8)
                {
                    // Step T_8 repeats the merge rule without advancing here; MergeDone moves the
                    // guide from T_8 to T_11 after the merge.
                    if (SelectMerge(selectItem) == 2)
                    {
                        MsgSaveMapData();
                    }
                    else
                    {
                        selectItem.ResetLastPos();
                    }
                    HideSameItemIcon();
                    return;
                }
                if (curTutroState == (int)MergeDef.MergeTutorialState.T_25)
                {
                    // In step T_25 a drop near the remove button opens the removal prompt, and
                    // IfRomoveItem also moves the guide to T_26. Anything else snaps back.
                    if (IfRomoveItem(selectItem,eventData))
                    {
                    }
                    else
                    {
                        
                        selectItem.ResetLastPos();
                    }
                    HideSameItemIcon();
                    return;
                }
            }
            
            
            // While the REMOVETIP layer is current, every drop snaps back.
            if (MergeGlobalData.GetInstance().CurLayerIndex == GameUIDef.UILAYERINDEX.REMOVETIP)
            {
                selectItem.ResetLastPos();
                HideSameItemIcon();
                return;
            }
            
            // A drag that moved less than 75 units in total (MoveDis) counts as a tap and snaps
            // back. A longer one is tested against the work zone first, then the remove button,
            // then the board.
            if (selectItem.MoveDis.magnitude < 75)
            {
                selectItem.ResetLastPos();
                HideSameItemIcon();
            }
            else if (IfDragToWork(selectItem,eventData))
            {
                selectItem.ResetLastPos();
                // The work drop leaves the item on its tile in WORK state, so the item object
                // returns to its tile position and the map is saved.
                MsgSaveMapData();
                HideSameItemIcon();
            }else if (IfRomoveItem(selectItem,eventData))
            {
                HideSameItemIcon();
            }else if(SelectMerge(selectItem) > 0)
            {
                // Any positive result (move 1, merge 2, swap 3) has already changed the tiles, so
                // the map is saved.
                MsgSaveMapData();
                HideSameItemIcon();
            }
            else
            {
                selectItem.ResetLastPos();
                HideSameItemIcon();
            }
        }

        /// <summary>
        /// Treats a drop whose screen-pixel y is above ShowGameViewPortY times the screen height as
        /// sending the item to work. It broadcasts MSG_DRAG_ITEMTOWORK with the type and the tile's
        /// logic index, hides the character, shows the shadow with its backicon and sets the tile
        /// to WORK; the item object stays on its tile. A null eventData never counts.
        /// </summary>
        private bool IfDragToWork(MergeBaseItem selectItem, PointerEventData eventData)
        {
            if (eventData == null)
            {
                return false;
            }
            if (eventData.position.y > Screen.height * MergeDef.ShowGameViewPortY)
            {
                //如果是入场的新手引导的话
                if (MergeGlobalData.GetInstance().IfNewPlayerGuide && MergeGlobalData.GetInstance().GetNewPlayerGuide() == (int)MergeDef.MergeTutorialState.T_4)
                {
                    // Tutorial step T_4 also broadcasts MSG_GUIDE_5, the same event
                    // CheckNewPlayerGuide sends when a session resumes at T_5.
                    Messenger.Broadcast("MSG_GUIDE_5");  
                }
                
                
                Messenger.Broadcast<MergeItemType,int>("MSG_DRAG_ITEMTOWORK",selectItem.BaseItemType,selectItem.CurTile.LogicIndex);
                selectItem.RoleObj.gameObject.SetActive(false);
                selectItem.CurTile.ItemShadow.SetActive(true);
                selectItem.CurTile.ItemState = MergeDef.MergeItemState.WORK;
                UnityHelper.FindTheChildNode(selectItem.CurTile.ItemShadow,"backicon").transform.gameObject.SetActive(true);
                ABAudioManagerDepend.m_Instance.AddSound(GameProject.GameDef.Audio_UI_Drag_into_scene_01, 1.0f);
                return true;
            }
            return false;
        }

        //选中了某个物体的时候
        private int SelectMerge(MergeBaseItem selectItem)
        {
            
            // Resolves the tile under the dropped item. It returns 0 for no tile, a locked tile,
            // the item's own object or a tile in any state other than NO_ITEM, IDLE or IDLE_SHOW.
            // It returns 1 after moving onto an empty tile, and MergeItem's result for an idle
            // item. Boxes and working items therefore take part in neither merges nor swaps.
            MergeDef.MergeMapTile closeTile = GetTile(selectItem);

            
            if (closeTile == null)
            {
                return 0;
            }
            if (closeTile.ItemState == MergeDef.MergeItemState.TILE_LOCK)
            {
                return 0;
            }
            if (closeTile.ItemState == MergeDef.MergeItemState.NO_ITEM)
            {
                // During tutorial steps T_3_DRAG_MERGE and T_8 an empty tile is refused, so only a
                // merge can complete those steps.
                if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
                {
                    if (MergeGlobalData.GetInstance().GetNewPlayerGuide() == (int)MergeDef.MergeTutorialState.T_3_DRAG_MERGE)
                    {
                        return 0;
                    }
                    if (MergeGlobalData.GetInstance().GetNewPlayerGuide() == (int)MergeDef.MergeTutorialState.T_8)
                    {
                        return 0;
                    }
                }
                
                MoveSeclectItem(closeTile, selectItem);
                return 1;
            }
            // Dropping onto the tile that already holds this very object does nothing.
            if (selectItem.gameObject == closeTile.Item)
            {
                return 0;
            }
            if (closeTile.ItemState == MergeDef.MergeItemState.IDLE || closeTile.ItemState == MergeDef.MergeItemState.IDLE_SHOW)
            {
                return MergeItem(closeTile, selectItem);
            }
            return 0;
        }

        //获取到最小的物体
        private MergeDef.MergeMapTile GetTile(MergeBaseItem selectObj)
        {
            //大优化，之前例行遍历了所有Tile 消耗确实不低，实际情况只需要从第一个符合行遍历就可以。
            int firstSeleIndi = -1;
            // Finds the tile a dragged item overlaps. A tile qualifies when the item's local
            // position is within _baseItemSize of its centre on both axes, excluding the item's
            // own tile. Scanning stops after the row following the first row with a hit; for
            // example, a first hit in row 1 means rows 1 and 2 are checked and the loop breaks at
            // row 3. Among several candidates the nearest centre wins.
            List<MergeDef.MergeMapTile> tmpTileList = new List<MergeDef.MergeMapTile>();
            int xIndex = selectObj.CurTile.MapIndex_x;
            int yIndex = selectObj.CurTile.MapIndex_y;
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                if (firstSeleIndi != -1 && firstSeleIndi + 1 < i)
                {
                    break;
                }
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (xIndex == j && yIndex == i)
                    {
                        continue;
                    }
                    float targetPosX = mapRowAndCol[i][j].Pos.x;
                    float targetPosY = mapRowAndCol[i][j].Pos.y;
                    float dimx = Math.Abs(selectObj.gameObject.transform.localPosition.x - targetPosX);
                    //简单的公式计算
                    float dimy = Math.Abs(selectObj.gameObject.transform.localPosition.y - targetPosY);
                    if (dimx < _baseItemSize.x && dimy < _baseItemSize.y)
                    {
                        tmpTileList.Add(mapRowAndCol[i][j]);
                        if (firstSeleIndi == -1)
                        {
                            firstSeleIndi = i;
                        }

                    }
                }
            }
            // No candidate returns null, which SelectMerge turns into 0 and ItemEndDrag into a
            // snap-back.
            if (tmpTileList.Count == 0)
            {
                return null;
            }
            if (tmpTileList.Count == 1)
            {
                return tmpTileList[0];
            }
            //计算离中心点最近的
            MergeDef.MergeMapTile minTile = tmpTileList[0];
            Vector2 selPos = new Vector2(selectObj.gameObject.transform.localPosition.x,
                selectObj.gameObject.transform.localPosition.y);
            Vector2 minPos = new Vector2(minTile.Pos.x, minTile.Pos.y);
            float selMintLen = (selPos - minPos).magnitude;
            for (int i = 1; i < tmpTileList.Count; i++)
            {
                Vector2 tmpPos = new Vector2(tmpTileList[i].Pos.x, tmpTileList[i].Pos.y);
                float tmpMintLen = (selPos - tmpPos).magnitude;
                if (tmpMintLen < selMintLen)
                {
                    selMintLen = tmpMintLen;
                    minTile = tmpTileList[i];
                }
            }
            return minTile;
        }
        //移动到了某个单位的时候
        private void MoveSeclectItem(MergeDef.MergeMapTile tileItem, MergeBaseItem select)
        {
            // Moves the item to an empty tile. The old tile is cleared to NO_ITEM with its badge
            // hidden, the new tile becomes IDLE showing this item's level, and the shadow follows.
            // select.CurTile is reassigned last because each line before it uses it to mean the
            // old tile.
            select.gameObject.transform.localPosition = new Vector3(tileItem.Pos.x, tileItem.Pos.y, tileItem.Pos.z);
            //偷懒，如果检查拖拽这段，有bug，直接检查之前是否有选中的再判断
            select.CurTile.Item = null;
            SetTileItemLv(select.CurTile, MergeItemType.LV_END, true);
            SetTileItemLv(tileItem, select.BaseItemType);
            select.CurTile.ItemState = MergeDef.MergeItemState.NO_ITEM;
            tileItem.ItemState = MergeDef.MergeItemState.IDLE;
            tileItem.Item = select.gameObject;
            tileItem.ItemShadow = select.CurTile.ItemShadow;
            select.CurTile.ItemShadow.transform.localPosition = new Vector3(tileItem.Pos.x, tileItem.Pos.y, tileItem.Pos.z);
            select.CurTile.ItemShadow = null;
            select.CurTile = tileItem;
        }
        // 1表示 拖动已有物体，2表示合成，3表示交换，0 表示异常或非法操作
        private int MergeItem(MergeDef.MergeMapTile curTile, MergeBaseItem selectItem)
        {
            // Compares the dropped item with the one on curTile. Equal types below MergeMaxItem
            // merge: both objects and shadows are parked, reset and returned to their type's
            // pools, the dropped item's old tile becomes NO_ITEM, and curTile gets a new item one
            // enum value higher. Different types swap tiles, and equal types at the cap return 0.
            MergeBaseItem targetItem = curTile.Item.GetComponent<MergeBaseItem>();
            //表示合并
            if (targetItem.BaseItemType == selectItem.BaseItemType && (int)selectItem.BaseItemType < (int)MergeDef.MergeGlobalConst.MergeMaxItem)
            {
                ABAudioManagerDepend.m_Instance.AddSound(GameProject.GameDef.Audio_UI_Character_Synthesis_01, 1.0f);
                curTile.Item.SetActive(false);
                selectItem.gameObject.SetActive(false);

                // Pooled objects are parked at (-200,-200,-200) before storing;
                // InstantiateBaseItem gives them a real position again when one is reused.
                selectItem.gameObject.transform.localPosition = new Vector3(-200, -200, -200);
                selectItem.CurTile.ItemShadow.transform.localPosition = new Vector3(-200, -200, -200);
                curTile.Item.gameObject.transform.localPosition = new Vector3(-200, -200, -200);
                curTile.ItemShadow.transform.localPosition = new Vector3(-200, -200, -200);

                targetItem.ResetBaseItem();
                selectItem.ResetBaseItem();
                // Each object goes back to the pool named after its own type, the same name
                // InstantiateBaseItem takes from.
                GameObjectPoolManager.GetInstance().GetPool(targetItem.BaseItemType.ToString()).Store(curTile.Item);
                GameObjectPoolManager.GetInstance().GetPool(selectItem.BaseItemType.ToString()).Store(selectItem.gameObject);
                curTile.Item = null;
                selectItem.CurTile.Item = null;
                // The target tile is set to IDLE_SHOW before InstantiateBaseItem, so the new item
                // plays its show animation. Item and ItemShadow are cleared first so the new item
                // and shadow can take their places.
                curTile.ItemState = MergeDef.MergeItemState.IDLE_SHOW;
                selectItem.CurTile.ItemState = MergeDef.MergeItemState.NO_ITEM;
                SetTileItemLv(selectItem.CurTile, MergeItemType.LV_END, true);
                
                curTile.ItemShadow.SetActive(false);
                selectItem.CurTile.ItemShadow.SetActive(false);
                
                GameObjectPoolManager.GetInstance().GetPool(targetItem.BaseItemType.ToString() + "_shadow").Store(curTile.ItemShadow);
                GameObjectPoolManager.GetInstance().GetPool(selectItem.BaseItemType.ToString() + "_shadow").Store(selectItem.CurTile.ItemShadow);
                curTile.ItemShadow = null;
                selectItem.CurTile.ItemShadow = null;

                
                // The new type is the dropped type's int value plus one, and MergeDone receives
                // the same value; two items of value 3 produce one of value 4.
                InstantiateBaseItem(curTile, (MergeItemType)((int)selectItem.BaseItemType + 1));
                MergeDone((MergeItemType)((int) selectItem.BaseItemType + 1));
                return 2;
            }
            //交换位置
            if (targetItem.BaseItemType != selectItem.BaseItemType)
            {
                Exchange(curTile, selectItem);
                return 3;
            }
            //其他情况就不处理了
            return 0;
        }

        //合成完成之后作总纲的调度
        private void MergeDone(MergeItemType itemType)
        {
            // Runs after a merge with the new item's type. Unless the tutorial blocks it, it
            // passes the merged-from type (itemType - 1) to PlayerLevelUp and broadcasts
            // MSG_EXP_UP. A level-up unlocks the next tile in data, opens LevelUpLayer and reloads
            // the spawn intervals. When IfShowNewItem is true, RoleDetialLayer opens. Both popups
            // cancel every drag still tracked in curDragItem.
            bool ifNoShowNewItem = false;
            bool ifCanLevelUp = true;
            if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
            {
                //检查一下是否满足等级升级条件
                if (MergeGlobalData.GetInstance().GetNewPlayerGuide() < (int)MergeDef.MergeTutorialState.T_11)
                {
                    ifCanLevelUp = false;
                }
                // Merging during step T_8 completes it, and the guide jumps straight to T_11 here.
                if (MergeGlobalData.GetInstance().GetNewPlayerGuide() == (int)MergeDef.MergeTutorialState.T_8)
                {
                    MsgGuideToStep((int)MergeDef.MergeTutorialState.T_11);
                }
            }
            //处理玩家升级逻辑
            if (ifCanLevelUp)
            {
                MergeGlobalData.LevelUpInfo levelUpInfo = MergeGlobalData.GetInstance().PlayerLevelUp(itemType - 1, CurMergeSceneIndex);
                Messenger.Broadcast<MergeGlobalData.LevelUpInfo>("MSG_EXP_UP", levelUpInfo);
                //播放升级动画
                if (levelUpInfo.ifLevelUp)
                {
                    // The tile is unlocked in data now, and its animation waits for
                    // MSG_MERGE_UNLOCKTILE_ANIM. The returned flag tells LevelUpLayer whether a
                    // tile came with this level.
                    bool ifUnlockTile = UnlockTileByLogic();
                    GameObject levelUpShow = UIManager.GetInstance().ShowUIForms("LevelUpLayer","merge_ui_1");
                    levelUpShow.GetComponent<LevelUpLayer>().SetCoisAndTile(new MergeCoin(levelUpInfo.levelUpCoins),levelUpInfo.curLevel, ifUnlockTile);
                    ifNoShowNewItem = true;
                    MsgRandTimeChange();
                    
                    // Analytics names and values offset the level by 1000, so level 5 is sent as
                    // PlayerLV_1005.
                    MySdkTool.GetInstance().MyFireBaseEvent("PlayerLV_" + (1000 + levelUpInfo.curLevel));
                    MySdkTool.GetInstance().MyTGAEvent("PlayerLV",new string[]{"LV"},new string[]{(1000+levelUpInfo.curLevel).ToString()});
                    
                    // Every drag still in progress is cancelled with OnCancel(null) once the
                    // level-up popup is open.
                    foreach (KeyValuePair<string,MergeBaseItem> drag in curDragItem)
                    {   
                        drag.Value.OnCancel(null);
                    }
                }
            }
            
            if (MergeGlobalData.GetInstance().IfShowNewItem(CurMergeSceneIndex, itemType))
            {
                GameObject showNewRole = UIManager.GetInstance().ShowUIForms("RoleDetialLayer","merge_ui_1");
                showNewRole.GetComponent<RoleDetialLayer>().SetNewRoleIndex((int)itemType);
                
                ABAudioManagerDepend.m_Instance.AddSound(GameProject.GameDef.Audio_UI_Character_Upgrade_01, 1.0f);
                // When the new-item popup opens, ifNoShowNewItem is cleared, so the item upgrade
                // sound plays instead of the player level sound and never both.
                ifNoShowNewItem = false;
                
                MergeGlobalData.GetInstance().GetRandItemLevel(MergeGlobalData.GetInstance().CurSceneIndex);

                
                
                MySdkTool.GetInstance().MyFireBaseEvent("MaxMinerLV_" + (1000+(int)itemType));
                MySdkTool.GetInstance().MyTGAEvent("MaxMinerLV",new string[]{"LV"},new string[]{((int)itemType+1000).ToString()});
                if (itemType == MergeItemType.LV_16)
                {
                    // Reaching LV_16 also reports the game day, likewise offset by 1000 and
                    // prefixed with D.
                    MySdkTool.GetInstance().MyTGAEvent("MaxMinerDay",new string[]{"Day"},new string[]{"D" + (MergeGlobalData.GetInstance().GameDay + 1000).ToString()});
                }
                
                foreach (KeyValuePair<string,MergeBaseItem> drag in curDragItem)
                {   
                    drag.Value.OnCancel(null);
                }
            }
            if (ifNoShowNewItem)
            {
                ABAudioManagerDepend.m_Instance.AddSound(GameProject.GameDef.Audio_UI_Player_Upgrade_01, 1.0f);
            }
        }
        /// <summary>
        /// Swaps the dropped item with the one on curTile. Items and shadows are swapped in the
        /// tile fields while selectItem.CurTile still points at the dropped item's old tile. Then
        /// each item's CurTile is updated, items and shadows move to their new tile positions and
        /// both level badges are redrawn. tmpTile and tmpPos capture the old tile before those
        /// references change.
        /// </summary>
        private void Exchange(MergeDef.MergeMapTile curTile, MergeBaseItem selectItem)
        {
            GameObject tmpItem = curTile.Item;
            MergeDef.MergeMapTile tmpTile = selectItem.gameObject.GetComponent<MergeBaseItem>().CurTile;
            Vector3 tmpPos = selectItem.gameObject.GetComponent<MergeBaseItem>().CurTile.Pos;
            curTile.Item = selectItem.gameObject;
            selectItem.CurTile.Item = tmpItem;
            //交换影子
            GameObject tmpItemShadow = curTile.ItemShadow;
            curTile.ItemShadow = selectItem.CurTile.ItemShadow;
            selectItem.CurTile.ItemShadow = tmpItemShadow;
            
            
            curTile.Item.GetComponent<MergeBaseItem>().CurTile = curTile;
            tmpItem.GetComponent<MergeBaseItem>().CurTile = tmpTile;
            curTile.Item.transform.localPosition = new Vector3(curTile.Pos.x, curTile.Pos.y, curTile.Pos.z);
            tmpItem.transform.localPosition = new Vector3(tmpPos.x, tmpPos.y, tmpPos.z);
            curTile.ItemShadow.transform.localPosition = new Vector3(curTile.Pos.x, curTile.Pos.y, curTile.Pos.z);
            tmpItemShadow.transform.localPosition = new Vector3(tmpPos.x, tmpPos.y, tmpPos.z);
            SetTileItemLv(tmpTile,tmpTile.Item.GetComponent<MergeBaseItem>().BaseItemType);
            SetTileItemLv(curTile, curTile.Item.GetComponent<MergeBaseItem>().BaseItemType);
        }

        //拖违到移除区域的时候，if成功 return true;else return false;
        private bool IfRomoveItem(MergeBaseItem selectItem, PointerEventData eventData)
        {
            // Checks whether the drop landed within 60 design units of the remove button. Tutorial
            // progress below T_25 disables removal whether or not the guide is active. A hit snaps
            // the item back and, on the main layer, opens RemoveItemTipLayer for it; the actual
            // deletion happens later in RomoveItem.
            if (MergeGlobalData.GetInstance().GetNewPlayerGuide() < (int)MergeDef.MergeTutorialState.T_25)
            {
                return false;
            }
            if (!selectItem.gameObject.activeInHierarchy)
            {
                Debug.Log("test___selectItem.gameObject.activeInHierarchy");
            }
            if (eventData == null || !selectItem.gameObject.activeInHierarchy)
            {
                return false;
            }
            // Pointer pixels are scaled to design units, and the cached button position is offset
            // by half the design width and height. With a design width of 720 on a screen 1080
            // pixels wide, a touch at pixel x 540 becomes 360.
            Vector2 eventPos = new Vector2(eventData.position.x * (MergeDef.VisibleWidth / Screen.width),
                eventData.position.y * (MergeDef.ResolutionHeight / Screen.height));
            Vector2 removeBtPos = new Vector2(_removePos.x + MergeDef.VisibleWidth / 2f, _removePos.y + MergeDef.ResolutionHeight / 2f);
            float dis = (eventPos - removeBtPos).magnitude;
            if (dis <= 60f)
            {
                bool ifShowGuide = false;
                // In tutorial step T_25 this drop advances the guide to T_26, and the prompt opens
                // in its guided form without the delete analytics event.
                if (MergeGlobalData.GetInstance().GetNewPlayerGuide() == (int)MergeDef.MergeTutorialState.T_25)
                {
                    MsgGuideToStep((int)MergeDef.MergeTutorialState.T_26);
                    ifShowGuide = true;
                }
                

                
                selectItem.ResetLastPos();
                
                if (MergeGlobalData.GetInstance().CurLayerIndex == GameUIDef.UILAYERINDEX.MAINLAYER)
                {
                    GameObject removeTip = UIManager.GetInstance().ShowUIForms("RemoveItemTipLayer","merge_ui_1");
                    removeTip.GetComponent<RemoveItemTipLayer>().SetRemoveItem(selectItem);
                    if (ifShowGuide)
                    {
                        removeTip.GetComponent<RemoveItemTipLayer>().SetGuide();
                    }
                    
                    
                    //删除埋点
                    if (!ifShowGuide)
                    {
                        MySdkTool.GetInstance().MyFireBaseEvent("Main_Delete");
                        MySdkTool.GetInstance().MyTGAEvent("Main_Delete",null,null);
                    }
                    
                    ABAudioManagerDepend.m_Instance.AddSound(GameProject.GameDef.Audio_UI_Delete_Character_01, 1.0f);
                }

                // Returns true even when another layer is current and no prompt opened; the item
                // has already been snapped back.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Handles confirmation from the removal prompt. The item and its shadow are parked,
        /// deactivated and returned to their type's pools, the tile becomes NO_ITEM with its badge
        /// hidden, and the map is saved. Nothing is removed if the item now on that tile has a
        /// different type from the one being removed.
        /// </summary>
        private void RomoveItem(MergeBaseItem selectItem)
        {
            if (selectItem.CurTile.Item.GetComponent<MergeBaseItem>().BaseItemType != selectItem.BaseItemType)
            {
                Debug.Log("test___RomoveItem");
                return;
            }
            selectItem.gameObject.transform.localPosition = new Vector3(-200, -200, -200);
            selectItem.gameObject.SetActive(false);
            GameObjectPoolManager.GetInstance().GetPool(selectItem.BaseItemType.ToString()).Store(selectItem.gameObject);
            selectItem.CurTile.Item = null;
            selectItem.CurTile.ItemState = MergeDef.MergeItemState.NO_ITEM;

            
            selectItem.CurTile.ItemShadow.transform.localPosition = new Vector3(-200, -200, -200);
            selectItem.CurTile.ItemShadow.SetActive(false);
            GameObjectPoolManager.GetInstance().GetPool(selectItem.BaseItemType.ToString() + "_shadow").Store(selectItem.CurTile.ItemShadow);
            selectItem.CurTile.ItemShadow = null;
            
            
            SetTileItemLv(selectItem.CurTile, MergeItemType.LV_END, true);
            MsgSaveMapData();
        }

        /// <summary>
        /// The prompt was cancelled, so the item returns to its tile position.
        /// </summary>
        private void CancelRomoveItem(MergeBaseItem selectItem)
        {
            selectItem.ResetLastPos();
        }
        #endregion

        #region 新Item 创建和管理
        //根据配置表随机出来的时间，随机出来开什么颜色的物体，暂时以时间性
        private void RandItemInGame()
        {
            // Runs two spawners each frame while CanRandItem is true. The first waits
            // _randItemTargetTime and asks RandItem for a type; the second waits
            // _randItemTargetTime2 and always adds LV_1. While BOXLAYER is current, a due spawner
            // returns early without resetting its timer, so it fires once that layer closes. The
            // early return in the first also skips the second for that frame.
            if (!MergeGlobalData.GetInstance().CanRandItem)
            {
                return;
            }
            _randItemTime += Time.deltaTime;
            if (_randItemTime > _randItemTargetTime)
            {
                if (MergeGlobalData.GetInstance().CurLayerIndex == GameUIDef.UILAYERINDEX.BOXLAYER)
                {
                    return;
                }
                _randItemTime = 0;
                // A full board gives null; the timer has already reset, so the next attempt comes
                // a full interval later.
                var tmpIndex = RandTileIndex();
                if (tmpIndex != null)
                {
                    // Spawned items use AddNewItem's default state, so each appears as a falling
                    // normal box.
                    AddNewItem(tmpIndex, MergeGlobalData.GetInstance().RandItem(CurMergeSceneIndex));
                    MsgSaveMapData();
                }
            }

            _randItemTime2 += Time.deltaTime;
            if (_randItemTime2 > _randItemTargetTime2)
            {
                if (MergeGlobalData.GetInstance().CurLayerIndex == GameUIDef.UILAYERINDEX.BOXLAYER)
                {
                    return;
                }
                _randItemTime2 = 0;
                _randItemTargetTime2 = MergeGlobalData.GetInstance().GetRandItemTime2(CurMergeSceneIndex);

                var tmpIndex = RandTileIndex();
                if (tmpIndex != null)
                {
                    AddNewItem(tmpIndex, MergeItemType.LV_1);
                    MsgSaveMapData();
                }
            }
        }
        //随机一个格子出来
        private MergeDef.MergeMapTile RandTileIndex()
        {
            // Collects every NO_ITEM tile and picks one uniformly. Random.Range with ints excludes
            // the upper bound, so with 5 empty tiles the index is 0 to 4. Locked tiles, boxes and
            // working items are never chosen.
            List<MergeDef.MergeMapTile> emptyTiles = new List<MergeDef.MergeMapTile>();
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.NO_ITEM)
                    {
                        emptyTiles.Add(mapRowAndCol[i][j]);
                    }
                }
            }
            if (emptyTiles.Count > 0)
            {
                int len = UnityEngine.Random.Range(0, emptyTiles.Count);
                return emptyTiles[len];
            }
            return null;
        }
        //物体播放工作完成的效果时回掉
        private void MsgWorkToIdleCallBack(MergeBaseItem selectItem)
        {
            // Only saves the map; no tile of the board is changed here.
            MsgSaveMapData();
        }
        //敲门接口
        private void AddNewItemByShop(MergeItemType type)
        {
            // Places a purchased or game-box item as a BOX_PRE_SHOP box on the first empty tile in
            // row-major order, saves, and queues the tile so the fall plays when the shop or game
            // box closes. With no empty tile, nothing is added or queued.
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                bool ifFind = false;
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.NO_ITEM)
                    {
                        AddNewItem(mapRowAndCol[i][j],type,MergeDef.MergeItemState.BOX_PRE_SHOP);
                        MsgSaveMapData();
                        // Only the tile is queued, and StartFallShowItem reads tmpTile.Item later,
                        // so each queued tile is expected to still hold its box at that point.
                        _preToSHowItwem.Add(mapRowAndCol[i][j]);
                        ifFind = true;
                        break;
                    }
                }
                if (ifFind)
                {
                    break;
                }
            }
        }
        //创建一个新的Item， Tmptile 传入的位置
        private void AddNewItem(MergeDef.MergeMapTile tmptile, MergeItemType type, MergeDef.MergeItemState state = MergeDef.MergeItemState.BOX_SHOW_NORMAL)
        {
            // The state is set first because InstantiateBaseItem picks visibility and animation
            // from it; the default BOX_SHOW_NORMAL produces a falling normal box.
            tmptile.ItemState = state;
            InstantiateBaseItem(tmptile,type);
        }
        //商店购买的时候，物体逐个展示一下
        private void MsgShowItemOnShopBack()
        {
            // Runs on both MSG_MERGE_SHOP_BACK and MSG_MERGE_GAEMBOX_BACK.
            StartCoroutine(StartFallShowItem());
        }
        /// <summary>
        /// Plays the fall for each queued box 0.05 seconds apart, then empties the queue. With
        /// three boxes, the last fall starts 0.1 seconds after the first.
        /// </summary>
        IEnumerator StartFallShowItem()
        {
            for (int i = 0; i < _preToSHowItwem.Count; i++)
            {
                MergeDef.MergeMapTile tmpTile = _preToSHowItwem[i];
                MergeBaseItem boxItem = tmpTile.Item.gameObject.GetComponent<MergeBaseItem>();
                boxItem.PlayBoxFall();
                yield return new WaitForSeconds(0.05f);
            }
            _preToSHowItwem.Clear();
            yield return null;
        }
        
        /// <summary>
        /// Writes the whole grid for this scene through MergeGlobalData.
        /// </summary>
        private void MsgSaveMapData()
        {
            MergeGlobalData.GetInstance().SaveMapData(mapRowAndCol,CurMergeSceneIndex);
        }
        //根据LogicIndex获取 Tile
        private MergeDef.MergeMapTile GetTileByLogicIndex(int index)
        {
            // Returns the first tile with the given logic index, scanning rows top to bottom, or
            // null. Cells created without saved data all carry -1.
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].LogicIndex == index)
                    {
                        return mapRowAndCol[i][j];
                    }
                }
            }
            return null;
        }
        
        //设置Lv 显示
        private void SetTileItemLv(MergeDef.MergeMapTile tmpTile, MergeItemType type,bool ifHide = false)
        {
            // Shows the tile's level badge with the type's integer value as its text, or hides it
            // when ifHide is true; in that case the type is ignored and callers pass LV_END. Each
            // time the badge is shown its scale is set to MergeDef.ItemBgLvSc.
            if (ifHide)
            {
                tmpTile.ItemLv.SetActive(false);
                return;
            }
            if (!tmpTile.ItemLv.activeInHierarchy)
            {
                tmpTile.ItemLv.SetActive(true);
            }
            Text typeText = UnityHelper.FindTheChildNode(tmpTile.ItemLv, "lv").gameObject.GetComponent<Text>();
            typeText.text = ((int) type).ToString();
            //骚操作，修改Lv的Item的大小
            tmpTile.ItemLv.transform.localScale = MergeDef.GetInstance().ItemBgLvSc;
        }
        #endregion
        
        #region 商店事件监听对应的方法
        /// <summary>
        /// A box has revealed its role, so the tile's level badge is shown for the revealed type
        /// and the map is saved.
        /// </summary>
        private void BoxItemShow(MergeDef.MergeMapTile tmpTile, MergeItemType type)
        {
            SetTileItemLv(tmpTile, type);
            MsgSaveMapData();
        }
        #endregion
        #region 锁定、解锁格子的事件相关
        //创建下一个能够解锁的格子
        private void CreateNextUnlockTile(int logicIndex = -1)
        {
            //如果地图已满，屏蔽掉
            if (MergeGlobalData.GetInstance().GetMergeSceneTileCount(CurMergeSceneIndex) >= MergeDef.MaxTileCount && logicIndex == -1)
            {
                // Without an explicit index, a scene whose tile count has reached MaxTileCount has
                // no next tile to mark.
                return;
            }
            // Marks a locked tile as the next one to unlock by replacing its lock child with the
            // next-unlock prefab, which is also named lock. With logicIndex -1 the target is the
            // tile whose logic index equals the scene's tile count, so a count of 6 marks logic
            // index 6. Indices at or beyond MaxTileCount, or with no matching tile, do nothing.
            if (logicIndex >= MergeDef.MaxTileCount)
            {
                return;
            }
            
            MergeDef.MergeMapTile tmpTile;
            if (logicIndex != -1)
            {
                tmpTile = GetTileByLogicIndex(logicIndex);
            }
            else
            {
                int tileIndex = MergeGlobalData.GetInstance().GetMergeSceneTileCount(CurMergeSceneIndex);
                tmpTile = GetTileByLogicIndex(tileIndex);
            }
            
            if (tmpTile == null)
            {
                return;
            }
            //修改上一个为默认的 lock状态
            var preSurlock = UnityHelper.FindTheChildNode(tmpTile.TileBg, "lock");
            // Object.Destroy removes the old child only at the end of the frame, so for this frame
            // two children named lock exist under the background.
            if (preSurlock != null)
            {
                GameObject.Destroy(preSurlock.gameObject);
            }
            
            GameObject tmpObj = GameObject.Instantiate(_tileBgNextUnLock);
            tmpObj.transform.parent = tmpTile.TileBg.transform;
            tmpObj.transform.localPosition = new Vector3(0, 0, 0);
            tmpObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
            tmpObj.name = "lock";
            // The marker receives the current item scale, which SetTileScale changes when the grid
            // grows.
            tmpObj.GetComponent<NextUnlockTile>().ItemScale = _itemScale.x;
        }
        
        

        #endregion

        /// <summary>
        /// Chooses the grid shape and sizes for this scene: 3 rows by 4 columns when IfMapIsMin is
        /// true, else 4 by 5. It multiplies MergeDef's base tile, background, item and hit-box
        /// sizes by GetMapItemScale. It runs at init and again in ShowMaxMapByAnim, so the grown
        /// grid uses the new values.
        /// </summary>
        private void SetTileScale()
        {
            if (MergeGlobalData.GetInstance().IfMapIsMin(CurMergeSceneIndex))
            {
                _mapRowSize = 3;
                _mapColSize = 4;
            }
            else
            {
                _mapRowSize = 4;
                _mapColSize = 5;
            }
            _tileItemSize = MergeGlobalData.GetInstance().GetMapItemScale(CurMergeSceneIndex) * MergeDef.GetInstance().TileItemSize;
            _stageBgScale = MergeGlobalData.GetInstance().GetMapItemScale(CurMergeSceneIndex) * MergeDef.GetInstance().StageBgScale;
            _itemScale = MergeGlobalData.GetInstance().GetMapItemScale(CurMergeSceneIndex) * MergeDef.GetInstance().ItemScale;
            _baseItemSize = MergeGlobalData.GetInstance().GetMapItemScale(CurMergeSceneIndex) * MergeDef.GetInstance().BaseItemSize;
        }
        #region 动画
        //地图自动调整布局
        private void ResetTile(int rowIndex,List<MergeDef.MergeMapTile> mapTileRow)
        {
            // Moves an existing row to the positions of the current grid shape. Each tile's Pos
            // and MapIndex values are rewritten at once; backgrounds and items tween there over
            // 0.5 seconds with OutQuart, and shadows jump directly. SetTileScale must run first so
            // the position helpers use the new row and column counts.
            List<float> dimItemXPos = GetRowItemPosX();
            //计算每个TileItem 的 Y坐标
            List<float> dimItemYPos = GetItemPosY();
            for (int i = 0; i < mapTileRow.Count; i++)
            {
                mapTileRow[i].Pos = new Vector3(dimItemXPos[i], dimItemYPos[rowIndex],MergeDef.ItemPosZ);
                Vector3 tmpBgPos = new Vector3(dimItemXPos[i],dimItemYPos[rowIndex],MergeDef.TitlePosZ);
                
                
                
                // Tiles holding an item also hold a shadow, which is snapped into place and
                // rescaled rather than tweened.
                if (mapTileRow[i].Item != null)
                {
                    mapTileRow[i].ItemShadow.transform.localPosition = mapTileRow[i].Pos;
                    mapTileRow[i].ItemShadow.transform.localScale = _itemScale;
                    mapTileRow[i].Item.transform.DOScale(_itemScale, 0.5f).SetEase(Ease.OutQuart);
                    mapTileRow[i].Item.transform.DOLocalMove(mapTileRow[i].Pos, 0.5f).SetEase(Ease.OutQuart);
                }

                mapTileRow[i].TileBg.transform.DOLocalMove(tmpBgPos, 0.5f).SetEase(Ease.OutQuart);
                mapTileRow[i].TileBg.transform.DOScale(_stageBgScale, 0.5f).SetEase(Ease.OutQuart);
                mapTileRow[i].MapIndex_x = i;
                mapTileRow[i].MapIndex_y = rowIndex;
            }
        }
        //笔记本购买的时候，自动购买一个物体加载进去
        private void MsgQuickBuyItem()
        {
            // Puts an LV_1 item on the first empty tile in row-major order with IDLE_SHOW_QUCIK,
            // so InstantiateBaseItem plays the quick show animation, then saves. A full board adds
            // nothing.
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.NO_ITEM)
                    {
                        AddNewItem(mapRowAndCol[i][j],MergeItemType.LV_1,MergeDef.MergeItemState.IDLE_SHOW_QUCIK);
                        MsgSaveMapData();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Same first-empty-tile placement with a chosen type and state; the tutorial uses it to
        /// drop an LV_2 normal box at step T_7_CLICK2.
        /// </summary>
        private void NewItemInMap(MergeItemType itemType = MergeItemType.LV_1, MergeDef.MergeItemState itemState = MergeDef.MergeItemState.BOX_SHOW_NORMAL)
        {
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.NO_ITEM)
                    {
                        AddNewItem(mapRowAndCol[i][j],itemType,itemState);
                        MsgSaveMapData();
                        return;
                    }
                }
            }
        }
        #endregion

        #region unLockTileAnim


        /// <summary>
        /// Starts the unlock effect for a tile; a null tile, as from an unknown logic index, does
        /// nothing.
        /// </summary>
        private void UnlockTileShowAnim(MergeDef.MergeMapTile tmpTile)
        {
            if (tmpTile == null)
            {
                return;
            }
            StartCoroutine(UnTileCoroutineAnim(tmpTile));
        }

        /// <summary>
        /// addTile is how many tiles a bonus just unlocked; BonusUnlockTileShow animates them one
        /// after another.
        /// </summary>
        private void MsgBonusUnlockTileAnim(int addTile)
        {
            StartCoroutine(BonusUnlockTileShow(addTile));
        }

        //出现锁的格子
        private void MsgUnlockTileAnim()
        {
            
            // Plays the unlock that UnlockTileByLogic prepared. Switching to UNLOCK_TILE stops
            // spawning until UnTileCoroutineAnim restores RUN. If the grid also grew, the growth
            // animates first and logic index 11 unlocks one second later; otherwise the stored
            // index unlocks at once. The pending index is then cleared, so a repeated event does
            // nothing.
            if(_nextUnlockTileLogicIndex > -1)
           {
               _mergePlayState = MergeDef.MergePlayState.UNLOCK_TILE;
                if (_willLockMaxMapTile != null)
                {
                    ShowMaxMapByAnim(_willLockMaxMapTile);
                    _willLockMaxMapTile = null;
                    DOTween.Sequence().AppendInterval(1.0f).AppendCallback(() =>
                    {
                        UnlockTileShowAnim(GetTileByLogicIndex(11));
                    }).Play();
                }
                else
                {
                    UnlockTileShowAnim(GetTileByLogicIndex(_nextUnlockTileLogicIndex));
                }
                _nextUnlockTileLogicIndex = -1;
            }
        }

        /// <summary>
        /// Asks MergeGlobalData for the next tile to unlock; -1 means none. On success it stores
        /// the index for MsgUnlockTileAnim, grows the grid when MergeGlobalData says so, sets the
        /// tile to NO_ITEM and saves. The tile can take items before its animation plays.
        /// </summary>
        private bool UnlockTileByLogic()
        {
            bool ifLockMaxMap = false;
            int logicIndex = MergeGlobalData.GetInstance().UnlockTile(CurMergeSceneIndex,out ifLockMaxMap);
            if (logicIndex > -1)
            {
                _nextUnlockTileLogicIndex = logicIndex;
                if (ifLockMaxMap)
                {
                    // The grid is grown before the tile lookup below, so a logic index that
                    // belongs to one of the new tiles is found.
                    _willLockMaxMapTile = SetMaxMapByLogic();        
                }

                MergeDef.MergeMapTile tile = GetTileByLogicIndex(logicIndex);
                tile.ItemState = MergeDef.MergeItemState.NO_ITEM;
                MsgSaveMapData();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Grows the grid from 3x4 to 4x5 in data. It sets this scene's id_7_ flag, has
        /// MergeGlobalData reassign logic indices, inserts a locked tile at the front of rows 0 to
        /// 2 and appends a locked fourth row of five. Positions come from the old layout, and
        /// ShowMaxMapByAnim moves everything later. The new backgrounds are hidden and returned.
        /// </summary>
        private List<GameObject> SetMaxMapByLogic()
        {
            UserFileData.GetInstance().SetBoolForKey("id_7_" + CurMergeSceneIndex, true);
            MergeGlobalData.GetInstance().SetMapTileLogicIndex();

            List<float> dimItemYPos = GetItemPosY();
            List<float> dimItemXPos = GetRowItemPosX();
            List<GameObject> showLock = new List<GameObject>();
            //第一行
            for (int i = 0; i < 3; i++)
            {
                // Logic indices for the new tiles come from this scene's [row, column] table after
                // SetMapTileLogicIndex; here it reads column 0 of rows 0 to 2.
                MergeGlobalData.MapDataKey dimMapDat = new MergeGlobalData.MapDataKey();
                dimMapDat.logicIndex = MergeGlobalData.GetInstance().GetMapLogicIndex(CurMergeSceneIndex)[i,0];
                dimMapDat.state = MergeDef.MergeItemState.TILE_LOCK;
                MergeDef.MergeMapTile newTile = CreateTile(0, i,
                    new Vector2(dimItemXPos[0] - (_tileItemSize.x + MergeDef.TileDis.x), dimItemYPos[i]), dimMapDat);
                // Inserting at index 0 shifts the existing tiles right in the list, but their
                // MapIndex_x values stay as they were until ResetTile rewrites them.
                mapRowAndCol[i].Insert(0, newTile);
                showLock.Add(newTile.TileBg);
                newTile.TileBg.SetActive(false);
                
            }
            //第四行
            List<MergeDef.MergeMapTile> tmpList = new List<MergeDef.MergeMapTile>(); 
            // The fourth row reads x from mapRowAndCol[2][i], which has five entries only because
            // the loop above already inserted the new first column.
            for (int i = 0; i < 5; i++)
            {
                MergeGlobalData.MapDataKey dimMapDat = new MergeGlobalData.MapDataKey();
                dimMapDat.logicIndex = MergeGlobalData.GetInstance().GetMapLogicIndex(CurMergeSceneIndex)[3,i];
                dimMapDat.state = MergeDef.MergeItemState.TILE_LOCK;
                MergeDef.MergeMapTile newTile = CreateTile(i, 3, new Vector2(mapRowAndCol[2][i].Pos.x, dimItemYPos[2] - (_tileItemSize.y + MergeDef.TileDis.y)), dimMapDat);
                tmpList.Add(newTile);
                showLock.Add(newTile.TileBg);
                newTile.TileBg.SetActive(false);
            }
            // Appended last, so it becomes row 3.
            mapRowAndCol.Add(tmpList);
            MsgSaveMapData();
            return showLock;
        }
        /// <summary>
        /// Reveals the grown grid. SetTileScale switches to the new shape and sizes, ResetTile
        /// animates rows 0 to 3, and each new tile's lockicon pops from zero scale with InOutBack
        /// over 0.6 + 0.15*i seconds. With eight tiles the durations run from 0.6 to 1.65 seconds.
        /// </summary>
        private void ShowMaxMapByAnim(List<GameObject> showLock)
        {
            SetTileScale();
            for (int i = 0; i < 4; i++)
            {
                ResetTile(i,mapRowAndCol[i]);
            }

            for (int i = 0; i < showLock.Count; i++)
            {
                showLock[i].SetActive(true);
                Transform lockTran = UnityHelper.FindTheChildNode(showLock[i],"lockicon");
                lockTran.localScale = Vector3.zero;
                lockTran.DOScale(new Vector3(1f,1f,1f), 0.6f + 0.15f * i).SetEase(Ease.InOutBack);
            }
        }
        
        //bonus锁住一个格子
        private void MsgBonusUnlockTileByLogic()
        {
            // Unlocks in data the tile whose logic index is one less than the scene's current tile
            // count; a count of 12 opens index 11, which first grows the grid through
            // SetMaxMapByLogic. The tile becomes NO_ITEM and the map is saved, and the animation
            // arrives separately through MSG_BONUS_UNLOCK_TILE_ANIM.
            int index = MergeGlobalData.GetInstance().GetMergeSceneTileCount(CurMergeSceneIndex) - 1;
            //如果地图已满，屏蔽掉
            if (index >= MergeDef.MaxTileCount)
            {
                return;
            }

            if (index == 11)
            {
                _willLockMaxMapTile =  SetMaxMapByLogic();     
            }         
            MergeDef.MergeMapTile tile = GetTileByLogicIndex(index);
            tile.ItemState = MergeDef.MergeItemState.NO_ITEM;
            MsgSaveMapData();
        }
        #endregion

        #region 动画协同
        //解锁格子的动画
        IEnumerator BonusUnlockTileShow(int addTile)
        {
            // Animates the last addTile tiles of the scene's count one every 1.3 seconds, in
            // UNLOCK_TILE state so nothing spawns meanwhile. Each pass sets _bonusWillUnlockIndex
            // to the following index, and UnTileCoroutineAnim reads it 0.6 seconds in, before the
            // next pass changes it. With a count of 8 and addTile 2, indices 6 and 7 animate,
            // marking 7 and then 8.
            _bonusTileUnlockAnim = true;
            _mergePlayState = MergeDef.MergePlayState.UNLOCK_TILE;
            int tileCount = MergeGlobalData.GetInstance().GetMergeSceneTileCount(CurMergeSceneIndex);
            int lastCount = tileCount - addTile;
            //如果地图已满，屏蔽掉
            if (lastCount >= MergeDef.MaxTileCount)
            {
                // When the tiles before this bonus had already filled the map, the flags are
                // restored and nothing animates.
                _bonusTileUnlockAnim = false;
                _mergePlayState = MergeDef.MergePlayState.RUN;
                yield break;
            }
            for (int i = 0; i < addTile; i++)
            {
                int lastIndex = lastCount + i;
                _bonusWillUnlockIndex = lastIndex + 1;
                // Reaching index 11 first plays the pending grid growth built by
                // MsgBonusUnlockTileByLogic, waits 1.5 seconds, unlocks that tile and then waits
                // the usual 1.3 seconds.
                if (lastIndex == 11)
                {
                    if (_willLockMaxMapTile != null)
                    {
                        ShowMaxMapByAnim(_willLockMaxMapTile);
                        _willLockMaxMapTile = null;
                    }
                    yield return new WaitForSeconds(1.5f);
                    UnlockTileShowAnim(GetTileByLogicIndex(11));
                    yield return new WaitForSeconds(1.3f);
                }
                else
                {
                    UnlockTileShowAnim(GetTileByLogicIndex(lastIndex));
                    yield return new WaitForSeconds(1.3f);
                }
                
            }
            _bonusWillUnlockIndex = -1;
            _bonusTileUnlockAnim = false;
            _mergePlayState = MergeDef.MergePlayState.RUN;
            yield return null;
        }
        //解锁特效
        IEnumerator UnTileCoroutineAnim(MergeDef.MergeMapTile tmpTile)
        {
            // Unlock effect for one tile. It shows the stage again and finds the lock child; a
            // next-unlock marker plays its animation, while a plain lock is destroyed at once. The
            // following tile is then marked through CreateNextUnlockTile. Outside a bonus sequence
            // the state returns to RUN at the end; during one, BonusUnlockTileShow does that.
            UnityHelper.FindTheChildNode(tmpTile.TileBg, "stage").gameObject.SetActive(true);
            Transform lockNode = UnityHelper.FindTheChildNode(tmpTile.TileBg, "lock");
            NextUnlockTile nextTile = lockNode.gameObject.GetComponent<NextUnlockTile>();
            if (nextTile != null)
            {
                nextTile.ItemScale = _itemScale.x;
            }
            yield return new WaitForSeconds(0.1f);
            if (nextTile != null)
            {
                nextTile.ShowUnlockAnim();
            }
            else
            {
                GameObject.Destroy(lockNode.gameObject);
            }
            // Timing: 0.1 seconds, then 0.5 before marking the next tile, then 0.55 before
            // removing the old marker, 1.15 seconds in total.
            yield return new WaitForSeconds(0.5f);
            
            //移除之前的 lock
            CreateNextUnlockTile(_bonusWillUnlockIndex);
            yield return new WaitForSeconds(0.55f);
            // A Unity object already destroyed compares equal to null, so a plain lock removed
            // earlier is not destroyed a second time.
            if (lockNode != null)
            {
                GameObject.Destroy(lockNode.gameObject);
            }
            if (!_bonusTileUnlockAnim)
            {   
                _mergePlayState = MergeDef.MergePlayState.RUN;
            }
            yield return null;
            
        }
        #endregion

        /// <summary>
        /// Highlights every IDLE or IDLE_SHOW item of the given type except the one at column x,
        /// row y. Each match shows its tile's merge_guangquan child and hides its stage child, and
        /// both are recorded for HideSameItemIcon. x is compared with the column index j and y with
        /// the row index i.
        /// </summary>
        private void ShowSameItemIcon(MergeItemType type,int x,int y)
        {
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE 
                        || mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE_SHOW)
                    {
                        if (mapRowAndCol[i][j].Item.GetComponent<MergeBaseItem>().BaseItemType == type)
                        {
                            if (i == y && j == x)
                            {
                                continue;
                            }
                            Transform lTrans = UnityHelper.FindTheChildNode(mapRowAndCol[i][j].TileBg, "merge_guangquan");
                            if (lTrans != null)
                            {
                                lTrans.gameObject.SetActive(true);
                                _ShowSameIcon.Add(lTrans.gameObject);
                            }

                            Transform ltr = UnityHelper.FindTheChildNode(mapRowAndCol[i][j].TileBg, "stage");
                            if (ltr != null)
                            {
                                ltr.gameObject.SetActive(false);
                                _ShowStageIcon.Add(ltr.gameObject);
                            }
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Undoes ShowSameItemIcon and empties both lists, so a second call with nothing
        /// highlighted does nothing.
        /// </summary>
        private void HideSameItemIcon()
        {
            for (int i = 0; i < _ShowSameIcon.Count; i++)
            {
                _ShowSameIcon[i].SetActive(false);
            }

            for (int i = 0; i < _ShowStageIcon.Count; i++)
            {
                _ShowStageIcon[i].SetActive(true);
            }
            _ShowSameIcon.Clear();
            _ShowStageIcon.Clear();
        }
        #region game 启动时候开始检查
        /// <summary>
        /// Runs once after the grid is built. WORK tiles add their type and logic index to
        /// MSG_GAMGSTART_CHECK_WORKER and their output to MSG_GAMECOLLECT_OUTPUT. Box tiles from
        /// BOX_IDLE through BOX_IDLE_SHOP add to the value used for the offline reward. Finally the
        /// spawn intervals are loaded.
        /// </summary>
        private void GameStartCkeck()
        {
            // The tutorial hint is rebuilt before the scan, on the board as restored from saved
            // data.
            CheckNewPlayerGuide();
            
            List<MergeItemType> workTypeList = new List<MergeItemType>();
            List<int> workLogicIndex = new List<int>();
            double workOutput = 0;
            double nowBonusValue = 0;
            foreach (List<MergeDef.MergeMapTile> tileRow in mapRowAndCol)
            {
                
                for (int i = 0; i < tileRow.Count; i++)
                {
                    if (tileRow[i].ItemState == MergeDef.MergeItemState.WORK)
                    {
                        MergeItemType type = tileRow[i].Item.GetComponent<MergeBaseItem>().BaseItemType;
                        workTypeList.Add(type);
                        workLogicIndex.Add(tileRow[i].LogicIndex);
                        workOutput += MergeGlobalData.GetInstance().GetItemBonusOutPut(MergeGlobalData.GetInstance().CurSceneIndex,type);
                    }
                    // The inclusive BOX_IDLE to BOX_IDLE_SHOP range depends on the declaration
                    // order of MergeItemState; any state declared between them is counted as well.
                    if (tileRow[i].ItemState >= MergeDef.MergeItemState.BOX_IDLE && 
                        tileRow[i].ItemState <= MergeDef.MergeItemState.BOX_IDLE_SHOP)
                    {
                        nowBonusValue += MergeGlobalData.GetInstance().GetItemBonusOutPut(MergeGlobalData.GetInstance().CurSceneIndex,tileRow[i].Item.GetComponent<MergeBaseItem>().BaseItemType);
                    }
                }
            }
            //检查当前是否有正在工作的物体
            Messenger.Broadcast<List<MergeItemType>,List<int>>("MSG_GAMGSTART_CHECK_WORKER", workTypeList, workLogicIndex);
            Messenger.Broadcast<double>("MSG_GAMECOLLECT_OUTPUT", workOutput);
            // Offline earnings use the box value summed above, not the working output broadcast
            // just before.
            CkeckShowOffLineLayer(nowBonusValue);
            MsgRandTimeChange();
        }

        /// <summary>
        /// Handles MSG_REFRESH_BONUS_TO_OUTPUT by summing the working items' output with the same
        /// rule as GameStartCkeck and broadcasting the total again.
        /// </summary>
        private void CheckGameCollectOutPut()
        {
            double workOutput = 0;
            foreach (List<MergeDef.MergeMapTile> tileRow in mapRowAndCol)
            {
                
                for (int i = 0; i < tileRow.Count; i++)
                {
                    if (tileRow[i].ItemState == MergeDef.MergeItemState.WORK)
                    {
                        MergeItemType type = tileRow[i].Item.GetComponent<MergeBaseItem>().BaseItemType;
                        workOutput += MergeGlobalData.GetInstance().GetItemBonusOutPut(MergeGlobalData.GetInstance().CurSceneIndex,type);
                    }
                }
            }
            Messenger.Broadcast<double>("MSG_GAMECOLLECT_OUTPUT", workOutput);
        } 
        
        /// <summary>
        /// Same box-value sum as GameStartCkeck, used when an offline reward is calculated again.
        /// </summary>
        private double GetItemBonusOutPut()
        {   
            double nowBonusValue = 0;
            foreach (List<MergeDef.MergeMapTile> tileRow in mapRowAndCol)
            {
                
                for (int i = 0; i < tileRow.Count; i++)
                {
                    if (tileRow[i].ItemState >= MergeDef.MergeItemState.BOX_IDLE && 
                        tileRow[i].ItemState <= MergeDef.MergeItemState.BOX_IDLE_SHOP)
                    {
                        nowBonusValue += MergeGlobalData.GetInstance().GetItemBonusOutPut(MergeGlobalData.GetInstance().CurSceneIndex,tileRow[i].Item.GetComponent<MergeBaseItem>().BaseItemType);
                    }
                }
            }
            return nowBonusValue;
        }

        /// <summary>
        /// Turns offline seconds into a reward: each 15 seconds earns outPut times a rate that
        /// falls over time. The rate is 10% for the first hour, 7.5% for the second, 5% for the
        /// next two, 4% for the next four, 3% for the next four, then 2% for at most twelve more.
        /// Zero or negative seconds give 0.
        /// </summary>
        private double CalcOfflineOutPut(double outPut, int offlineSec)
        {
            if (offlineSec <= 0)
            {
                return 0;
            }
            double allOutPut = 0;
            // Each full band pays its seconds divided by 15 times the rate; 240 = 3600/15 for one
            // hour. For 5400 seconds and an outPut of 10: 240 × 10 × 0.10 = 240 for the first
            // hour, then 1800/15 × 10 × 0.075 = 90, returning 330.
            if (offlineSec > 60 * 60)
            {
                //前面60分钟，算一次
                allOutPut = 240  * outPut * 0.10;
            }
            else
            {   
                // Exactly 3600 seconds lands here and gives 240 × outPut × 0.10, the same value as
                // a full first band.
                return ((double)offlineSec / 15) * outPut * 0.10;;
            }
            offlineSec = offlineSec - 60 * 60;
            if (offlineSec > 60 * 60)
            {   
                //第二个60分钟，算一次
                allOutPut += 240  * outPut * 0.075;
            }
            else
            {
                return allOutPut + ((double)offlineSec / 15) * outPut * 0.075;;
            }
            offlineSec = offlineSec - 60*60;
            //算以后所有的
            if (offlineSec > 120 * 60)
            {
                // 480 = 7200/15 for the two-hour band.
                allOutPut += 480 * outPut * 0.050;
            }
            else
            {
                return allOutPut + ((double)offlineSec / 15) * outPut * 0.05;;
            }
            offlineSec = offlineSec - 120*60;
            if (offlineSec > 240 * 60)
            {
                // 960 = 14400/15 for a four-hour band; the next band has the same length at 3%.
                allOutPut += 960 * outPut * 0.040;
            }
            else
            {
                return allOutPut + ((double)offlineSec / 15) * outPut * 0.04;;
            }
            offlineSec = offlineSec - 240*60;
            if (offlineSec > 240 * 60)
            {
                allOutPut += 960 * outPut * 0.030;
            }
            else
            {
                return allOutPut + ((double)offlineSec / 15) * outPut * 0.03;;
            }
            //新增12小时
            offlineSec = offlineSec - 240*60;
            if (offlineSec > 12 * 3600)
            {
                // The last band is capped at 12 hours (2880 = 43200/15), so time beyond 24 hours
                // in total adds nothing.
                return allOutPut + 2880 * outPut * 0.020;
            }
            return allOutPut + ((double)offlineSec / 15) * outPut * 0.02;

        }

        /// <summary>
        /// Computes the offline reward. It shows OffLineRewardLayer for a reward of at least 1, and
        /// otherwise allows and saves the end time right away. With offlineSecTmp at its default
        /// -1, the seconds are GetCurSec minus the stored id_12 value, and a stored 0 means no
        /// offline time. Any value of 0 or more is used as given.
        /// </summary>
        private void CkeckShowOffLineLayer(double allOutPut,int offlineSecTmp = -1)
        {
            int offlineSec = 0;
            if (offlineSecTmp <= -1)
            {
                int preTime = UserFileData.GetInstance().GetIntForKey("id_12");
                if (preTime == 0)
                {
                    offlineSec = 0;
                }
                else
                {
                    int curTime = MergeGlobalData.GetInstance().GetCurSec();
                    offlineSec = curTime - preTime;
                }
            }
            else
            {
                offlineSec = offlineSecTmp;
            }
            
            double offlineOutPut = CalcOfflineOutPut(allOutPut, offlineSec);
            // Rewards below 1 are dropped; 10 offline seconds, for example, give 10/15 × outPut ×
            // 0.1.
            if (offlineOutPut >= 1)
            {
                GameObject showOffLineLayer = UIManager.GetInstance().ShowUIForms("OffLineRewardLayer","merge_ui_1");
                showOffLineLayer.GetComponent<OffLineRewardLayer>().SetCoins(offlineOutPut);
            }
            else
            {
                MergeGlobalData.GetInstance().CanSaveEndTime = true;
                MergeGlobalData.GetInstance().SaveEndGameTime(true);
            };
        }

        /// <summary>
        /// Reloads both spawn intervals for this scene, at start, on level-up and on
        /// MSG_BONUS_UNLOCK_TYPE_7. The running timers are not reset.
        /// </summary>
        private void MsgRandTimeChange()
        {
            _randItemTargetTime = MergeGlobalData.GetInstance().GetRandItemTime(CurMergeSceneIndex);
            _randItemTargetTime2 = MergeGlobalData.GetInstance().GetRandItemTime2(CurMergeSceneIndex);
        }
        //领取过离线收益，但要继续游戏了
        private void MsgResumeOffLineCalc(int offLineTime)
        {
            // MSG_RESUME_SHOW_OFFLINE_REWARD passes the seconds to credit, and the box value is
            // taken from the current board.
            CkeckShowOffLineLayer(GetItemBonusOutPut(), offLineTime);
        }

        #endregion

        #region 新手引导
        /// <summary>
        /// Resumes scene control first. While the guide is active and its step is below T_12, it
        /// pauses scene control again. The saved step then picks which hint to rebuild, so a
        /// restarted session returns to the current tutorial screen; steps not listed show nothing.
        /// </summary>
        private void CheckNewPlayerGuide()
        {
            SceneProcessManager.m_Instance.ResumeSceneCtrlByTutorial();
            if (!MergeGlobalData.GetInstance().IfNewPlayerGuide)
            {
                return;
            }

            if (MergeGlobalData.GetInstance().GetNewPlayerGuide() < (int)MergeDef.MergeTutorialState.T_12)
            {
                SceneProcessManager.m_Instance.PauseSceneCtrlByTutorial();
            }
            switch (MergeGlobalData.GetInstance().GetNewPlayerGuide())
            {
                case (int)MergeDef.MergeTutorialState.T_1_MERGE_WITHBTCLICK:
                case (int)MergeDef.MergeTutorialState.T_2_MERGE_WITHBTCLICK2:
                    CreateQuickBuyGuideHand();
                    break;
                case (int)MergeDef.MergeTutorialState.T_3_DRAG_MERGE:
                    CreateGuideMerge();
                    break;
                case (int)MergeDef.MergeTutorialState.T_4:
                    CreateGuideWork();
                    break;
                case (int)MergeDef.MergeTutorialState.T_5:
                    Messenger.Broadcast("MSG_GUIDE_5");
                    CreateGuideCoinTip();
                    break;
                case (int)MergeDef.MergeTutorialState.T_6:
                    CreateGuideWorkBack();
                    break;
                case (int)MergeDef.MergeTutorialState.T_7_CLICK2:
                    CreateGuideClickAgain();
                    break;
                case (int)MergeDef.MergeTutorialState.T_8:
                    CreateGuideMergeAgain2();
                    
                    break;
                case (int)MergeDef.MergeTutorialState.T_12:
                    CreateGuideSwipeScene();
                    break;
                case (int)MergeDef.MergeTutorialState.T_14:
                    CreateGuideRotateScene();
                    break;
                case (int)MergeDef.MergeTutorialState.T_16:
                    CreateGuideFixScene();
                    break;
                case (int)MergeDef.MergeTutorialState.T_18:
                case (int)MergeDef.MergeTutorialState.T_19:
                    CreateGuideShop();
                    break;
                case (int)MergeDef.MergeTutorialState.T_22:
                    CreateGuideBouns();
                    break;
                case (int)MergeDef.MergeTutorialState.T_25:
                    CreateGuideRemove();
                    break;
            }
        }

        /// <summary>
        /// Creates a tapping hand under parent at GuideHandStartPos. The sequence swaps between the
        /// click_1 and click_2 sprites every 0.5 seconds and loops without end (SetLoops(-1)) until
        /// MsgGuideToStep kills it.
        /// </summary>
        private void CreateGuideHand(GameObject parent)
        {
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            _guideHand.transform.SetParent(parent.transform);
            _guideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
            _guideHand.transform.localScale = Vector3.one;
            _guideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).SetLoops(-1);            
        }
        
        /// <summary>
        /// First tutorial hint. The int key id_25 holds the last started step number, so the start
        /// event for step 1001 is sent only once. The mask animates around the quickbuy button in
        /// GameBottomLayer, 40 units above its converted y, and a hand rotated 38 degrees taps that
        /// button.
        /// </summary>
        private void CreateQuickBuyGuideHand()
        {
            if (UserFileData.GetInstance().GetIntForKey("id_25", 0) != 1)
            {
                UserFileData.GetInstance().SetIntForKey("id_25", 1);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1001_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1001"});
                
            }
            //快速购买
            Transform gameBottomLayer = UnityHelper.FindTheChildNode(this.MergeRoot.transform.parent.gameObject, "GameBottomLayer");
            Transform quickT = UnityHelper.FindTheChildNode(gameBottomLayer.gameObject, "quickbuy");
            _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
            Vector3 quickPos = _circleMaskObj.transform.InverseTransformPoint(quickT.position);
            _circleMask = _circleMaskObj.GetComponent<CircleMask>();
            _circleMask.SetPosAndSizeAnim(new Vector2(0,quickPos.y + 40), 800f,new Vector2(0,quickPos.y +40),219, 0.5f) ;
            _circleMaskObj.transform.localPosition = new Vector3(0,0,0 - 1000f);
            
            
            //手指进入动画播放
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            _guideHand.transform.SetParent(UnityHelper.FindTheChildNode(gameBottomLayer.gameObject, "quickbuy"));
            _guideHand.transform.localPosition = new Vector3(255,25, 0 - 1000f);
            _guideHand.transform.localScale = Vector3.one;
            _guideHand.transform.localRotation = Quaternion.Euler(new Vector3(0,0,38));
            _guideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).SetLoops(-1);
        }
        /// <summary>
        /// Drag-merge hint. The mask hole sits half a tile width to the right of tile [0][1], and
        /// moves there with an animation when a mask already exists. The hand starts on tile
        /// [0][2]; each loop it presses, waits, then slides to local x 100 minus one tile width
        /// over one second before jumping back.
        /// </summary>
        private void CreateGuideMerge()
        {
            if (UserFileData.GetInstance().GetIntForKey("id_25", 0) != 2)
            {
                UserFileData.GetInstance().SetIntForKey("id_25", 2);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1002_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1002"});
            }
            
            //合成
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(mapRowAndCol[0][1].TileBg.transform.position);
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
                _circleMask.SetPosAndSize(new Vector2(tilePos.x + _tileItemSize.x / 2,tilePos.y),_tileItemSize.x*1.2f);
            }
            else
            {
                Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(mapRowAndCol[0][1].TileBg.transform.position);
                _circleMask.SetPosAndSizeAnimTo(new Vector2(tilePos.x + _tileItemSize.x / 2,tilePos.y),_tileItemSize.x*1.2f,0.5f);
            }
            
            _circleMaskObj.transform.localPosition = Vector3.zero;
            
            //手指进入动画播放
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            _guideHand.transform.SetParent(mapRowAndCol[0][2].TileBg.transform);
            _guideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
            _guideHand.transform.localScale = Vector3.one;
            
            
            
            _guideHandTween = DOTween.Sequence().AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).AppendInterval(1f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).Append(_guideHand.transform.DOLocalMoveX(100f - _tileItemSize.x, 1f)).AppendCallback(() => 
            {   
                _guideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
                
            }).SetLoops(-1);;       
        }

        /// <summary>
        /// Send-to-work hint. It finds the first IDLE or IDLE_SHOW item in row-major order and puts
        /// the hand on its tile, sliding up to local y 350. The mask is centred above that tile:
        /// 200 units up at 1.6 tiles wide on full-screen layouts, 220 at 1.4 otherwise, animated
        /// only when a mask already existed.
        /// </summary>
        private void CreateGuideWork()
        {
            //出现1移动到2图标，2变为作坊
            //工作台
            if (UserFileData.GetInstance().GetIntForKey("id_25", 0) != 3)
            {
                UserFileData.GetInstance().SetIntForKey("id_25", 3);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1003_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1003"});
            }
            bool ifCircleAnim = true;
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();  
                ifCircleAnim = false;
            }
            
            _circleMaskObj.transform.localPosition = Vector3.zero;
            
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                bool ifFound = false;
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE ||
                        mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE_SHOW)
                    {
                        Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(mapRowAndCol[i][j].TileBg.transform.position);

                        if (MergeDef.GetInstance().IsFuLLScreen)
                        {
                            if (ifCircleAnim)
                            {
                                _circleMask.SetPosAndSizeAnimTo(new Vector2(tilePos.x, tilePos.y + 200), _tileItemSize.x * 1.6f,1f);   
                            }
                            else
                            {
                                _circleMask.SetPosAndSize(new Vector2(tilePos.x, tilePos.y + 200), _tileItemSize.x * 1.6f);    
                            }
                        }
                        else if (ifCircleAnim)
                        {
                            _circleMask.SetPosAndSizeAnimTo(new Vector2(tilePos.x, tilePos.y + 220), _tileItemSize.x * 1.4f,1f);   
                        }
                        else
                        {
                            _circleMask.SetPosAndSize(new Vector2(tilePos.x, tilePos.y + 220), _tileItemSize.x * 1.4f);    
                        }
                        
                        _guideHand.transform.SetParent(mapRowAndCol[i][j].TileBg.transform);
                        ifFound = true;
                        break;
                    }
                }
                if (ifFound)
                {
                    break;
                }
            }
            _guideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
            _guideHand.transform.localScale = Vector3.one;
            
            _guideHandTween = DOTween.Sequence().AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).AppendInterval(1f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).Append(_guideHand.transform.DOLocalMoveY(350f, 1f)).AppendCallback(() => 
            {   
                _guideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
                
            }).SetLoops(-1);;       
        }

        //金币提示点击确定
        private void CreateGuideCoinTip()
        {
            // Coin-tip step, 1004. It reuses or opens the mask, shrinks the hole to size 0, sets a
            // fixed background height and opens the GuidecoinTip form, which MsgGuideToStep closes
            // at T_6.
            if (UserFileData.GetInstance().GetIntForKey("id_25", 0) != 4)
            {
                UserFileData.GetInstance().SetIntForKey("id_25", 4);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1004_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1004"});
            }
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
            }
            
            _circleMaskObj.transform.localPosition = Vector3.zero;
            _circleMask.SetPosAndSize(new Vector2(0,0),0,true);
            _circleMask.SetBgSize(new Vector2(0, 844.7999f));
            UIManager.GetInstance().ShowUIForms("GuidecoinTip", "merge_ui_1");
        }

        //从工作台上拿下来物体
        private void CreateGuideWorkBack()
        {
            // Step 1005. It highlights the first tile in WORK state and adds a tapping hand there;
            // an existing mask first has its background size set to zero and then animates to the
            // tile. With no working item, only the mask is shown.
            if (UserFileData.GetInstance().GetIntForKey("id_25", 0) != 5)
            {
                UserFileData.GetInstance().SetIntForKey("id_25", 5);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1005_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1005"});
            }
            bool ifCircleAnim = true;
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
                ifCircleAnim = false;
            }
            else
            {
                _circleMask.SetBgSize(new Vector2(0, 0));
            }
            
            _circleMaskObj.transform.localPosition = Vector3.zero;
            
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {
                bool ifFound = false;
                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.WORK)
                    {
                        Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(mapRowAndCol[i][j].TileBg.transform.position);
                        if (ifCircleAnim)
                        {
                            _circleMask.SetPosAndSizeAnim(new Vector2(0,0),800f,new Vector2(tilePos.x,tilePos.y), _tileItemSize.x * 0.8f);   
                        }
                        else
                        {
                            _circleMask.SetPosAndSize(new Vector2(tilePos.x,tilePos.y), _tileItemSize.x * 0.8f); 
                        }
                        
                        CreateGuideHand(mapRowAndCol[i][j].TileBg);
                        ifFound = true;
                        break;
                    }
                }
                if (ifFound)
                {
                    break;
                }
            }
        }

        //手动点击出来的盒子不是盒子，再次点击一下
        private void CreateGuideClickAgain()
        {
            // Step 1006. It finds the first box tile, idle or falling, normal or shop, whose item
            // type is LV_2, which is the box NewItemInMap dropped at T_7_CLICK2. It highlights the
            // tile, adds a tapping hand and stops at the first match.
            if (UserFileData.GetInstance().GetIntForKey("id_25", 0) != 6)
            {
                UserFileData.GetInstance().SetIntForKey("id_25", 6);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1006_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1006"});
            }
            bool ifCircleAnim = true;
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
                ifCircleAnim = false;
            }
            
            _circleMaskObj.transform.localPosition = new Vector3(0,0,0 -1000f);
            
            foreach (List<MergeDef.MergeMapTile> tileRow in mapRowAndCol)
            {
                for (int j = 0; j < tileRow.Count; j++)
                {
                    if ((tileRow[j].ItemState == MergeDef.MergeItemState.BOX_IDLE ||
                        tileRow[j].ItemState == MergeDef.MergeItemState.BOX_IDLE_SHOP || 
                        tileRow[j].ItemState == MergeDef.MergeItemState.BOX_SHOW_NORMAL || 
                        tileRow[j].ItemState == MergeDef.MergeItemState.BOX_SHOW_SHOP
                        ) && 
                        tileRow[j].Item.GetComponent<MergeBaseItem>().BaseItemType == MergeItemType.LV_2)
                    {
                        Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(tileRow[j].TileBg.transform.position);
                        if (ifCircleAnim)
                        {
                            _circleMask.SetPosAndSizeAnimTo(new Vector2(tilePos.x,tilePos.y), _tileItemSize.x * 0.8f,0.5f);   
                        }
                        else
                        {
                            _circleMask.SetPosAndSize(new Vector2(tilePos.x,tilePos.y), _tileItemSize.x * 0.8f); 
                        }
                        
                        CreateGuideHand(tileRow[j].TileBg);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Step 1007. It looks for two IDLE or IDLE_SHOW LV_2 items in row-major order. With fewer
        /// than two, the hand taps the first LV_2 item in WORK state and the method returns without
        /// touching the mask. Otherwise the mask circles the first item and the hand loops a drag
        /// from it toward the second.
        /// </summary>
        private void CreateGuideMergeAgain2()
        {
            if (UserFileData.GetInstance().GetIntForKey("id_25", 0) != 7)
            {
                UserFileData.GetInstance().SetIntForKey("id_25", 7);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1007_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1007"});
            }
            _guide_11_succ = false;
            GameObject firstNode = null;
            GameObject secondNode = null;
            int findCnt = 0;
            foreach (List<MergeDef.MergeMapTile> tileRow in mapRowAndCol)
            {
                for (int j = 0; j < tileRow.Count; j++)
                {
                    if (tileRow[j].ItemState == MergeDef.MergeItemState.IDLE ||
                        tileRow[j].ItemState == MergeDef.MergeItemState.IDLE_SHOW)
                    {
                        if (tileRow[j].Item.GetComponent<MergeBaseItem>().BaseItemType == MergeItemType.LV_2)       
                        {
                            if (findCnt == 0)
                            {
                                firstNode = tileRow[j].TileBg;
                                findCnt += 1;
                            }
                            else
                            {
                                findCnt += 1;
                                secondNode = tileRow[j].TileBg;
                                // This break leaves only the inner loop; the check after it ends
                                // the row loop once two are found.
                                break;
                            }
                        }      
                    }
                }
                if (findCnt== 2)
                {
                    _guide_11_succ = true;
                    break;
                }
            }
            //没找到，说明手还没点
            if (!_guide_11_succ)
            {
                foreach (List<MergeDef.MergeMapTile> tileRow in mapRowAndCol)
                {
                    for (int j = 0; j < tileRow.Count; j++)
                    {
                        if (tileRow[j].ItemState == MergeDef.MergeItemState.WORK
                        && tileRow[j].Item.GetComponent<MergeBaseItem>().BaseItemType == MergeItemType.LV_2)
                        {
                            CreateGuideHand(tileRow[j].TileBg);
                            return;
                        }
                    }
                }
                return;
            }

            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
                Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(firstNode.transform.position);
                _circleMask.SetPosAndSize(new Vector2( tilePos.x + _tileItemSize.x / 2,tilePos.y),_tileItemSize.x*1.2f);
            }
            else
            {
                Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(firstNode.transform.position);
                _circleMask.SetPosAndSizeAnimTo(new Vector2(tilePos.x + _tileItemSize.x / 2,tilePos.y),_tileItemSize.x*1.2f,0.5f);
            }
            
            _circleMaskObj.transform.localPosition = Vector3.zero;

            
            
            
            //手指进入动画播放
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            _guideHand.transform.SetParent(firstNode.transform);
            _guideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
            _guideHand.transform.localScale = Vector3.one;
            
            

            // movTo points from the second tile to the first, so subtracting 80% of it moves the
            // hand toward the second; tiles at x 120 and 280 give movTo.x = -160 and a target 128
            // to the right of the start.
            Vector3 movTo = firstNode.transform.localPosition - secondNode.transform.localPosition;
            _guideHandTween = DOTween.Sequence().AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).AppendInterval(1f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).Append(_guideHand.transform.DOLocalMove(MergeDef.GetInstance().GuideHandStartPos -  movTo * 0.8f, 1f)).AppendCallback(() => 
            {   
                _guideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
                
            }).SetLoops(-1);;       
        }

        /// <summary>
        /// Step 1008. It always opens a fresh mask with a zero-size hole and a fixed background
        /// height, then shows the GuideSwipeScene form, which MsgGuideToStep closes at T_13.
        /// </summary>
        private void CreateGuideSwipeScene()
        {
            if(UserFileData.GetInstance().GetIntForKey("id_25", 0) != 8){
                UserFileData.GetInstance().SetIntForKey("id_25", 8);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1008_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1008"});
            }
            
            _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
            _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
            _circleMaskObj.transform.localPosition = new Vector3(0,0, 0 -1000f);
            _circleMask.SetPosAndSize(new Vector2(0,0),0, false);
            _circleMask.SetBgSize(new Vector2(0, 767.99994f));
            UIManager.GetInstance().ShowUIForms("GuideSwipeScene", "merge_ui_1");
        }

        /// <summary>
        /// Continues step 1008 with the GuideRotateScene form. It sends no start event and builds
        /// the mask only if none exists.
        /// </summary>
        private void CreateGuideRotateScene()
        {
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
                _circleMaskObj.transform.localPosition = new Vector3(0,0, 0 -1000f);
                _circleMask.SetPosAndSize(new Vector2(0,0),0, false);
                _circleMask.SetBgSize(new Vector2(0, 767.99994f));
            }
            UIManager.GetInstance().ShowUIForms("GuideRotateScene", "merge_ui_1");
        }
        /// <summary>
        /// Step 1009. It ensures the mask exists and puts a tapping hand on the fixscenebt button
        /// inside Gamemainlayer, offset to (100, -107).
        /// </summary>
        private void CreateGuideFixScene()
        {
            if(UserFileData.GetInstance().GetIntForKey("id_25", 0) != 9){
                UserFileData.GetInstance().SetIntForKey("id_25", 9);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1009_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1009"});
            }
            //手指进入动画播放
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
                _circleMaskObj.transform.localPosition = new Vector3(0,0, 0 -1000f);
                _circleMask.SetPosAndSize(new Vector2(0,0),0, false);
                _circleMask.SetBgSize(new Vector2(0, 767.99994f));
            }
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            Transform mainLayer = UnityHelper.FindTheChildNode(this.MergeRoot.transform.parent.gameObject, "Gamemainlayer");
            _guideHand.transform.SetParent(UnityHelper.FindTheChildNode(mainLayer.gameObject, "fixscenebt"));
            _guideHand.transform.localPosition = new Vector3(100f, -107f, 0 - 1000f);
            _guideHand.transform.localScale = Vector3.one;
            _guideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).SetLoops(-1);
        }

        /// <summary>
        /// Step 1010. It pauses scene control, shows the go-to-shop tip, animates a fresh mask
        /// around shopbt in GameBottomLayer and adds a hand rotated 212 degrees tapping that
        /// button. MsgGuideToStep removes the hand, tip and mask at T_19.
        /// </summary>
        private void CreateGuideShop()
        {
            SceneProcessManager.m_Instance.PauseSceneCtrl(true);
            if(UserFileData.GetInstance().GetIntForKey("id_25", 0) != 10){
                UserFileData.GetInstance().SetIntForKey("id_25", 10);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1010_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1010"});
            }
            //下方提示主要目的是遮挡物体
            CreatGuideTip((int)GuideTipType.TIP_GOTOSHOP);
            
            Transform gameBottomLayer = UnityHelper.FindTheChildNode(this.MergeRoot.transform.parent.gameObject, "GameBottomLayer");
            Transform shopT = UnityHelper.FindTheChildNode(gameBottomLayer.gameObject, "shopbt");
            _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
            Vector3 shoptPos = _circleMaskObj.transform.InverseTransformPoint(shopT.position);
            _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
            _circleMask.SetPosAndSizeAnim(new Vector2(shoptPos.x,shoptPos.y), 800f,new Vector2(shoptPos.x,shoptPos.y),175, 0.5f) ;
            _circleMaskObj.transform.localPosition = new Vector3(0,0,0 - 1000f);
            
            
            //手指进入动画播放
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            _guideHand.transform.SetParent(shopT);
            _guideHand.transform.localPosition = new Vector3(-130f, 82f, 0 - 1000f);
            _guideHand.transform.localScale = Vector3.one;
            _guideHand.transform.localRotation = Quaternion.Euler(new Vector3(0,0, 212));
            _guideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).SetLoops(-1);
        }
        /// <summary>
        /// Step 1011. It shows the bonus tip, ensures a mask, and adds a hand rotated -56 degrees
        /// tapping videobonus in Gamemainlayer; T_23 replaces this tip with the free-bonus tip.
        /// </summary>
        private void CreateGuideBouns()
        {
            if(UserFileData.GetInstance().GetIntForKey("id_25", 0) != 11){
                UserFileData.GetInstance().SetIntForKey("id_25", 11);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1011_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1011"});
            }
            //下方提示主要目的是遮挡物体
            CreatGuideTip((int)GuideTipType.TIP_GAMEBONUS);
            if (_circleMaskObj == null)
            {
                _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
                _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
                _circleMaskObj.transform.localPosition = new Vector3(0,0, 0 -1000f);
                _circleMask.SetPosAndSize(new Vector2(0,0),0, false);
                _circleMask.SetBgSize(new Vector2(0, 767.99994f));
            
            
            }
            //手指进入动画播放
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            _guideHand = GameObject.Instantiate(helpHand);
            Transform mainLayer = UnityHelper.FindTheChildNode(this.MergeRoot.transform.parent.gameObject, "Gamemainlayer");
            _guideHand.transform.SetParent(UnityHelper.FindTheChildNode(mainLayer.gameObject, "videobonus"));
            _guideHand.transform.localPosition = new Vector3(-120f, -100f, 0 - 1000f);
            _guideHand.transform.localScale = Vector3.one;
            _guideHand.transform.localRotation = Quaternion.Euler(new Vector3(0,0, -56));
            _guideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
        }).AppendInterval(0.5f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).SetLoops(-1);
        }
        
        /// <summary>
        /// Step 1013. It stops spawning and finds the first IDLE or IDLE_SHOW item. Without one it
        /// returns after showing only the tip, and spawning stays off. Otherwise it pauses scene
        /// control, loops a hand dragging from the item toward the remove button, and animates a
        /// fresh mask around the item.
        /// </summary>
        private void CreateGuideRemove()
        {
            if(UserFileData.GetInstance().GetIntForKey("id_25", 0) != 13){
                UserFileData.GetInstance().SetIntForKey("id_25", 13);
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1013_Start");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"Start_1013"});
            }
            //下方提示主要目的是遮挡物体
            CreatGuideTip((int)GuideTipType.TIP_REMOVE);
            MergeGlobalData.GetInstance().CanRandItem = false;
            bool ifFind = false;
            GameObject dragObj = null;
            for (int i = 0; i < mapRowAndCol.Count; i++)
            {

                for (int j = 0; j < mapRowAndCol[i].Count; j++)
                {
                    if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE ||
                        mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE_SHOW)
                    {
                        dragObj = mapRowAndCol[i][j].TileBg;
                        ifFind = true;
                        // GuideMustDragX stores the column index j and GuideMustDragY the row
                        // index i.
                        MergeGlobalData.GetInstance().GuideMustDragX = j;
                        MergeGlobalData.GetInstance().GuideMustDragY = i;
                        if (ifFind)
                        {
                            break;
                        }
                    }
                }
                if (ifFind)
                {
                    break;
                }
            }
            if (!ifFind)
            {
                return;
            }
            
            SceneProcessManager.m_Instance.PauseSceneCtrl(true);
            GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            Vector3 stPos = MergeDef.GetInstance().GuideHandStartPos;
            _guideHand = GameObject.Instantiate(helpHand);
            _guideHand.transform.SetParent(dragObj.transform);
            _guideHand.transform.localPosition = stPos;
            _guideHand.transform.localScale = Vector3.one;
            
            //计算差距
            Transform removeBt = UnityHelper.FindTheChildNode(this.gameObject.transform.parent.gameObject, "removebt");
            Vector3 removePos = dragObj.transform.InverseTransformPoint(removeBt.position);
            
            // dimxy is the start position minus the remove button in the tile's local space, so
            // the target (150, -160, -1000) - dimxy equals the button position plus (150, -160,
            // -1000) minus the start position.
            Vector3 dimxy = stPos - removePos;
            _guideHandTween = DOTween.Sequence().AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
            }).AppendInterval(1f).AppendCallback(() => 
            {
                _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
            }).AppendInterval(0.5f).Append(_guideHand.transform.DOLocalMove(new Vector3(150f, -160, 0 - 1000f) - dimxy, 1f)).AppendCallback(() => 
            {   
                _guideHand.transform.localPosition = stPos;
                
            }).SetLoops(-1);
            
            //灰化削弱效果
            _circleMaskObj = UIManager.GetInstance().ShowUIForms("CircleMask", "merge_ui_1");
            Vector3 tilePos = _circleMaskObj.transform.InverseTransformPoint(dragObj.transform.position);
            _circleMask = _circleMaskObj.GetComponent<CircleMask>();   
            _circleMask.SetPosAndSizeAnim(new Vector2(tilePos.x,tilePos.y), 800f,new Vector2(tilePos.x,tilePos.y), _tileItemSize.x * 0.8f, 0.5f);
            _circleMaskObj.transform.localPosition = new Vector3(0,0, 0 -250f);
        }
        
        /// <summary>
        /// Creates one tip from the merge_guide bundle for the given GuideTipType. The tip is
        /// parented to MergeRoot, centred at half VisibleWidth with a fixed height and depth per
        /// type, and its tip_str_1 text comes from that type's localisation key. Only the newest
        /// tip is kept in _guideTip, and a type not listed creates nothing.
        /// </summary>
        private void CreatGuideTip(int type)
        {
            //游戏内点击区域提示文字
            if (type == (int)GuideTipType.TIP_GAMECLICK)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guideclicktip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 1075.2f, 1000f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_1");
            }else if (type == (int)GuideTipType.TIP_GAMEMERGE)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guidemergetip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 1075.2f, 1000f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_2");
            }else if (type == (int)GuideTipType.TIP_GAMEWORK)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guideworktip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 288f, 1000f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_3");
            }else if (type == (int)GuideTipType.TIP_GAMEWORKBACK)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guideworkbacktip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 1075.2f, 1000f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_6");
            }else if (type == (int)GuideTipType.TIP_GAMECLIC2)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guidequickbuytip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 288f, 1000f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_7");
            }
            //TIP_GAMEFIXSCENE
            else if (type == (int)GuideTipType.TIP_GAMEFIXSCENE)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guideresetscenetip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 1440f,  1000f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_16");
            }
            else if (type == (int)GuideTipType.TIP_GOTOSHOP)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guidetoshoptip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 288f, -200f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_18");
            }else if (type == (int)GuideTipType.TIP_GAMESHOPCLICK)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guideshopbuytip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 1152f, 1000f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_19");
            }
            else if (type == (int)GuideTipType.TIP_GAMEBONUS)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guideclickbounstip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 710.4f, -300f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_22");
            }else if (type == (int)GuideTipType.TIP_GAMEBONUSCLICK)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guidefreebonustip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);

                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 864f, -300f);

                // Full-screen layouts show this tip at 85% scale.
                if (MergeDef.GetInstance().IsFuLLScreen)
                {
                    _guideTip.transform.localScale = Vector3.one * 0.85f;
                }
                else
                {
                    _guideTip.transform.localScale = Vector3.one;
                }
                
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_23");
            }else if (type == (int)GuideTipType.TIP_REMOVE)
            {
                GameObject helpNode = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_guide", "guideremovetip", false, true);
                _guideTip = GameObject.Instantiate(helpNode);
                _guideTip.transform.SetParent(MergeRoot.transform);
                _guideTip.transform.localPosition = new Vector3(MergeDef.VisibleWidth / 2f, 1152f, -300f);
                _guideTip.transform.localScale = Vector3.one;
                GameObject tipObj = UnityHelper.FindTheChildNode(_guideTip, "tip_str_1").gameObject;
                tipObj.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("guide_tip_25");
            }
        }

        
        
        //暂时是跳转
        private void MsgGuideToStep(int step)
        {
            // Advances the tutorial to a step. Most branches store progress in the int key id_14
            // and send the finished part's end event once, with id_26 recording the last one sent.
            // They then remove the current hand, tip or mask and build the next hint. Step 2 only
            // moves the quick-buy mask, step 1000 builds the CreateNoClickGuide fallback hint, and
            // step 1001 removes it.
            if (step == 2)
            {   
               
                Transform gameBottomLayer = UnityHelper.FindTheChildNode(this.MergeRoot.transform.parent.gameObject, "GameBottomLayer");
                Transform quickT = UnityHelper.FindTheChildNode(gameBottomLayer.gameObject, "quickbuy");
                // Step 2 uses the mask opened by CreateQuickBuyGuideHand, converting quickbuy into
                // the mask's parent space and animating the hole to 40 units above it.
                Vector3 quickPos = _circleMask.transform.parent.transform.InverseTransformPoint(quickT.position);
                _circleMask.SetPosAndSizeAnim(new Vector2(0,quickPos.y + 500), 800f,new Vector2(0,quickPos.y +40),219, 1f) ;
            }
            //新手引导购买(1001)
            else if (step == (int) MergeDef.MergeTutorialState.T_3_DRAG_MERGE)
            {   
                // The branches for T_3, T_4 and T_5 write the literal numbers 3, 4 and 5 to id_14,
                // while later branches write their step's enum value.
                UserFileData.GetInstance().SetIntForKey("id_14",3);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 1)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 1);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1001_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1001"});
                }
                // The old hand and its sequence are removed before CreateGuideMerge builds new
                // ones, because both fields are overwritten there.
                _guideHandTween.Kill();
                Destroy(_guideHand);
                CreateGuideMerge();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_4)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",4);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 2)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 2);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1002_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1002"});
                }
                _guideHandTween.Kill();
                Destroy(_guideHand);
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_5)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",5);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 3)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 3);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1003_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1003"});
                }
                _guideHandTween.Kill();
                Destroy(_guideHand);
                CreateGuideCoinTip();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_6)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_6);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 4)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 4);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1004_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1004"});
                }
                // The coin step built no hand, so T_6 only closes the coin tip before moving to
                // the take-back hint.
                UIManager.GetInstance().CloseUIFormsAndClearCatch("GuidecoinTip");
                
                CreateGuideWorkBack();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_7_CLICK2)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_7_CLICK2);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 5)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 5);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1005_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1005"});
                }
                _guideHandTween.Kill();
                Destroy(_guideHand);
                // Drops an LV_2 normal box on the first empty tile, then CreateGuideClickAgain
                // looks for exactly that box.
                NewItemInMap(MergeItemType.LV_2, MergeDef.MergeItemState.BOX_SHOW_NORMAL);
                CreateGuideClickAgain();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_8)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_8);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 6)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 6);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1006_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1006"});
                }
                _guideHandTween.Kill();
                Destroy(_guideHand);
                CreateGuideMergeAgain2();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_11)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_11);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 7)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 7);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1007_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1007"});
                }
                _guideHandTween.Kill();
                Destroy(_guideHand);

                // MSG_GUIDE_SHOWUI is sent with 1 here, 2 at T_16, 3 at T_18 and 6 at T_26. After
                // this step spawning is on and the mask is closed.
                Messenger.Broadcast<int>("MSG_GUIDE_SHOWUI",1);
                MergeGlobalData.GetInstance().CanRandItem = true;
                //取消暗灰
                UIManager.GetInstance().CloseUIFormsAndClearCatch("CircleMask");
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_12)
            {
                CreateGuideSwipeScene();
                // T_12 shows the swipe hint and resumes scene control, which CheckNewPlayerGuide
                // pauses for earlier steps.
                SceneProcessManager.m_Instance.ResumeSceneCtrlByTutorial();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_13)
            {
                UIManager.GetInstance().CloseUIFormsAndClearCatch("GuideSwipeScene");
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_14)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_14);

                CreateGuideRotateScene();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_15)
            {
                UIManager.GetInstance().CloseUIFormsAndClearCatch("GuideRotateScene");
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 8)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 8);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1008_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1008"});
                }
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_16)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_16);

                CreateGuideFixScene();
                Messenger.Broadcast<int>("MSG_GUIDE_SHOWUI",2);
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_17)
            {
                _guideHandTween.Kill();
                Destroy(_guideHand);
                UIManager.GetInstance().CloseUIFormsAndClearCatch("CircleMask");
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_17);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 9)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 9);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1009_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1009"});
                }
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_18)
            {
                Messenger.Broadcast<int>("MSG_GUIDE_SHOWUI",3);
                CreateGuideShop();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_19)
            {
                _guideHandTween.Kill();
                Destroy(_guideHand);
                Destroy(_guideTip);
                UIManager.GetInstance().CloseUIFormsAndClearCatch("CircleMask");
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_20)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_20);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 10)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 10);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1010_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1010"});
                }
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_22)
            {
                CreateGuideBouns();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_23)
            {
                _guideHandTween.Kill();
                Destroy(_guideHand);
                Destroy(_guideTip);
                // T_23 swaps the bonus tip for the free-bonus tip and closes the mask.
                CreatGuideTip((int)GuideTipType.TIP_GAMEBONUSCLICK);
                UIManager.GetInstance().CloseUIFormsAndClearCatch("CircleMask");
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_24)
            {
                Destroy(_guideTip);
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_24);
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 11)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 11);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1011_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1011"});
                }
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_25)
            {
                CreateGuideRemove();
            }
            else if (step == (int) MergeDef.MergeTutorialState.T_26)
            {
                UserFileData.GetInstance().SetIntForKey("id_14",(int)MergeDef.MergeTutorialState.T_26);
                _guideHandTween.Kill();
                Destroy(_guideHand);
                Destroy(_guideTip);
                Messenger.Broadcast<int>("MSG_GUIDE_SHOWUI",6);
                UIManager.GetInstance().CloseUIFormsAndClearCatch("CircleMask");
                // The guide ends here: spawning resumes and IfNewPlayerGuide becomes false, so
                // ItemEndDrag and SelectMerge stop applying step rules.
                MergeGlobalData.GetInstance().CanRandItem = true;
                MergeGlobalData.GetInstance().IfNewPlayerGuide = false;
                if (UserFileData.GetInstance().GetIntForKey("id_26", 0) != 13)
                {
                    UserFileData.GetInstance().SetIntForKey("id_26", 13);
                    MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1013_End");
                    MySdkTool.GetInstance().MyTGAEvent("Tutorial",new string[]{"Step"},new string[]{"End_1013"});
                }
                SceneProcessManager.m_Instance.ResumeSceneCtrl();
            }
            //进行额外的检查
            else if (step == 1000)
            {
                //没有检测到可以拖拽的物体，又没有足够的金币购买
                CreateNoClickGuide();
            }
            else if (step == 1001)
            {
                // Step 1001 clears the fallback hint: the index returns to 0, tweens on the hand
                // and its loop sequence are killed, then the hand is destroyed.
                _extraGuideIndex = 0;
                DG.Tweening.DOTween.Kill(_extraGuideHand);
                _extraGuideHandTween.Kill();
                Destroy(_extraGuideHand);
            }
            
        }
        //让游戏不阻塞的一个保底引导，如果玩家金币不够，不能拖动，引导购买物品、如果金币够了，不能拖，引导拖动
        private void CreateNoClickGuide()
        {
            // Fallback hint for a board where nothing happens, shown only on the main layer. It
            // first searches levels from 1 up for two IDLE or IDLE_SHOW items of one level and
            // loops a drag between them. Failing that, if coins cover GetShopItemPrice(LV_1, 0)
            // and GetNullItemTile is above 0, it taps quickbuy. Otherwise it drags the first idle
            // item upward.
            if (MergeGlobalData.GetInstance().CurLayerIndex != GameUIDef.UILAYERINDEX.MAINLAYER)
            {
                return;
            }
            GameObject dragObj = null;
            GameObject toObj = null;
            int itemCnt = 0;
            //第一步先检查有没有可以合并的break;
            for (int k = 1; k < (int)MergeItemType.LV_END; k++)
            {
                // itemCnt restarts for each level, and _extraGuideIndex becomes 1 once a pair is
                // found, which ends both loops.
                itemCnt = 0;
                for (int i = 0; i < mapRowAndCol.Count; i++)
                {
                    for (int j = 0; j < mapRowAndCol[i].Count; j++)
                    {
                        if (mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE ||
                            mapRowAndCol[i][j].ItemState == MergeDef.MergeItemState.IDLE_SHOW)
                        {
                            if ((int)mapRowAndCol[i][j].Item.GetComponent<MergeBaseItem>().BaseItemType == k)
                            {
                                if (itemCnt == 0)
                                {
                                    dragObj = mapRowAndCol[i][j].TileBg;
                                    itemCnt += 1;
                                }
                                else
                                {
                                    itemCnt += 1;
                                    toObj = mapRowAndCol[i][j].TileBg;
                                    break;
                                }
                            }      
                        }
                    }
                    if (itemCnt == 2)
                    {
                        _extraGuideIndex = 1;
                        break;
                    }
                }

                if (_extraGuideIndex == 1)
                {
                    break;    
                }
            }

            //执行合并指引
            if (_extraGuideIndex == 1)
            {   
                GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
                _extraGuideHand = GameObject.Instantiate(helpHand);
                _extraGuideHand.transform.SetParent(dragObj.transform);
                _extraGuideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
                _extraGuideHand.transform.localScale = Vector3.one;
            
                // Same drag to 80% of the way toward the second item as in CreateGuideMergeAgain2.
                Vector3 movTo = dragObj.transform.localPosition - toObj.transform.localPosition;
                _extraGuideHandTween = DOTween.Sequence().AppendCallback(() => 
                {
                    _extraGuideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
                }).AppendInterval(1f).AppendCallback(() => 
                {
                    _extraGuideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
                }).AppendInterval(0.5f).Append(_extraGuideHand.transform.DOLocalMove(MergeDef.GetInstance().GuideHandStartPos -  movTo * 0.8f, 1f)).AppendCallback(() => 
                {   
                    _extraGuideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
                
                }).SetLoops(-1);
            }
            else
            {
                GameProject.MergeCoin sPrice = MergeGlobalData.GetInstance().GetShopItemPrice(MergeItemType.LV_1, 0 );
                GameProject.MergeCoin pCoins = MergeGlobalData.GetInstance().GetPlayerCoins();
                if (pCoins >= sPrice && MergeGlobalData.GetInstance().GetNullItemTile() > 0)
                {
                    _extraGuideIndex = 2;
                    //执行购买指引
                    GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
                    _extraGuideHand = GameObject.Instantiate(helpHand);
                    Transform gameBottomLayer = UnityHelper.FindTheChildNode(this.MergeRoot.transform.parent.gameObject, "GameBottomLayer");
                    _extraGuideHand.transform.SetParent(UnityHelper.FindTheChildNode(gameBottomLayer.gameObject, "quickbuy"));
                    _extraGuideHand.transform.localPosition = new Vector3(255,25, 0 - 1000f);
                    _extraGuideHand.transform.localScale = Vector3.one;
                    _extraGuideHand.transform.localRotation = Quaternion.Euler(new Vector3(0,0,38));
                    _extraGuideHandTween = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => 
                    {
                        _extraGuideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
                    }).AppendInterval(0.5f).AppendCallback(() => 
                    {
                        _extraGuideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
                    }).SetLoops(-1);
                }
                else
                {
                    
                    //执行拖动工作台物体指引
                    GameObject dragOneObj = null;
                    // k counts the rows visited, starting at 1, and raises the hand's target by
                    // 100 per row: an item found in row 0 slides to local y 450, one in row 2 to
                    // 650.
                    int k = 0;
                    foreach (List<MergeDef.MergeMapTile> tileRow in mapRowAndCol)
                    {
                        k += 1;
                        for (int j = 0; j < tileRow.Count; j++)
                        {
                            if (tileRow[j].ItemState == MergeDef.MergeItemState.IDLE ||
                                tileRow[j].ItemState == MergeDef.MergeItemState.IDLE_SHOW)
                            {
                                dragOneObj = tileRow[j].TileBg;
                                break;
                            }
                        }
                        if (dragOneObj != null)
                        {
                            break;
                        }
                    }
                    
                    if (dragOneObj != null)
                    {
                        GameObject helpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
                        _extraGuideHand = GameObject.Instantiate(helpHand);
                        _extraGuideHand.transform.SetParent(dragOneObj.transform);
                        _extraGuideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
                        _extraGuideHand.transform.localScale = Vector3.one;
                        _extraGuideHandTween = DOTween.Sequence().AppendCallback(() => 
                        {
                            _extraGuideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"); 
                        }).AppendInterval(1f).AppendCallback(() => 
                        {
                            _extraGuideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"); 
                        }).AppendInterval(0.5f).Append(_extraGuideHand.transform.DOLocalMoveY(350f + k * 100, 1f)).AppendCallback(() => 
                        {   
                            _extraGuideHand.transform.localPosition = MergeDef.GetInstance().GuideHandStartPos;
                
                        }).SetLoops(-1);;       
                    }
                }
            }
            
        }
        #endregion

    }
}
