/*
 * Runs a pop-up store with a scroll list and coin and diamond labels. All setup happens in Start:
 * it sets CurLayerIndex to STORE, caches the labels, registers the close button, locks the list
 * for 0.3 s and subscribes to work-earn and offline-reward messages, which OnDestroy removes.
 * Closing removes the form immediately, with no exit animation.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFrameWork;
using static GameUIDef;
using MergeLogic;
using DG.Tweening;
using GameProject; 


public class StoreLayer : BaseUIForm
{
    private GameObject _storescroll;
    private ScrollContent _contentScroll;
    private Text _curCoinsStr;
    private Text _diamondStr;
    /// <summary>
    /// When true, closing leaves scene control and the current layer index untouched for the caller
    /// to handle.
    /// </summary>
    public bool IfAskEnter { get; set; }

    void Awake()
    { 
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        //HASMODIFY_标记为可以关闭
        CurrentUIType.UI_IsCanBack = true;
    }

	// Use this for initialization
	void Start()
	{
        MergeGlobalData.GetInstance().CurLayerIndex = UILAYERINDEX.STORE;
        _curCoinsStr = UnityHelper.FindTheChildNode(gameObject, "coinNum").gameObject.GetComponent<Text>();
        _diamondStr = UnityHelper.FindTheChildNode(gameObject, "diamondNum").gameObject.GetComponent<Text>();
        RigisterButtonObjectEvent("closebt", CloseFunc, true);
        MsgRefreshCoinsAndDiamond();
        _storescroll = UnityHelper.FindTheChildNode(gameObject, "storescroll").gameObject;
        _contentScroll = _storescroll.GetComponent<ScrollContent>();
        // The list is locked at open and DelayScroll unlocks it after 0.3 s; there is no
        // guide-step check here.
        _contentScroll.CanScroll(false);
        Invoke("DelayScroll", 0.3f);
        Messenger.AddListener<double>(MergeMsg.MSG_WORK_EARN_COINS, MsgRefreshWorkCoins);
        Messenger.AddListener(MergeMsg.MSG_OFFLINE_REWARD_BACK, MsgRefreshCoinsAndDiamond);
    }
    void DelayScroll()
    {
        _contentScroll.CanScroll(true);
    }
    // Update is called once per frame
    void Update()
	{
	}
    void OnDestroy()
    {
        Messenger.RemoveListener<double>(MergeMsg.MSG_WORK_EARN_COINS, MsgRefreshWorkCoins);
        Messenger.RemoveListener(MergeMsg.MSG_OFFLINE_REWARD_BACK, MsgRefreshCoinsAndDiamond);
    } 
    public override void BackMsg()
    {
        Debug.Log("BackMsg_StoreLayerBackMsg");
        CloseFunc(null);
    }
    void CloseFunc(GameObject obj)
    {
        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        // Despite its name, DelayClose runs at once, because no exit animation is awaited.
        DelayClose();
    }

    void DelayClose()
    {
        RemoveUIForm();
        // Only when IfAskEnter is false does control return to the main layer.
        if (!IfAskEnter)
        {
            SceneProcessManager.m_Instance.ResumeSceneCtrl();
            MergeGlobalData.GetInstance().CurLayerIndex = UILAYERINDEX.MAIN;
        }
    }
    void MsgRefreshCoinsAndDiamond()
    {
        _curCoinsStr.text = MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice();
        _diamondStr.text = MergeGlobalData.GetInstance().GetPlayDiamond().ToString();
    }
    void MsgRefreshWorkCoins(double num)
    {
        // Unlike ShopLayer, the coin label is updated even while the form is inactive, and the
        // diamond label is left unchanged.
        _curCoinsStr.text = MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice();
    }
}
