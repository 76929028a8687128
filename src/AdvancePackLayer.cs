/*
 * Shows a popup that sells the IAP_ADVANCED_700_1500 pack and keeps scene controls paused while it
 * is open. Start lays the card out in one of two ways, chosen by whether the saved bool "id_20" is
 * already true, and fills in the title, price and button texts. BuyFunc only asks the SDK to start
 * the purchase. Update then checks the shared MergeGlobalData every frame for the purchase result.
 * When the result arrives, it grants the diamonds, saves the flags, broadcasts the refresh
 * messages, resumes the scene and closes the form.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFrameWork;
using GameProject;
using LitJson;
using MergeLogic;
public class AdvancePackLayer : BaseUIForm {
    Text _advancePackTimeStr;

    /// <summary>
    /// Diamonds granted on purchase. Start raises this from 1500 to 2200 when "id_20" is already
    /// true, and Update both adds this value to the saved total and passes it to the diamond
    /// animation.
    /// </summary>
    int getDiamond = 1500;
    void Awake()
    {
        // Registers the form as a popup in normal show mode that the back action may close.
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UI_IsCanBack = true;
    }
    public override void BackMsg()
    {
        Debug.Log("AdvancePackLayer");
    }
    // Use this for initialization
    void Start () {
        // Scene controls stay paused while the popup is open; CloseFunc and a granted purchase resume them.
        SceneProcessManager.m_Instance.PauseSceneCtrl(true);
        RigisterButtonObjectEvent("nobt", CloseFunc);
        RigisterButtonObjectEvent("yesbt", BuyFunc);

        // "id_20" is the flag Update sets after a granted purchase. When it is set, the "moblize"
        // icon is hidden, the diamond icons are moved and scaled up 1.5 times, and the count text
        // is set to match the raised getDiamond.
        if (UserFileData.GetInstance().GetBoolForKey("id_20"))
        {
            GameObject moblizeIcon= UnityHelper.FindTheChildNode(gameObject, "moblize").gameObject;
            moblizeIcon.SetActive(false);
            Transform diamondIcon = UnityHelper.FindTheChildNode(gameObject, "daimond");
            diamondIcon.localPosition = new Vector3(0, 170, 0);
            diamondIcon.localScale = Vector3.one*1.5f;

            GameObject diamondNum= UnityHelper.FindTheChildNode(gameObject, "diamondNum").gameObject;
            diamondNum.GetComponent<Text>().text = "+2200";
            getDiamond = 2200;

            Transform daimondIcon = UnityHelper.FindTheChildNode(gameObject, "daimondIcon");
            daimondIcon.localPosition = new Vector3(42, 220, -100);
            daimondIcon.localScale = Vector3.one * 1.5f;
        }
        else
        {
            GameObject name = UnityHelper.FindTheChildNode(gameObject, "name").gameObject;
            name.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("advance_mobilize");
        }
        _advancePackTimeStr = UnityHelper.FindTheChildNode(gameObject, "timeStr").gameObject.GetComponent<Text>();
        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("store_advancepack");
        // The store price is shown only when the SDK reports a flag value of 1. Otherwise the
        // button gets a localized buy label, and the "price" text keeps its prefab value.
        if (MySdkTool.GetInstance().IfGetAllPrice == 1)
        {
            UnityHelper.FindTheChildNode(gameObject, "price").gameObject.GetComponent<Text>().text= MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500];
            UnityHelper.FindTheChildNode(gameObject, "yesStr").gameObject.GetComponent<Text>().text = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500];
        }
        else
        {
            UnityHelper.FindTheChildNode(gameObject, "yesStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("shop_item_buy_bt");
        }
    }

    // Update is called once per frame
    void Update () {
        // The result is consumed only while the main layer is current. When the purchase was
        // started from the store layer, BuyFunc has already removed this form.
        if (MergeGlobalData.GetInstance().CurIapSuccessItem==MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500
            && MergeGlobalData.GetInstance().CurLayerIndex == GameUIDef.UILAYERINDEX.MAIN)
        {
            // Cleared first so the condition fails on later frames, and the diamonds are granted
            // only once even if the form lingers after RemoveUIForm.
            MergeGlobalData.GetInstance().CurIapSuccessItem = MergeDef.IAP_ITEM_ID.NULL;
            MergeGlobalData.GetInstance().VideoBonusResTime = 0;
            UserFileData.GetInstance().SetBoolForKey("id_20", true);
            UserFileData.GetInstance().SetIntForKey("id_22", 2);
            int tmpPlayDiamond = MergeGlobalData.GetInstance().GetPlayDiamond();
            // Example: with 1000 saved diamonds and getDiamond at 2200, the new saved total is
            // 3200.
            MergeGlobalData.GetInstance().SavePlayDiamond(tmpPlayDiamond + getDiamond);

            // The world position of the "diamondAnim" child becomes the start point of the
            // flying-diamond animation.
            Messenger.Broadcast("MSG_GETMUCH_DIAMOND_ANIM_MAIN", UnityHelper.FindTheChildNode(gameObject, "diamondAnim").position, getDiamond);

            Messenger.Broadcast("MSG_HIDE_ADVANCE_PACK");
            Messenger.Broadcast("MSG_REFRESH_BONUS_TO_OUTPUT");
            Messenger.Broadcast("MSG_MOBILIZE_FOREVER");
            // Balances the PauseSceneCtrl call made in Start before the form is removed.
            SceneProcessManager.m_Instance.ResumeSceneCtrl();
            RemoveUIForm();
        }
        //剩余时间
        _advancePackTimeStr.text = MergeGlobalData.GetInstance().GetPurchasePackTimeStr(2);
    }

    //cancel
    private void CloseFunc(GameObject obj)
    {
        // Resuming before removal undoes the pause taken in Start.
        SceneProcessManager.m_Instance.ResumeSceneCtrl();
        RemoveUIForm();

        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1.0f);
    }
    private void BuyFunc(GameObject obj)
    {
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Buy_01, 1.0f);
        MySdkTool.GetInstance().MyPurchase(MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500);
        // From the store layer the popup closes at once, without waiting for the purchase result.
        // On other layers it stays open, and Update picks up the result.
        if (MergeGlobalData.GetInstance().CurLayerIndex == GameUIDef.UILAYERINDEX.STORE)
        {
            RemoveUIForm();
        }
    }

}
