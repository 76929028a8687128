/*
 * Runs one piece on a merge board: it handles pointer input and, every frame, advances its own box
 * and role animations. Pointer down lifts an idle piece, begin drag switches its tile to DRAG, and
 * OnDrag turns the screen offset into a local position. Drop, cancel or pointer up end the drag
 * and broadcast MERGR_PLAY_ITEM_ENDDRAG so listeners can resolve the move. A release over a boxed
 * piece opens the box, and a release over a working piece returns it to IDLE. The tile's ItemState
 * in CurTile is the state every handler reads and writes, so it must be set before input or Update
 * reach the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GameFrameWork;
using static GameProject.GameDef;
using UnityEngine.UI;
using System;
using static MergeLogic.MergeDef;
using DG.Tweening;

namespace MergeLogic
{
    /// <summary>
    /// 合成中的单个角色
    /// </summary>
    public class MergeBaseItem : EventTrigger
    {
        private MergeItemType _BaseItemType;
        public MergeItemType BaseItemType
        {
            get { return _BaseItemType; }
            set { _BaseItemType = value; }
        }
        /// <summary>
        /// Offset of the current drag in local units; only OnDrag writes it.
        /// </summary>
        public Vector2 MoveDis;
        /// <summary>
        /// Local position saved on pointer down, before the lift. OnDrag offsets from it and
        /// ResetLastPos returns the item to it.
        /// </summary>
        private Vector3 lastPos;
        /// <summary>
        /// True while the pointer is over the item. OnPointerUp opens a box or recalls a worker
        /// only when this is set, so releasing after sliding off does nothing. BaseItemDragEnd
        /// clears it.
        /// </summary>
        private bool ifPointerEnter = false;

        /// <summary>
        /// Lift in local units applied on pointer down to IDLE pieces. OnDrag adds it again, so the
        /// dragged piece stays raised relative to lastPos.
        /// </summary>
        private float _activeDisY = 20;
        /// <summary>
        /// Set when pointer down accepts the piece. It blocks a second lift until pointer up, begin
        /// drag or drag end clears it.
        /// </summary>
        private bool ifActive = false;

        public MergeDef.MergeMapTile CurTile { get; set; }
        /// <summary>
        /// True from an accepted OnBeginDrag until BaseItemDragEnd; OnDrag moves the piece only
        /// while it is set.
        /// </summary>
        private bool ifdrag = false;
        /// <summary>
        /// Screen-space pointer position at drag start; OnDrag measures its offsets from here.
        /// </summary>
        private Vector2 _startTouchPos;
        public GameObject RoleObj;
        public GameObject _BoxObj;
        private Animator _roleAnimator;
        private Animator _boxAnimator;
        /// <summary>
        /// _idleType is the idle variant (1 or 2) whose shadow sprite is loaded. _idleTypeNext is
        /// the variant the role animator was last sent to. SetShadow reloads the sprite only when
        /// the two differ.
        /// </summary>
        private int _idleType = 1;
        private int _idleTypeNext = 1;

        private void Awake()
        {
            // Needs a child named role. Its Animator drives all role clips that Update watches.
            RoleObj = UnityHelper.FindTheChildNode(this.gameObject, "role").gameObject;
            _roleAnimator = RoleObj.GetComponent<Animator>();

            // Each piece draws its own loop targets and box shake delay, so pieces on the board do
            // not animate in step. The targets are ints, so Random.Range uses its int overload and
            // never returns the maximum.
            _TargetPlayIdle_1 = UnityEngine.Random.Range(MergeDef.MinPlayIdle_1, MergeDef.MaxPlayIdle_1);
            _TargetPlayIdle_2 = UnityEngine.Random.Range(MergeDef.MinPlayIdle_2, MergeDef.MaxPlayIdle_2);

            _boxShakeTime = UnityEngine.Random.Range(MergeDef.MinBoxIdle, MergeDef.MaxBoxIdle);
        }
        void Start()
        {

        }
        void Update()
        {
            // Box state is advanced first, then role state; after that, particle effects that have
            // finished are sent back to their pools.
            BoxAnimEvent();

            RoleAnimEvent();

            StoreBoxBoomParticle();

            StoreRoleShowParticle();
        }
        //拖动失败，归位
        public override void OnCancel(BaseEventData eventData)
        {
            // Ends a drag with no event data, so listeners of the end-drag broadcast receive null.
            BaseItemDragEnd();
        }

        public override void OnDrop(PointerEventData eventData)
        {
            BaseItemDragEnd();
        }
        public override void OnPointerEnter(PointerEventData eventData)
        {
            ifPointerEnter = true;
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            // Only IDLE and IDLE_SHOW pieces react. Both record lastPos, but only IDLE is lifted.
            if (!ifActive)
            {
                if (CurTile.ItemState == MergeItemState.IDLE || CurTile.ItemState == MergeItemState.IDLE_SHOW)
                {
                    ifActive = true;

                    lastPos = this.transform.localPosition;
                    if (CurTile.ItemState == MergeItemState.IDLE)
                        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + _activeDisY, this.transform.localPosition.z);
                }
            }
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            // A tap on a lifted piece only drops it back to lastPos. After a drag, OnBeginDrag has
            // already cleared ifActive, so the release skips this and goes on to the guide checks
            // and then BaseItemDragEnd.
            if (ifActive && CurTile.ItemState != MergeItemState.BOX_IDLE && CurTile.ItemState != MergeItemState.BOX_IDLE_SHOP)
            {
                ifActive = false;
                ResetLastPos();
                return;
            }
            // During the new player guide, the listed steps ignore the release entirely. Step 7
            // accepts only an LV_2 piece, and step 25 accepts only the piece on the map cell the
            // guide requires.
            int newPlayerGuide = MergeGlobalData.GetInstance().GetNewPlayerGuide();
            if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
            {
                if (newPlayerGuide == 12 || newPlayerGuide == 14 || newPlayerGuide == 16 || newPlayerGuide == 18 || newPlayerGuide == 22)
                {
                    return;
                }
                else if (newPlayerGuide == 7)
                {
                    if (BaseItemType != MergeItemType.LV_2)
                        return;
                }
                else if (newPlayerGuide == 25)
                {
                    if (!(MergeGlobalData.GetInstance().GuideMustDragX == CurTile.MapIndex_x && MergeGlobalData.GetInstance().GuideMustDragY == CurTile.MapIndex_y))
                        return;
                }
            }

            // Opening a box. StoreBoxItem returns the box to its pool and nulls _boxAnimator, so
            // BoxAnimEvent stops at once. The tile becomes IDLE_SHOW at box-show depth, and the
            // born animation and burst particles play.
            if ((CurTile.ItemState == MergeItemState.BOX_IDLE || CurTile.ItemState == MergeItemState.BOX_IDLE_SHOP) && ifPointerEnter)
            {
                // Clearing ifBoxIdle stops the shake timer before the box object goes away.
                ifBoxIdle = false;
                RoleObj.SetActive(true);
                StoreBoxItem();
                CurTile.ItemState = MergeItemState.IDLE_SHOW;
                SetItemPosZMid();
                PlayRoleIdleBoxShow();

                Messenger.Broadcast<MergeMapTile, MergeItemType>("MSG_BOX_SHOW_ROLE", CurTile, this.BaseItemType);
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameProject.GameDef.Audio_UI_Open_Character_box_01, 1f);
                // Opening a box during guide step 7 moves the guide on to step 8.
                if (MergeGlobalData.GetInstance().IfNewPlayerGuide && newPlayerGuide == 7)
                    Messenger.Broadcast<int>("MSG_GUIDE_2", 8);
            }
            else if (CurTile.ItemState == MergeItemState.WORK && ifPointerEnter)
            {
                // Recalling a worker. The shadow and its backicon are hidden and the tile returns
                // to IDLE. Listeners then get this item, the tile's LogicIndex, and the piece type
                // so its output can be removed.
                RoleObj.gameObject.SetActive(true);
                CurTile.ItemShadow.SetActive(false);
                UnityHelper.FindTheChildNode(CurTile.ItemShadow, "backicon").transform.gameObject.SetActive(false);
                CurTile.ItemState = MergeItemState.IDLE;
                Messenger.Broadcast<MergeBaseItem>("MSG_ITEM_WORK_TO_IDLE", this);
                Messenger.Broadcast<int>("MSG_CANCEL_WORK", CurTile.LogicIndex);
                //关闭生产，发送停止工作的消息
                Messenger.Broadcast<MergeItemType>("MSG_SUB_OUTPUT", BaseItemType);
                // Guide step 6 moves on to 7, and step 8 sends 8 again.
                if (newPlayerGuide == 6)
                    Messenger.Broadcast<int>("MSG_GUIDE_2", 7);
                else if (newPlayerGuide == 8)
                    Messenger.Broadcast<int>("MSG_GUIDE_2", 8);
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameProject.GameDef.Audio_UI_Scene_Recovery_01, 1f);
            }
            else {
                // Any other release ends a drag and passes the event data on to the end-drag
                // listeners.
                BaseItemDragEnd(eventData);
            }
        }
        public override void OnPointerClick(PointerEventData eventData)
        {

        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            ifPointerEnter = false;
        }
        public override void OnBeginDrag(PointerEventData eventData)
        {
            // While the guide runs, dragging is blocked below step 3 and on the listed steps. Step
            // 25 allows only the piece on the required cell.
            if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
            {
                int newPlayerGuide = MergeGlobalData.GetInstance().GetNewPlayerGuide();
                if (newPlayerGuide < 3 || newPlayerGuide == 7 || newPlayerGuide == 12 || newPlayerGuide == 14 || newPlayerGuide == 16 || newPlayerGuide == 18 || newPlayerGuide == 22)
                {
                    return;
                }
                else if (newPlayerGuide == 25)
                {
                    if (!(MergeGlobalData.GetInstance().GuideMustDragX == CurTile.MapIndex_x && MergeGlobalData.GetInstance().GuideMustDragY == CurTile.MapIndex_y))
                        return;
                }
            }
            // Only resting pieces can be dragged; boxes, workers and pieces still animating stay
            // put.
            if (CurTile.ItemState == MergeItemState.IDLE || CurTile.ItemState == MergeItemState.IDLE_SHOW)
            {
                ifdrag = true;
                // Clears the lift flag so the later pointer up does not snap the piece back to
                // lastPos.
                ifActive = false;
                CurTile.ItemShadow.SetActive(true);
                SetShadow();
                // As the last sibling, the shadow draws above the other children of its parent.
                CurTile.ItemShadow.transform.SetAsLastSibling();
                // Moves the piece to drag depth before the state changes to DRAG.
                // SetItemPosZDefault refuses to reset depth while in DRAG.
                SetItemPosZFront();
                CurTile.ItemState = MergeItemState.DRAG;
                _startTouchPos = eventData.position;

                Messenger.Broadcast<MergeBaseItem>("MERGR_PLAY_ITEM_BEGINDRAG", this);
                Messenger.Broadcast<MergeItemType, int, int>("MSG_SHOW_SAME_ITEM", BaseItemType, CurTile.MapIndex_x, CurTile.MapIndex_y);
            }
        }
        public override void OnDrag(PointerEventData eventData)
        {
            if (ifdrag)
            {
                // DRAG is set again on every drag event, so the tile stays in DRAG even if another
                // path changed it mid-drag.
                CurTile.ItemState = MergeItemState.DRAG;
                Vector2 dis = eventData.position - _startTouchPos;
                // Scales the pixel offset into local units by the ratio of design size to screen
                // size: width for x, height for y.
                dis.x *= MergeDef.VisibleWidth / Screen.width;
                dis.y *= (MergeDef.ResolutionHeight / Screen.height);
                MoveDis = dis;
                // Example: lastPos (10, 40), offset (30, -5) and lift 20 give (40, 55) at drag
                // depth. The piece follows the finger from where it sat before the lift.
                this.transform.localPosition = new UnityEngine.Vector3(lastPos.x + dis.x, lastPos.y + dis.y + _activeDisY, MergeDef.DragItemPosZ);
            }
        }

        public void ResetLastPos()
        {
            gameObject.transform.localPosition = lastPos;
        }
        /// <summary>
        /// eventData is null when called from OnCancel or OnDrop. Tile state and depth are touched
        /// only if a drag was running, but both flags are always cleared.
        /// </summary>
        private void BaseItemDragEnd(PointerEventData eventData = null)
        {
            if (ifdrag)
            {
                CurTile.ItemShadow.SetActive(false);
                ifdrag = false;
                CurTile.ItemState = MergeItemState.IDLE;
                // This must come after the state is set to IDLE, because SetItemPosZDefault does
                // nothing while the tile is in DRAG.
                SetItemPosZDefault();
                Messenger.Broadcast<MergeBaseItem, PointerEventData>("MERGR_PLAY_ITEM_ENDDRAG", this, eventData);
            }
            ifActive = false;
            ifPointerEnter = false;
        }

        //产生宝箱
        public void PlayBoxFall()
        {
            // Needs SetItemBoxType to have run first, since it sets _BoxObj, _boxAnimator and
            // _boxType. The tile stays in a BOX_SHOW state until BoxAnimEvent sees the fall clip
            // finish.
            ifBoxIdle = false;
            _BoxObj.SetActive(true);
            _boxAnimator.SetTrigger("fall");
            if (_boxType == 0)
                CurTile.ItemState = MergeItemState.BOX_SHOW_NORMAL;
            else
                CurTile.ItemState = MergeItemState.BOX_SHOW_SHOP;
            SetItemPosZFront();
        }
        public void PlayBoxIdle()
        {
            ifBoxIdle = true;
        }

        /// <summary>
        /// Loop counters and targets for the two idle-run clips. RoleAnimEvent adds to a counter on
        /// each Update that finds its clip at or past its end. Awake replaces the starting targets
        /// with random ones.
        /// </summary>
        private int _curPlayIdleTime_1 = 0;
        private int _curPlayIdleTime_2 = 0;
        private int _TargetPlayIdle_1 = 5;
        private int _TargetPlayIdle_2 = 9;

        /// <summary>
        /// The quick-buy path plays quickbuy and returns to idle variant 1. The normal path picks
        /// one of two merge-show clips and also plays particles and the liuguang flash. Both paths
        /// play the same scale bounce.
        /// </summary>
        public void PlayRoleIdleShow(bool ifQuickBuy = false)
        {
            if (ifQuickBuy)
            {
                _roleAnimator.SetTrigger("quickbuy");
                _idleTypeNext = 1;
                Vector3 baseScale = this.gameObject.transform.localScale;

                // Scale bounce of +0.5, -0.3, +0.2, then back to base, each step taking 0.1 s (0.4
                // s in all). OnComplete sets the base scale again exactly.
                DOTween.Sequence().Append(this.gameObject.transform.DOScale(baseScale + new Vector3(0.5f, 0.5f, 0.5f), 0.1f))
                    .Append(this.gameObject.transform.DOScale(baseScale - new Vector3(0.3f, 0.3f, 0.3f), 0.1f))
                    .Append(this.gameObject.transform.DOScale(baseScale + new Vector3(0.2f, 0.2f, 0.2f), 0.1f))
                    .Append(this.gameObject.transform.DOScale(baseScale, 0.1f))
                    .OnComplete(() => { this.gameObject.transform.localScale = baseScale; });

                // lvbg is reset to ItemBgLvSc before its tween, so repeated calls start from the
                // same scale.
                Transform itembg = UnityHelper.FindTheChildNode(CurTile.TileBg, "lvbg");
                itembg.localScale = MergeDef.GetInstance().ItemBgLvSc;
                Vector3 lvBgScale = MergeDef.GetInstance().ItemBgLvSc;
                DOTween.Sequence().AppendInterval(0.1f).Append(itembg.DOScale(lvBgScale + new Vector3(0.3f, 0.3f, 0.3f), 0.1f))
                    .Append(itembg.DOScale(lvBgScale - new Vector3(0.2f, 0.2f, 0.2f), 0.15f))
                    .Append(itembg.DOScale(lvBgScale, 0.15f))
                    .OnComplete(() => { itembg.localScale = MergeDef.GetInstance().ItemBgLvSc; });
            }
            else
            {
                // Random.Range(0, 10) gives 0 to 9, and half of those are even, so each clip has a
                // 50% chance.
                if (UnityEngine.Random.Range(0, 10) % 2 == 0)
                {
                    _roleAnimator.SetTrigger("mergeshow1");
                    _idleTypeNext = 1;
                }
                else
                {
                    _roleAnimator.SetTrigger("mergeshow2");
                    _idleTypeNext = 2;
                }
                PlayRoleShowParticle();
                Vector3 baseScale = this.gameObject.transform.localScale;

                DOTween.Sequence().Append(this.gameObject.transform.DOScale(baseScale + new Vector3(0.5f, 0.5f, 0.5f), 0.1f))
                   .Append(this.gameObject.transform.DOScale(baseScale - new Vector3(0.3f, 0.3f, 0.3f), 0.1f))
                   .Append(this.gameObject.transform.DOScale(baseScale + new Vector3(0.2f, 0.2f, 0.2f), 0.1f))
                   .Append(this.gameObject.transform.DOScale(baseScale, 0.1f))
                   .OnComplete(() => { this.gameObject.transform.localScale = baseScale; });

                Transform itembg = UnityHelper.FindTheChildNode(CurTile.TileBg, "lvbg");
                itembg.localScale = MergeDef.GetInstance().ItemBgLvSc;
                Vector3 lvBgScale = MergeDef.GetInstance().ItemBgLvSc;
                DOTween.Sequence().AppendInterval(0.1f).Append(itembg.DOScale(lvBgScale + new Vector3(0.3f, 0.3f, 0.3f), 0.1f))
                    .Append(itembg.DOScale(lvBgScale - new Vector3(0.2f, 0.2f, 0.2f), 0.15f))
                    .Append(itembg.DOScale(lvBgScale, 0.15f))
                    .OnComplete(() => { itembg.localScale = MergeDef.GetInstance().ItemBgLvSc; });

                // Turns the liuguang child on, triggers its animation, and turns it off again
                // after 0.35 s.
                GameObject liuguang = UnityHelper.FindTheChildNode(itembg.gameObject, "liuguang").gameObject;
                liuguang.SetActive(true);
                DOTween.Sequence().AppendCallback(() =>
                {
                    liuguang.GetComponent<Animator>().SetTrigger("showliuguang");
                }).AppendInterval(0.35f).AppendCallback(() =>
                {
                    liuguang.SetActive(false);
                });
            }
        }

        /// <summary>
        /// Picks one of two born triggers at 50% each, then starts the box burst particles at this
        /// piece's position.
        /// </summary>
        public void PlayRoleIdleBoxShow()
        {
            if (UnityEngine.Random.Range(0, 10) % 2 == 0)
            {
                _roleAnimator.SetTrigger("born_1");
            }
            else
            {
                _roleAnimator.SetTrigger("born_2");
            }
            PlayBoxBoomParticle();
        }


        /// <summary>
        /// _boxShakeTime is the whole number of seconds to wait between shakes, _curBoxTime is the
        /// time gathered so far, and ifBoxIdle makes the timer run.
        /// </summary>
        int _boxShakeTime = 10;
        float _curBoxTime = 0;
        bool ifBoxIdle = false;
        /// <summary>
        /// 宝箱的动画事件
        /// </summary>
        private void BoxAnimEvent()
        {
            // _boxAnimator is null before SetItemBoxType and after StoreBoxItem, and with no box
            // there is nothing to advance.
            if (_boxAnimator == null) return;
            if (_boxAnimator.isActiveAndEnabled)
            {

                // normalizedTime above 1 means the fall clip has played through once. The
                // ifBoxIdle guard makes the switch to a BOX_IDLE state happen only once.
                AnimatorStateInfo animInfo = _boxAnimator.GetCurrentAnimatorStateInfo(0);
                //播放掉落动画后，开始播放idle动画
                if (animInfo.normalizedTime > 1.0f && animInfo.IsName("fall") && !ifBoxIdle)
                {
                    if (_boxType == 0)
                        CurTile.ItemState = MergeItemState.BOX_IDLE;
                    else
                        CurTile.ItemState = MergeItemState.BOX_IDLE_SHOP;
                    SetItemPosZDefault();
                    ifBoxIdle = true;
                }
            }
            //idle状态，过随机时间播放抖动动画
            if (ifBoxIdle)
            {
                // Example: with a delay of 10, deltaTime adds up until 10 s have passed. The box
                // then shakes, the timer restarts, and a new random delay is drawn.
                _curBoxTime += Time.deltaTime;
                if (_curBoxTime >= _boxShakeTime)
                {
                    _curBoxTime = 0;
                    _boxShakeTime = UnityEngine.Random.Range(MergeDef.MinBoxIdle, MergeDef.MaxBoxIdle);
                    _boxAnimator.SetTrigger("shake");
                }
            }
        }


        bool ifPlayBoxParticle = false;
        ParticleSystem[] boxBoomParticle;
        /// <summary>
        /// 角色behavior分析
        /// </summary>
        private void RoleAnimEvent()
        {
            // Runs every frame. Once the current role clip reaches the end of its first pass
            // (normalizedTime 1), it picks the next trigger for that clip and records the idle
            // variant that follows.
            if (_roleAnimator.isActiveAndEnabled)
            {
                AnimatorStateInfo animInfo = _roleAnimator.GetCurrentAnimatorStateInfo(0);
                if (animInfo.normalizedTime < 1.0f)
                    return;
                // When a born clip ends, the piece returns to normal depth and the tile to IDLE,
                // then moves into the matching idle variant.
                if (animInfo.IsName("mergeborn_1"))
                {
                    SetItemPosZDefault();
                    CurTile.ItemState = MergeItemState.IDLE;
                    _roleAnimator.SetTrigger("bornToIdle1");
                    _idleTypeNext = 1;
                    return;
                }
                else if (animInfo.IsName("mergeborn_2"))
                {
                    SetItemPosZDefault();
                    this.CurTile.ItemState = MergeDef.MergeItemState.IDLE;
                    _roleAnimator.SetTrigger("bornToIdle2");
                    _idleTypeNext = 2;
                    return;
                }
                else if (animInfo.IsName("stand"))
                {
                    if (UnityEngine.Random.Range(0, 10) % 2 == 0)
                    {
                        _roleAnimator.SetTrigger("Idle_1");
                        _idleTypeNext = 1;
                    }
                    else
                    {
                        _roleAnimator.SetTrigger("Idle_2");
                        _idleTypeNext = 2;
                    }
                    return;
                }
                else if (animInfo.IsName("little_1"))
                {
                    if (UnityEngine.Random.Range(0, 10) % 2 == 0)
                    {
                        _roleAnimator.SetTrigger("little1ToIdle1");
                        _idleTypeNext = 1;
                    }
                    else
                    {
                        _roleAnimator.SetTrigger("little1ToIdle2");
                        _idleTypeNext = 2;
                    }
                    return;
                }
                else if (animInfo.IsName("little_2"))
                {
                    if (UnityEngine.Random.Range(0, 10) % 2 == 0)
                    {
                        _roleAnimator.SetTrigger("little2ToIdle1");
                        _idleTypeNext = 1;
                    }
                    else
                    {
                        _roleAnimator.SetTrigger("little2ToIdle2");
                        _idleTypeNext = 2;
                    }
                    return;
                }
                else if (animInfo.IsName("idle1run"))
                {
                    // Example: with a target of 5, idle1run is triggered again until the count
                    // reaches 6. Then idle1runend plays, the count resets and a new target is
                    // drawn.
                    _curPlayIdleTime_1++;
                    if (_curPlayIdleTime_1 > _TargetPlayIdle_1)
                    {
                        _curPlayIdleTime_1 = 0;
                        _roleAnimator.SetTrigger("idle1runend");
                        _TargetPlayIdle_1 = UnityEngine.Random.Range(MergeDef.MinPlayIdle_1, MergeDef.MaxPlayIdle_1);
                    }
                    else
                        _roleAnimator.SetTrigger("idle1run");
                    _idleTypeNext = 1;
                    return;
                }
                else if (animInfo.IsName("idle2run"))
                {
                    _curPlayIdleTime_2++;
                    if (_curPlayIdleTime_2 > _TargetPlayIdle_2)
                    {
                        _curPlayIdleTime_2 = 0;
                        _roleAnimator.SetTrigger("idle2runend");
                        _TargetPlayIdle_2 = UnityEngine.Random.Range(MergeDef.MinPlayIdle_2, MergeDef.MaxPlayIdle_2);
                    }
                    else
                        _roleAnimator.SetTrigger("idle2run");
                    _idleTypeNext = 2;
                    return;
                }
            }
        }
        GameObject _boxBoomObj;
        private void PlayBoxBoomParticle()
        {
            // The flag tells Update to keep checking whether the burst has finished. The pool is
            // chosen by box type; if it returns nothing, a new object is made from the matching
            // prefab.
            ifPlayBoxParticle = true;
            if (_boxType == 0)
                _boxBoomObj = GameObjectPoolManager.GetInstance().GetPool("BoxboomParticle").New();
            else
                _boxBoomObj = GameObjectPoolManager.GetInstance().GetPool("BoxboomParticleShop").New();
            if (_boxBoomObj == null)
            {
                GameObject prefab;
                if (_boxType == 0)
                    prefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_boxboom", false, true);
                else
                    prefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_boxboom_shop", false, true);
                _boxBoomObj = GameObject.Instantiate(prefab);
            }
            boxBoomParticle = _boxBoomObj.GetComponentsInChildren<ParticleSystem>();
            // The burst is parented to the piece's parent, not the piece, and placed at the
            // piece's x and y at BoxBoomPosZ.
            _boxBoomObj.transform.parent = this.gameObject.transform.parent;
            _boxBoomObj.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, MergeDef.BoxBoomPosZ);
            for (int i = 0; i < boxBoomParticle.Length; i++)
            {
                boxBoomParticle[i].Play();
            }
        }
        /// <summary>
        /// Once every particle system has stopped, the burst goes back to the pool that matches
        /// _boxType. An empty array counts as all stopped.
        /// </summary>
        private void StoreBoxBoomParticle()
        {
            if (ifPlayBoxParticle)
            {
                bool ifAllStop = true;
                foreach (ParticleSystem item in boxBoomParticle)
                {
                    if (!item.isStopped)
                        ifAllStop = false;
                }
                if (ifAllStop)
                {
                    ifPlayBoxParticle = false;
                    if (_boxType == 0)
                        GameObjectPoolManager.GetInstance().GetPool("BoxboomParticle").Store(_boxBoomObj);
                    else
                        GameObjectPoolManager.GetInstance().GetPool("BoxboomParticleShop").Store(_boxBoomObj);
                }
            }
        }

        /// <summary>
        /// Returns any effects still playing to their pools and resets timers and input flags. The
        /// box object, CurTile and the animators are left unchanged.
        /// </summary>
        public void ResetBaseItem()
        {
            if (ifPlayBoxParticle)
                GameObjectPoolManager.GetInstance().GetPool(_boxType == 0 ? "BoxboomParticle" : "BoxboomParticleShop").Store(_boxBoomObj);
            if (ifPlayRoleParticle)
                GameObjectPoolManager.GetInstance().GetPool("RoleShowParticle").Store(_roleShowParticleObj);
            ifPlayBoxParticle = false;
            boxBoomParticle = null;
            ifPlayRoleParticle = false;
            roleShowParticle = null;
            // 10 is the field's starting value, not a new random draw.
            _boxShakeTime = 10;
            _curBoxTime = 0;
            ifBoxIdle = false;
            ifPointerEnter = false;
            ifActive = false;
        }

        bool ifPlayRoleParticle = false;
        ParticleSystem[] roleShowParticle;
        GameObject _roleShowParticleObj;
        /// <summary>
        /// Same pool-or-instantiate pattern as the box burst, placed at the piece's x and y with z
        /// 0. StoreRoleShowParticle returns it once all its systems stop.
        /// </summary>
        private void PlayRoleShowParticle()
        {
            ifPlayRoleParticle = true;
            _roleShowParticleObj = GameObjectPoolManager.GetInstance().GetPool("RoleShowParticle").New();
            if (_roleShowParticleObj == null)
            {
                GameObject prefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_hecheng", false, true);
                _roleShowParticleObj = GameObject.Instantiate(prefab);
            }
            roleShowParticle = _roleShowParticleObj.GetComponentsInChildren<ParticleSystem>();
            _roleShowParticleObj.transform.parent = this.gameObject.transform.parent;
            _roleShowParticleObj.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, 0);
            for (int i = 0; i < roleShowParticle.Length; i++)
            {
                roleShowParticle[i].Play();
            }
        }
        private void StoreRoleShowParticle()
        {
            if (ifPlayRoleParticle)
            {
                bool ifAllStop = true;
                foreach (ParticleSystem item in roleShowParticle)
                {
                    if (!item.isStopped)
                        ifAllStop = false;
                }
                if (ifAllStop)
                {
                    ifPlayRoleParticle = false;
                    GameObjectPoolManager.GetInstance().GetPool("RoleShowParticle").Store(_roleShowParticleObj);
                }
            }
        }


        /// <summary>
        /// Each depth helper changes only the local z and keeps x and y.
        /// </summary>
        private void SetItemPosZFront()
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, MergeDef.DragItemPosZ);
        }
        private void SetItemPosZMid()
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, MergeDef.BoxShowPosZ);
        }
        private void SetItemPosZDefault()
        {
            // While dragging, the piece keeps its drag depth.
            if (CurTile.ItemState == MergeItemState.DRAG)
                return;
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, MergeDef.ItemPosZ);
        }
        /// <summary>
        /// Only the listed levels load a shadow sprite for each idle variant; other levels keep the
        /// sprite they already have. The name is built as role_&lt;type value&gt;_&lt;variant&gt;,
        /// so type value 7 in variant 2 loads role_7_2.
        /// </summary>
        private void SetShadow()
        {
            if (this.BaseItemType == MergeItemType.LV_2
                || this.BaseItemType == MergeItemType.LV_4
                || this.BaseItemType == MergeItemType.LV_7
                || this.BaseItemType == MergeItemType.LV_8
                || this.BaseItemType == MergeItemType.LV_9
                || this.BaseItemType == MergeItemType.LV_13
                || this.BaseItemType == MergeItemType.LV_14
                || this.BaseItemType == MergeItemType.LV_15
                )
            {
                // _idleType starts at 1, so the first drag after a piece enters variant 2 loads
                // the variant 2 sprite.
                if (_idleType != _idleTypeNext)
                {
                    _idleType = _idleTypeNext;
                    Sprite shadowSprite = ResourcesMgr.GetInstance().LoadSpResource("merge_worker_tex", "role_item_tex", "role_" + (int)this.BaseItemType + "_" + _idleType, false);
                    Image shadowImage = UnityHelper.FindTheChildNode(this.CurTile.ItemShadow, "role").gameObject.GetComponent<Image>();
                    shadowImage.sprite = shadowSprite;
                    shadowImage.SetNativeSize();
                }
            }
        }

        private int _boxType;
        /// <summary>
        /// Gets the box from the pool for its type, or makes a new one from its prefab if the pool
        /// has none. The box is placed under this piece at the boxroot child's world position and
        /// rotation, and given boxroot's local scale. ifShow decides whether the box starts
        /// visible.
        /// </summary>
        public void SetItemBoxType(MergeItemBoxType type, bool ifShow = true)
        {
            _boxType = (int)type;
            //0常规商店宝箱 1上级商店宝箱 
            switch (_boxType)
            {
                case 0:
                    _BoxObj = GameObjectPoolManager.GetInstance().GetPool("merge_box_normal").New();
                    if (_BoxObj == null)
                    {
                        GameObject prefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "merge_box_normal", false, true);
                        _BoxObj = GameObject.Instantiate(prefab);
                    }
                    break;
                case 1:
                    _BoxObj = GameObjectPoolManager.GetInstance().GetPool("merge_box_shop").New();
                    if (_BoxObj == null)
                    {
                        GameObject prefab = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_worker_preb", "merge_box_shop", false, true);
                        _BoxObj = GameObject.Instantiate(prefab);
                    }
                    break;
            }
            // As a child of this piece, the box moves with it.
            _BoxObj.transform.parent = this.gameObject.transform;
            Transform tf = UnityHelper.FindTheChildNode(this.gameObject, "boxroot");
            _BoxObj.transform.position = tf.position;
            _BoxObj.transform.rotation = tf.rotation;
            _BoxObj.transform.localScale = tf.localScale;
            _boxAnimator = _BoxObj.GetComponent<Animator>();
            if (!ifShow)
                _BoxObj.SetActive(false);
            else
                _BoxObj.SetActive(true);
        }
        /// <summary>
        /// Clears _boxAnimator first so BoxAnimEvent stops touching the box, then hides it and
        /// returns it to the pool matching _boxType.
        /// </summary>
        private void StoreBoxItem()
        {
            _boxAnimator = null;
            _BoxObj.SetActive(false);
            switch (_boxType)
            {
                case 0:
                    GameObjectPoolManager.GetInstance().GetPool("merge_box_normal").Store(_BoxObj);
                    break;
                case 1:
                    GameObjectPoolManager.GetInstance().GetPool("merge_box_shop").Store(_BoxObj);
                    break;
            }
        }
    }
}
