/*
 * Pop-up that asks the player to confirm removing one merge item and reports the answer by
 * message. SetRemoveItem, and SetGuide when used, have to run before Start, which builds the level
 * label, the role icon and the badge position from the item's type. Either answer locks the shared
 * CanClick flag, broadcasts the choice together with the item, and plays the exit animation. The
 * form then closes through DelayClose, which unlocks clicks again. In guide mode the confirm
 * button is shown locked and ignored, and a looping hand animation points at the cancel button.
 */
using System;
using DG.Tweening;
using GameFrameWork;
using GameProject;
using MergeLogic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class RemoveItemTipLayer : BaseUIForm
{
    /// <summary>
    /// The item the answer refers to; it is passed unchanged in both the confirm and the cancel
    /// message.
    /// </summary>
    private MergeBaseItem removeItem;
    private bool _ifGuide;
    /// <summary>
    /// Endless hand animation, created only in guide mode and null otherwise.
    /// </summary>
    private DG.Tweening.Sequence _guidehandTween;

    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UI_IsCanBack = true;
    }

    private void Start()
    {
        // Pauses scene input while the pop-up is open; DelayClose resumes it.
        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.REMOVETIP;
        Single<SceneProcessManager>.m_Instance.PauseSceneCtrl();
        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("remove_tip_title");

        UnityHelper.FindTheChildNode(gameObject, "okstr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("bt_yes");
        UnityHelper.FindTheChildNode(gameObject, "cancelstr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("bt_nothanks");
        UnityHelper.FindTheChildNode(gameObject, "tipStr1").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("remove_tip_1");


        RigisterButtonObjectEvent("okbt", OkFunc);
        RigisterButtonObjectEvent("cancelbt", CancelFunc);
        
        // The level shown is the item's type as an integer, and the same number selects the
        // sprite; for example, type value 7 loads "role_7_1".
        UnityHelper.FindTheChildNode(gameObject, "lvstr").gameObject.GetComponent<Text>().text =
            ((int) (removeItem.BaseItemType)).ToString();
        Sprite spIcon = ResourcesMgr.GetInstance()
            .LoadSpResource("merge_worker_tex", "role_item_tex", "role_" + ((int) removeItem.BaseItemType) + "_1");
        Image ImIcon = UnityHelper.FindTheChildNode(gameObject, "roleIcon").gameObject.GetComponent<Image>();
        ImIcon.sprite = spIcon;
        ImIcon.SetNativeSize();
        Transform lvBgTran = UnityHelper.FindTheChildNode(gameObject, "lvbg");
        // Places the level badge for each type from LV_4 to LV_16; any other type keeps the badge
        // where the prefab puts it.
        switch(removeItem.BaseItemType)
        {
            case GameDef.MergeItemType.LV_4:
                lvBgTran.localPosition = new Vector3(92, 33, 0);
                break;
            case GameDef.MergeItemType.LV_5:
                lvBgTran.localPosition = new Vector3(75, 10, 0);
                break;
            case GameDef.MergeItemType.LV_6:
                lvBgTran.localPosition = new Vector3(92, 7, 0);
                break;
            case GameDef.MergeItemType.LV_7:
                lvBgTran.localPosition = new Vector3(83, 7, 0);
                break;
            case GameDef.MergeItemType.LV_8:
                lvBgTran.localPosition = new Vector3(92, 7, 0);
                break;
            case GameDef.MergeItemType.LV_9:
                lvBgTran.localPosition = new Vector3(81, 7, 0);
                break;
            case GameDef.MergeItemType.LV_10:
                lvBgTran.localPosition = new Vector3(92, 7, 0);
                break;
            case GameDef.MergeItemType.LV_11:
                lvBgTran.localPosition = new Vector3(99, 7, 0);
                break;
            case GameDef.MergeItemType.LV_12:
                lvBgTran.localPosition = new Vector3(95, 77, 0);
                break;
            case GameDef.MergeItemType.LV_13:
                lvBgTran.localPosition = new Vector3(92, 7, 0);
                break;
            case GameDef.MergeItemType.LV_14:
                lvBgTran.localPosition = new Vector3(83, 7, 0);
                break;
            case GameDef.MergeItemType.LV_15:
                lvBgTran.localPosition = new Vector3(83, 7, 0);
                break;
            case GameDef.MergeItemType.LV_16:
                lvBgTran.localPosition = new Vector3(83, 95, 0);
                break;
        }
        

        if (_ifGuide)
        {
            // Gives the confirm button a locked look, matching OkFunc ignoring taps in guide mode.
            UnityHelper.FindTheChildNode(gameObject, "okbt").gameObject.GetComponent<Image>()
                .sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "tip_bt_lock");

            GameObject tmpHelpHand = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "helphand", false, true);
            GameObject _guideHand = Instantiate(tmpHelpHand);
            _guideHand.transform.SetParent(UnityHelper.FindTheChildNode(gameObject, "cancelbt"));
            _guideHand.transform.localPosition = new Vector3(130, -100, -1000);
            _guideHand.transform.localScale = Vector3.one;

            // Swaps the hand sprite between two frames every 0.5 s. SetLoops(-1) repeats this
            // forever, so the sequence has to be killed in DelayClose.
            _guidehandTween = DOTween.Sequence()
                .AppendInterval(0.5f)
                .AppendCallback(() => _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance()
                    .LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1"))
                .AppendInterval(0.5f)
                .AppendCallback(() => _guideHand.GetComponent<Image>().sprite = ResourcesMgr.GetInstance()
                    .LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2"))
                .SetLoops(-1);
        }
    }

    private void Update()
    {
    }

    public override void BackMsg()
    {
        Debug.Log("BackMsg_RemoveItemTipLayer");
        // The back key always declines, even in guide mode, because CancelFunc has no guide check.
        CancelFunc(null);
    }

    private void OkFunc(GameObject obj)
    {
        // In guide mode only cancel can be chosen.
        if (_ifGuide)
        {
            return;
        }
        if (!MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }

        // Stays locked until DelayClose, so repeated taps during the exit animation broadcast
        // nothing more.
        MergeGlobalData.GetInstance().CanClick = false;
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        Messenger.Broadcast("MSG_REMOVE_MERGE_ITEM",removeItem);
        var time = gameObject.GetComponent<InOutShowAnim>().OutScene();
        // Closing waits for the exit animation length returned by OutScene.
        Invoke("DelayClose", time);
    }

    private void CancelFunc(GameObject obj)
    {
        if (!MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }
        MergeGlobalData.GetInstance().CanClick = false;
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        // The item is sent with the cancel message as well, so listeners know which pending
        // removal was declined.
        Messenger.Broadcast("MSG_REMOVE_MERGE_ITEM_CANCEL",removeItem);
        var time = gameObject.GetComponent<InOutShowAnim>().OutScene();
        Invoke("DelayClose", time);
    }

    private void DelayClose()
    {
        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.MAIN;
        RemoveUIForm();
        Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl();
        // Kill stops the looping sprite swap, which otherwise has no end.
        if (_guidehandTween != null)
        {
            _guidehandTween.Kill();
        }
        // Unlocks the clicks that OkFunc or CancelFunc locked.
        MergeGlobalData.GetInstance().CanClick = true;
    }


    public void SetRemoveItem(MergeBaseItem tmpItem)
    {
        removeItem = tmpItem;
    }

    public void SetGuide()
    {
        _ifGuide = true;
    }
}
