/*
 * Shows a pop-up asking whether to open a chest of type 1 to 4 for a logic index, and charges by
 * type: type 1 is free, types 2 and 4 need a rewarded video, type 3 costs ten gems. InitType fills
 * the texts, places the chest model and light under "box", and decides whether the tutorial lets
 * the player open the chest without paying. OkFunc either opens at once or starts a video, whose
 * success Update picks up by polling the shared MySdkTool video state. Every opening goes through
 * OpenChest, which removes this form and passes the type and index to GameboxLayer. Cancelling
 * broadcasts the index and closes after the exit animation.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFrameWork;
using MergeLogic;
using GameProject;

public class AskChestOpenLayer : BaseUIForm {

    GameObject _chestObj;
    GameObject _chestLightObj;

    Animator _chestAnimator;

    /// <summary>
    /// Set in InitType while the tutorial flag for this chest type is still false; it lets OkFunc
    /// open the chest for free and mark the flag.
    /// </summary>
    bool ifGuideOpen;
    string _chestName;
    /// <summary>
    /// Makes the NoVideo or NoGem analytics events fire at most once per layer instance, whichever
    /// happens first.
    /// </summary>
    bool _tgaSendOnce;

    //宝箱等级
    int _chestType = 1;
    //index
    int _logicIndex = 1;

    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;

        CurrentUIType.UI_IsCanBack = true;
    }

    /// <summary>
    /// Keeps the type and index for OkFunc, the analytics names and the hand-off to GameboxLayer.
    /// Types outside 1 to 4 take the default branch, which loads the plain chest_lv1 prefab and
    /// leaves _chestName null, so their event names come out like "Chest_Check__No".
    /// </summary>
    public void InitType(int type,int index)
    {
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Chest_show_01, 1f);
        _chestType = type;
        _logicIndex = index;
        //通用文本初始化
        string chestTypeStr = LauguageMgr.GetInstance().ShowText("Chest_"+_chestType.ToString());
        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text = chestTypeStr;

        // The localized askopen_des text is a format string that takes the chest title as {0}.
        string tipStr1 = string.Format(LauguageMgr.GetInstance().ShowText("askopen_des"), chestTypeStr);
        UnityHelper.FindTheChildNode(gameObject, "tipStr1").gameObject.GetComponent<Text>().text = tipStr1;

        UnityHelper.FindTheChildNode(gameObject, "cancelstr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_nothanks");

        GameObject btTipOk = UnityHelper.FindTheChildNode(gameObject, "okstr").gameObject;
        btTipOk.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("askopen_open");
        //按钮区域

        GameObject chestObjRes;
        GameObject chestLightObjRes;
        // Each type picks its chest and light prefabs and its analytics name. Types 1 and 3 also
        // rearrange the button: type 1 hides the icon and centres the label, and type 3 swaps the
        // label for the droot node.
        switch (_chestType)
        {
            case 1://dollar
                UnityHelper.FindTheChildNode(gameObject, "icon").gameObject.SetActive(false);
                
                btTipOk.transform.localPosition = new Vector3(0, 0, 0);
                chestObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1","chest_lv1_ask", false, true);
                chestLightObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_chest_bg_light_1", false, true);
                _chestName = "Wooden";
                break;
            case 2://video
                chestObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1","chest_lv2_ask", false, true);
                chestLightObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_chest_bg_light_2", false, true);
                _chestName = "Silver";
                break;
            case 4://video
                chestObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "chest_lv4_ask", false, true);
                chestLightObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_chest_bg_light_4", false, true);
                _chestName = "Diamond";
                break;
            case 3://diamond
                _chestName = "Gold";
                chestObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1", "chest_lv3_ask", false, true);
                chestLightObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_chest_bg_light_3", false, true);
                UnityHelper.FindTheChildNode(gameObject, "icon").gameObject.SetActive(false);
                UnityHelper.FindTheChildNode(gameObject, "okstr").gameObject.SetActive(false);
                UnityHelper.FindTheChildNode(gameObject, "droot").gameObject.SetActive(true);
                break;
            default:
                chestObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_ui_1","chest_lv1", false, true);
                chestLightObjRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_chest_bg_light_1", false, true);
                break;
        }

        Transform boxPoint = UnityHelper.FindTheChildNode(gameObject,"box");
        //宝箱和光效
        _chestObj = GameObject.Instantiate(chestObjRes);
        _chestObj.name = "chest";
        _chestObj.transform.SetParent(boxPoint);
        _chestObj.transform.localPosition = new Vector3(0, -155f, -324f);
        // The type 4 model is shown at scale 250 instead of 300.
        if (_chestType == 4)
        {
            _chestObj.transform.localScale = new Vector3(250, 250, 250);
        }
        else
        {
            _chestObj.transform.localScale = new Vector3(300, 300, 300);
        }
        _chestAnimator = _chestObj.GetComponent<Animator>();
        _chestAnimator.SetTrigger("stand");

        _chestLightObj = GameObject.Instantiate(chestLightObjRes);
        _chestLightObj.transform.SetParent(boxPoint);
        _chestLightObj.transform.localPosition = new Vector3(0, -13f, 0);
        _chestLightObj.transform.localScale = new Vector3(1.45f,1.45f,1.45f);

        //新手引导相关

        if (_chestType == 2 && !UserFileData.GetInstance().GetBoolForKey("id_18", false))
        {
            ifGuideOpen = true;
        }
        else if (_chestType == 3 && !UserFileData.GetInstance().GetBoolForKey("id_17", false))
        {
            ifGuideOpen = true;
        }
        else if (_chestType == 4 && !UserFileData.GetInstance().GetBoolForKey("id_16", false))
        {
            ifGuideOpen = true;
        }
        // Chest types 2, 3 and 4 each have their own tutorial flag (id_18, id_17, id_16). While
        // that flag is false, the button goes back to the plain centred label, even for the gem
        // chest, because OkFunc will open it for free.
        if (ifGuideOpen) {
            UnityHelper.FindTheChildNode(gameObject, "icon").gameObject.SetActive(false);
            UnityHelper.FindTheChildNode(gameObject, "okstr").gameObject.SetActive(true);
            UnityHelper.FindTheChildNode(gameObject, "droot").gameObject.SetActive(false);
            btTipOk.transform.localPosition = new Vector3(0, 0, 0);
        }
    }


    /// <summary>
    /// The back key runs the same path as the cancel button, including the click-lock check.
    /// </summary>
    public override void BackMsg()
    {
        Debug.Log("BackMsg_AskChestOpenLayer");
        CancelFunc(null);
    }

    // Use this for initialization
    void Start()
    {
        // Pauses the scene; on the cancel path DelayClose resumes it.
        Single<SceneProcessManager>.m_Instance.PauseSceneCtrl(true);

        RigisterButtonObjectEvent("cancelbt", CancelFunc, true);
        RigisterButtonObjectEvent("okbt", OkFunc, true);
    }

    // Update is called once per frame
    void Update()
    {
        // Either chest success value opens this chest, whatever its own type. Resetting the state
        // to NULL first means it acts only once.
        if (MySdkTool.GetInstance().VideoPlayType == MySdkTool.VIDEO_TYPE.Chest_2_video_suc || MySdkTool.GetInstance().VideoPlayType == MySdkTool.VIDEO_TYPE.Chest_4_video_suc)
        {
            MySdkTool.GetInstance().VideoPlayType = MySdkTool.VIDEO_TYPE.NULL;
            MySdkTool.GetInstance().MyFireBaseEvent("Chest_Check_" + _chestName + "_Yes");
            MySdkTool.GetInstance().MyTGAEvent("Chest_Check_" + _chestName + "_Yes", null, null);
            OpenChest();
        }
    }

    /// <summary>
    /// Takes the global click lock, tells listeners that the chest at _logicIndex was declined,
    /// then closes once the exit animation has had time to play.
    /// </summary>
    void CancelFunc(GameObject obj)
    {
        //按钮锁
        if (!MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }
        MergeGlobalData.GetInstance().CanClick = false;

        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);

        Messenger.Broadcast<int>("MSG_CANCEL_GAME_CHEST", _logicIndex);
        // OutScene returns the length of the exit animation, which is used as the Invoke delay.
        float animTime = gameObject.GetComponent<InOutShowAnim>().OutScene();
        Invoke("DelayClose", animTime);

        MySdkTool.GetInstance().MyFireBaseEvent("Chest_Check_"+_chestName+"_No");
        MySdkTool.GetInstance().MyTGAEvent("Chest_Check_" + _chestName + "_No", null, null);
    }

    /// <summary>
    /// Runs after the exit animation: removes the form, resumes the scene paused in Start and hands
    /// the click lock to DelayUnlockCanClick.
    /// </summary>
    void DelayClose()
    {
        RemoveUIForm();
        Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl();

        MergeGlobalData.GetInstance().DelayUnlockCanClick(-1f);
    }

    /// <summary>
    /// Checks the click lock but does not take it. Tutorial mode comes before the type branches: it
    /// marks the flag and opens for free. Type 1 opens at once, types 2 and 4 start a video and
    /// open later from Update, and type 3 spends gems. Only the paid paths set ifDoFunc, so a
    /// tutorial opening sends no Yes event.
    /// </summary>
    void OkFunc(GameObject obj)
    {
        //按钮锁
        if (!MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }

        bool ifDoFunc = false;
        if (ifGuideOpen) {
            //引导处理
            if (_chestType == 2)
            {
                UserFileData.GetInstance().SetBoolForKey("id_18", true);
            }
            else if (_chestType == 3)
            {
                UserFileData.GetInstance().SetBoolForKey("id_17", true);
            }
            else if (_chestType == 4)
            {
                UserFileData.GetInstance().SetBoolForKey("id_16", true);
            }
            
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);

            // The tutorial progress key id_30 is moved to 12 only if it is not 12 already, so the
            // end-of-step events fire a single time.
            if (UserFileData.GetInstance().GetIntForKey("id_30", 0) != 12)
            {
                UserFileData.GetInstance().SetIntForKey("id_30", 12);

                //TGA新手化进度步骤
                MySdkTool.GetInstance().MyFireBaseEvent("Tutorial_1012_End");
                MySdkTool.GetInstance().MyTGAEvent("Tutorial", new string[] { "Step" }, new string[] { "End_1012" });
            }
        }
        else if (_chestType == 1)//dollar
        {
            ifDoFunc = true;
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
        }
        //新视频
        else if (_chestType == 2 || _chestType == 4)
        {
            //判断是否有视频
            if (MySdkTool.GetInstance().IfHaveVideoWithPlace(MySdkTool.VIDEO_PLACE_INDEX.Def) == 1)
            {
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
                //播视屏
                if (_chestType == 2)
                {
                    // The video type set here tells Update which success value to expect.
                    MySdkTool.GetInstance().VideoPlayType = MySdkTool.VIDEO_TYPE.Chest_2_video;
                }
                else
                {
                    MySdkTool.GetInstance().VideoPlayType = MySdkTool.VIDEO_TYPE.Chest_4_video;
                }
                MySdkTool.GetInstance().ShowVideoWithPlace(MySdkTool.VIDEO_PLACE_INDEX.Def);
            }
            else
            {
                // With no video available, the tip is shown and the layer stays open.
                Messenger.Broadcast("MSG_NO_VIDEO_TIP");
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
                if (!_tgaSendOnce)
                {
                    _tgaSendOnce = true;
                    MySdkTool.GetInstance().MyFireBaseEvent("Chest_Check_" + _chestName + "_NoVideo");
                    MySdkTool.GetInstance().MyTGAEvent("Chest_Check_" + _chestName + "_NoVideo", null, null);
                }
            }
        }
        else if (_chestType == 3)//diamond
        {
            int haveGems = MergeGlobalData.GetInstance().GetPlayDiamond();
            // The gold chest costs 10 gems: with 25 gems, 15 are saved. With 9, the gem shop form
            // opens and the chest stays closed.
            if (haveGems >= 10)
            {
                haveGems -= 10;
                MergeGlobalData.GetInstance().SavePlayDiamond(haveGems);
                ifDoFunc = true;

                Messenger.Broadcast("MSG_REFRESH_COINS");
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
            }
            else
            {
                UIManager.GetInstance().ShowUIForms("NomoreGemsLayer", "merge_ui_1");
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01, 1f);
                if (!_tgaSendOnce)
                {
                    _tgaSendOnce = true;
                    MySdkTool.GetInstance().MyFireBaseEvent("Chest_Check_" + _chestName + "_NoGem");
                    MySdkTool.GetInstance().MyTGAEvent("Chest_Check_" + _chestName + "_NoGem", null, null);
                }
            }
        }
        // OpenChest removes this form, but the Yes events below are still sent in the same call.
        if (ifDoFunc ||ifGuideOpen) {
            OpenChest();
        }

        if (ifDoFunc)
        {
            MySdkTool.GetInstance().MyFireBaseEvent("Chest_Check_" + _chestName + "_Yes");
            MySdkTool.GetInstance().MyTGAEvent("Chest_Check_" + _chestName + "_Yes", null, null);
        }
    }
    
    //打开宝盒
    void OpenChest()
    {
        //以防影响下一层锁
        MergeGlobalData.GetInstance().DelayUnlockCanClick(0f);
        // Removes this form before showing GameboxLayer and does not resume the scene itself;
        // InitChest receives the same type and index.
        RemoveUIForm();
        GameObject obj = UIManager.GetInstance().ShowUIForms("GameboxLayer", "merge_ui_1");
        obj.GetComponent<GameboxLayer>().InitChest(_chestType, _logicIndex);
    }
}
