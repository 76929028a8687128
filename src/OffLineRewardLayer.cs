/*
 * Shows the coins earned while offline, counts them up on screen, and adds them to the player's
 * saved coins when the player collects. SetCoins has to run before Start, because Start reads the
 * stored amount to begin the count-up. Until that count-up ends, the shared CanClick flag stays
 * false, so neither button responds. A rewarded video can double the reward: VideoFunc starts the
 * video, Update notices the success result, doubles the amount and turns the video button into the
 * confirm button. Collecting goes through GetCoins, then CloseLayer and DelayClose, which hand
 * control back to the main scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameFrameWork;
using GameProject;
using UnityEngine;
using UnityEngine.UI;

public class OffLineRewardLayer : BaseUIForm
{
    /// <summary>
    /// Reward still to be paid. It is doubled in place after a successful video, so GetCoins pays
    /// whatever amount is current.
    /// </summary>
    private MergeCoin _offLineCoins;
    private Text _showCoin;
    /// <summary>
    /// True once the video reward has been applied; from then on VideoFunc and BackMsg collect
    /// instead of offering another video.
    /// </summary>
    private bool _ifDouble;

    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.Normal;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UI_IsCanBack = true;
    }

    private void Start()
    {
        MergeLogic.MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.OFFLINE;
        Single<SceneProcessManager>.m_Instance.PauseSceneCtrl();
        RigisterButtonObjectEvent("getbt", GetFunc);
        RigisterButtonObjectEvent("videobt", VideoFunc);
        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("offline_title");
        UnityHelper.FindTheChildNode(gameObject, "getStr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("offline_get1");
        UnityHelper.FindTheChildNode(gameObject, "videoStr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("offline_get2");

        // Blocks both buttons until AddNumAnim finishes counting and sets the flag back.
        MergeLogic.MergeGlobalData.GetInstance().CanClick = false;
        _showCoin = UnityHelper.FindTheChildNode(gameObject, "coinNum").gameObject.GetComponent<Text>();
        _showCoin.text = "+0";
        // Counts the label from 0 up to the reward over about one second.
        StartCoroutine(AddNumAnim(new MergeCoin(0), new MergeCoin(_offLineCoins)));
    }

    private void Update()
    {
        // Polls the SDK result each frame. Resetting it to NULL straight away keeps the doubling
        // from being applied on later frames.
        if (MySdkTool.GetInstance().VideoPlayType == MySdkTool.VIDEO_TYPE.Offline_double_suc)
        {
            MySdkTool.GetInstance().VideoPlayType = MySdkTool.VIDEO_TYPE.NULL;
            // Counts on from the current amount by the same amount again, so the label ends at
            // twice the reward. The step count is chosen before the field is doubled below,
            // because StartCoroutine runs the body up to its first yield at once.
            StartCoroutine(AddNumAnim(new MergeCoin(_offLineCoins), new MergeCoin(_offLineCoins), true));
            _offLineCoins *= 2f;
            _ifDouble = true;
            // With the plain collect button hidden, the video button is centred, loses its icon
            // and is relabelled as the confirm button.
            UnityHelper.FindTheChildNode(gameObject, "getbt").gameObject.SetActive(false);
            Transform videoBtTran = UnityHelper.FindTheChildNode(gameObject, "videobt");
            videoBtTran.localPosition = new Vector3(0, videoBtTran.localPosition.y, videoBtTran.localPosition.z);
            UnityHelper.FindTheChildNode(videoBtTran.gameObject, "icon").gameObject.SetActive(false);
            Transform videoStrTran = UnityHelper.FindTheChildNode(videoBtTran.gameObject, "videoStr");
            videoStrTran.gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_ok");
            videoStrTran.localPosition = new Vector3(videoStrTran.localPosition.x + 10, videoStrTran.localPosition.y,
                videoStrTran.localPosition.z);
        }
    }

    public void SetCoins(double num)
    {
        _offLineCoins = new MergeCoin(num);
    }

    public override void BackMsg()
    {
        Debug.Log("BackMsg_OffLineRewardLayer");
        // After doubling, the back key confirms the doubled reward rather than taking the single
        // one.
        if (_ifDouble)
        {
            VideoFunc(null);
            return;
        }

        GetFunc(null);
    }

    private void GetFunc(GameObject obj)
    {
        if (!MergeLogic.MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }

        // Cleared before paying, so a second tap during the closing animation does nothing.
        MergeLogic.MergeGlobalData.GetInstance().CanClick = false;
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        GetCoins();
    }

    private void VideoFunc(GameObject obj)
    {
        // After doubling, this button is the confirm button. The CanClick check is skipped here
        // because the doubling count-up does not set CanClick back to true.
        if (_ifDouble)
        {
            _ifDouble = false;
            MergeLogic.MergeGlobalData.GetInstance().CanClick = false;
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
            GetCoins();
            return;
        }

        if (!MergeLogic.MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }

        // Video availability check; any result other than 1 shows the no-video tip and plays a
        // failure sound instead.
        if (MySdkTool.GetInstance().IfHaveVideoWithPlace(MySdkTool.VIDEO_PLACE_INDEX.Def) == 1)
        {
            MergeLogic.MergeGlobalData.GetInstance().DelayUnlockCanClick(0f);
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
            // Marks the pending video so that Update can recognise its success result as this
            // layer's doubling.
            MySdkTool.GetInstance().VideoPlayType = MySdkTool.VIDEO_TYPE.Offline_double;
            MySdkTool.GetInstance().ShowVideoWithPlace(MySdkTool.VIDEO_PLACE_INDEX.Def);
        }
        else
        {
            Messenger.Broadcast("MSG_NO_VIDEO_TIP");
            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Lack_of_props_01);
        }
    }


    private void CloseLayer()
    {
        MergeLogic.MergeGlobalData.GetInstance().CanSaveEndTime = true;
        MergeLogic.MergeGlobalData.GetInstance().SaveEndGameTime(true);
        // OutScene returns the exit animation length, so the form is removed only after that
        // animation has played.
        var time = gameObject.GetComponent<InOutShowAnim>().OutScene();
        UnityHelper.FindTheChildNode(gameObject, "merge_offline_par").gameObject.SetActive(false);
        Invoke("DelayClose", time);
    }

    private void DelayClose()
    {
        RemoveUIForm();
        MergeLogic.MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.MAIN;
        
        MergeLogic.MergeGlobalData.GetInstance().DelayUnlockCanClick(-1);
        Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl();
    }

    private void GetCoins()
    {
        MergeCoin tmpCoin = MergeLogic.MergeGlobalData.GetInstance().GetPlayerCoins();
        // Adds the reward to the coins read just before and saves the total; for example, 500
        // owned plus a 120 reward saves 620.
        MergeLogic.MergeGlobalData.GetInstance().SavePlayerCoins(_offLineCoins+tmpCoin);
        Messenger.Broadcast<Vector3>("MSG_GAMEBOX_GETCOIN_AINM", UnityHelper.FindTheChildNode(gameObject, "showcoin").position);
        // Passes both the balance before payment and the amount paid.
        Messenger.Broadcast<MergeCoin, MergeCoin, int>("MSG_MERGE_GAEMBOX_ALL_DAIMOND_BACK", tmpCoin, _offLineCoins, 0);
        Messenger.Broadcast("MSG_OFFLINE_REWARD_BACK");
        CloseLayer();
    }

    private IEnumerator AddNumAnim(MergeCoin startNum, MergeCoin addNum, bool ifDouble = false)
    {
        MergeCoin tmpNum = startNum;

        // Uses 20 steps by default. For a reward below 20, the step count is its whole-coin value:
        // 7 coins gives 7 steps of one coin, each after 1/7 s. A zero reward gives no steps, so
        // clicking is unlocked at once.
        int animCount = 20;
        if (_offLineCoins < 20f)
        {
            animCount = (int) addNum.GetPriceNum();
        }

        for (int i = 1; i <= animCount; ++i)
        {
            yield return new WaitForSeconds(1f / animCount);
            tmpNum += addNum * (1f / animCount);
            if (animCount != i)
            {
                _showCoin.text = "+" + tmpNum.GetShowPrice();
            }
            else
            {
                // The last step shows the exact sum rather than the accumulated fractions, so
                // rounding from the repeated additions never appears in the final number.
                var showNum = startNum + addNum;
                _showCoin.text = "+" + showNum.GetShowPrice();
            }

            Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Collecting_gold_coins_01);
        }


        // The doubling count-up leaves CanClick as it is; the confirm path in VideoFunc does not
        // check it.
        if (!ifDouble)
        {
            MergeLogic.MergeGlobalData.GetInstance().CanClick = true;
        }

        yield return null;
    }
}
