/*
 * Connects the game to a native SDK wrapper for rewarded video, interstitial callbacks, in-app
 * purchases, store prices and analytics events. A single instance survives scene loads, and its
 * Start registers the callbacks, hands the placement and product ID lists to the SDK as unmanaged
 * ANSI strings, and sends the first batch of user and public event properties. Later the SDK calls
 * back into the purchase, price and video methods, which write results into shared game state such
 * as MergeGlobalData and MergeDef's price table. The video methods mute audio before a show and
 * restore it in both callbacks, and VideoPlayType carries the requested reward across that round
 * trip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using IxlaTorGame.Tools;
using GameProject;
using GameFrameWork;
using MergeLogic;
using Json;

public class MySdkTool : MonoBehaviour
{
    private const string IOS_APP_NAME  = "happy_miners";
    private const string IOS_APP_ID    = "YOUR_IOS_APP_ID";

    private const string PACK_NAME     = "com.example.happyminers.mergegame";
    private const string ANDROID_APP_ID = "YOUR_ANDROID_APP_ID";

    private const string FACEBOOK_NAME = "Happy-Miners-YOUR_FACEBOOK_PAGE_ID";
    private const string FACEBOOK_PAGE_ID = "YOUR_FACEBOOK_PAGE_ID";


    /// <summary>
    /// Set in Awake and read by GetInstance and by the callbacks, so GetInstance returns null until
    /// Awake has run.
    /// </summary>
    private static MySdkTool _mInstance = null;


    /// <summary>
    /// Null until initSdkTool runs; it then feeds the Platform event property and the subject built
    /// in MyEmail.
    /// </summary>
    private string _gamePlatform = null;

    /// <summary>
    /// Both placement arrays are filled in initSdkTool, so IfHaveVideoWithPlace and
    /// ShowVideoWithPlace need Start to have run first.
    /// </summary>
    private string[] _interstitialPlacements;
    private string[] _rewardPlacements;

    /// <summary>
    /// Becomes 1 in GetPriceCallBack once every product price has arrived; PurchaseCallBack then
    /// prices purchases from the store strings instead of the default price table.
    /// </summary>
    public int IfGetAllPrice          = 0;
    /// <summary>
    /// Lets MyTGAEvent send the extra Game_Start event once per instance.
    /// </summary>
    private bool _IfFirstSendTgaEvent = false;



    /// <summary>
    /// Each request value is followed by its _suc value, and OnRewardedVideoFinishCallBack moves a
    /// request to its matching success.
    /// </summary>
    public enum VIDEO_TYPE : byte
    {
        NULL                            = 0,
        Shop_video_bonus                = 1,
        Shop_video_bonus_suc            = 2,
        Offline_double                  = 3,
        Offline_double_suc              = 4,
        Chest_2_video                   = 5,
        Chest_2_video_suc               = 6,
        Chest_4_video                   = 7,
        Chest_4_video_suc               = 8,
    }

    /// <summary>
    /// The value is cast to byte and used as an index into _rewardPlacements, so Def selects the
    /// first placement.
    /// </summary>
    public enum VIDEO_PLACE_INDEX : byte
    {
        Def = 0,
    }

    /// <summary>
    /// Set before a video is shown; changed by the finish or fail callback.
    /// </summary>
    public VIDEO_TYPE VideoPlayType { get; set;}

    /// <summary>
    /// Runs before Start, so the instance exists before initSdkTool registers this object with the
    /// SDK.
    /// </summary>
    void Awake()
    {
        _mInstance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        initSdkTool();
    }


    public static MySdkTool GetInstance()
    {
        return _mInstance;
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Every step below talks to the SDK through IxlatorIAPSDK, and the property calls at the end
    /// read saved user data and game config, so those must already be loaded when Start runs.
    /// </summary>
    void initSdkTool()
    {

        // Fixed here, so every event reports the same platform string.
        _gamePlatform = "android";

        // The SDK is given this object's name; the IAP registration below passes method names as
        // strings, which must keep matching PurchaseCallBack and GetPriceCallBack.
        IxlatorIAPSDK.setAdShowAndHideCallBack(this.gameObject.name, OnBigAdStartCallBack, OnBigAdCloseCallBack);

        //奖励视频
        IxlatorIAPSDK.setIncentivizedVedioCallBack(this.gameObject.name, OnRewardedVideoFinishCallBack, OnRewardedVideoFailCallBack);


        //设置IAP回调
        IxlatorIAPSDK.setPurchaseSuccCallBack_android(this.gameObject.name, "PurchaseCallBack", "GetPriceCallBack");


        // One ad unit ID per list; the interstitial and rewarded lists are converted in the block
        // below.
        string[] ios_bAdUnitIDs = { "YOUR_INTERSTITIAL_AD_UNIT_ID" };
        string[] ios_rAdUnitIDs = { "YOUR_REWARDED_AD_UNIT_ID" };
        string[] ios_mAdUnitIDs = { "YOUR_AD_UNIT_ID" };

        // The order here matters: VIDEO_PLACE_INDEX values index this reward array.
        _interstitialPlacements = new string[] { "bigad1" };
        _rewardPlacements = new string[] { "video1" };

        bool iosTest = true;
        if (iosTest)
        {
            string[] bAdUnitIDs = ios_bAdUnitIDs;

            IntPtr[] placements = new IntPtr[bAdUnitIDs.Length];
            for (int index = 0; index < bAdUnitIDs.Length; ++index)
            {
                placements[index] = Marshal.StringToCoTaskMemAnsi(bAdUnitIDs[index]);
            }
            IntPtr[] interstitialPlacements = new IntPtr[_interstitialPlacements.Length];
            for (int index = 0; index < _interstitialPlacements.Length; ++index)
            {
                interstitialPlacements[index] = Marshal.StringToCoTaskMemAnsi(_interstitialPlacements[index]);
            }

            bAdUnitIDs = ios_rAdUnitIDs;
            IntPtr[] rewardAdPlacements = new IntPtr[bAdUnitIDs.Length];
            for (int index = 0; index < bAdUnitIDs.Length; ++index)
            {
                rewardAdPlacements[index] = Marshal.StringToCoTaskMemAnsi(bAdUnitIDs[index]);
            }
            // These three lists are not passed on, so their strings are freed here.
            foreach (IntPtr[] unused in new IntPtr[][] { placements, interstitialPlacements, rewardAdPlacements })
                foreach (IntPtr ptr in unused)
                    Marshal.FreeCoTaskMem(ptr);
        }
        // These pointers and adUnitPlacements are handed to the SDK, so their strings are not
        // freed in this method.
        IntPtr[] rewardPlacements = new IntPtr[_rewardPlacements.Length];
        for (int index = 0; index < _rewardPlacements.Length; ++index)
        {
            rewardPlacements[index] = Marshal.StringToCoTaskMemAnsi(_rewardPlacements[index]);
        }

        string[] mAdUnitIDs = ios_mAdUnitIDs;
        IntPtr[] adUnitPlacements = new IntPtr[mAdUnitIDs.Length];
        for (int index = 0; index < mAdUnitIDs.Length; ++index)
        {
            adUnitPlacements[index] = Marshal.StringToCoTaskMemAnsi(mAdUnitIDs[index]);
        }
        // The count passed is the ad unit count, one here, matching the single reward placement.
        IxlatorIAPSDK.initRewardVideoWithPlacement(rewardPlacements, adUnitPlacements, adUnitPlacements.Length);

        //IAP信息
        IntPtr[] pids = new IntPtr[MergeDef.GetInstance().IapPurchaseId.Count];
        // Walks the product ID table in its own enumeration order, converting each store ID for
        // the price query.
        int tempIdIndex = 0;
        foreach (KeyValuePair<MergeDef.IAP_ITEM_ID, string> iapItem in MergeDef.GetInstance().IapPurchaseId)
        {
            pids[tempIdIndex++] = Marshal.StringToCoTaskMemAnsi(iapItem.Value);
        }
        // Prices come back later, one per product, through GetPriceCallBack.
        IxlatorIAPSDK.getAllProductsInfo(pids, pids.Length);

        //TGA
        if (false == UserFileData.GetInstance().GetBoolForKey("id_32", false))
        {
            // The flag is saved before the properties are sent, so this branch runs on one launch
            // only.
            UserFileData.GetInstance().SetBoolForKey("id_32", true);
            string firstLoginDate = UserFileData.GetInstance().GetStringForKey("id_28", string.Empty);

            //需要设置的字段
            Json.JsonObject fistLoginObj4User = new Json.JsonObject();
            // The stored first-login date is sent with a "D" prefix; an empty stored value sends
            // just "D".
            fistLoginObj4User["FirstLogin"] = new Json.JsonProperty("D" + firstLoginDate);
            IxlatorIAPSDK.setTGAUserPropertiesOnce(fistLoginObj4User.ToString());


            // Starts the counters at zero; PurchaseCallBack later adds to Purchase and
            // PurchaseTimes.
            Json.JsonObject initUserPropsObj = new Json.JsonObject();
            initUserPropsObj["Gem"] = new Json.JsonProperty(0);
            initUserPropsObj["Purchase"] = new Json.JsonProperty(0);
            initUserPropsObj["PurchaseTimes"] = new Json.JsonProperty(0);
            initUserPropsObj["Boost_Video"] = new Json.JsonProperty(0);
            initUserPropsObj["Boost_Diamond"] = new Json.JsonProperty(0);
            IxlatorIAPSDK.setTGAUserProperties(initUserPropsObj.ToString());
        }
        else
        {
            // Later launches resend only the once-only first-login property.
            string firstLoginDate = UserFileData.GetInstance().GetStringForKey("id_28", string.Empty);
            Json.JsonObject firstLoginObj = new Json.JsonObject();
            firstLoginObj["FirstLogin"] = new Json.JsonProperty("D" + firstLoginDate);
            IxlaTorGame.Tools.IxlatorIAPSDK.setTGAUserPropertiesOnce(firstLoginObj.ToString());
        }

        // Public properties go out on every launch: first login, the GameVersion value from config
        // row "1", and the platform.
        Json.JsonObject tAGJsonObj = new Json.JsonObject();
        tAGJsonObj["FirstLogin"] = new Json.JsonProperty("D" + UserFileData.GetInstance().GetStringForKey("id_28", string.Empty));
        tAGJsonObj["GameVersion"] = new Json.JsonProperty(MergeGlobalData.GetInstance().GameConfig["1"].GetValue("GameVersion"));
        tAGJsonObj["Platform"] = new Json.JsonProperty(_gamePlatform);
        IxlatorIAPSDK.setTGAEventPublicProperties(tAGJsonObj.ToString());

        Json.JsonObject userPropsObj = new Json.JsonObject();
        // The stored value is offset by 1000; with the default of 1 the property is "1001".
        string maxMiner = (1000 + UserFileData.GetInstance().GetIntForKey("id_8_" + MergeGlobalData.GetInstance().CurSceneIndex.ToString(), 1)).ToString();
        userPropsObj["MaxMiner"] = new Json.JsonProperty(maxMiner);

        // Every bonus type except the Bonus_END marker adds one property holding its current
        // level.
        foreach (GameDef.BonusType it in System.Enum.GetValues(typeof(GameDef.BonusType)))
        {
            if (GameDef.BonusType.Bonus_END != it)
            {
                string bonusLevel = MergeGlobalData.GetInstance().GetBonusLeveld(it);
                string bonusName = MergeGlobalData.GetInstance()._bonusInfoConfig[bonusLevel].GetValue("Name");
                string curLevelNum = MergeGlobalData.GetInstance()._bonusInfoConfig[bonusLevel].GetValue("Level");

                // The key is the localized bonus name with spaces turned into underscores, so a
                // name shown as "Gold Mine" becomes "Gold_Mine".
                string keyStr = LauguageMgr.GetInstance().ShowText(bonusName);
                keyStr = keyStr.Replace(" ", "_");
                userPropsObj[keyStr] = new Json.JsonProperty(curLevelNum);
            }
        }

        // Player level gets the same 1000 offset, so level 5 is sent as "1005".
        string maxPlayer = (1000 + MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex)).ToString();
        userPropsObj["PlayerLV"] = new Json.JsonProperty(maxPlayer);

        IxlatorIAPSDK.setTGAUserProperties(userPropsObj.ToString());
    }


    public void OnBigAdStartCallBack()
    {
        Debug.Log("--------OnBigAdStartCallBack---------");
    }


    public void OnBigAdCloseCallBack()
    {
        Debug.Log("--------OnBigAdCloseCallBack---------");
    }

    /// <summary>
    /// Restores sound and music when their saved flags are on, undoing ShowVideoWithPlace, then
    /// marks the reward as earned.
    /// </summary>
    public void OnRewardedVideoFinishCallBack(string videoTag)
    {
        if(GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_11", true))
        {
            Single<ABAudioManagerDepend>.m_Instance.OpenSound();
        }

        if(GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_33", true))
        {
            Single<ABAudioManagerDepend>.m_Instance.OpenMusic();
        }

        Debug.Log("--------OnRewardedVideoFinishCallBack---------");

        // Only the four request values change; a NULL or already successful value stays as it is.
        switch(_mInstance.VideoPlayType)
        {
            case VIDEO_TYPE.Shop_video_bonus:
                _mInstance.VideoPlayType = VIDEO_TYPE.Shop_video_bonus_suc;
                break;
            case VIDEO_TYPE.Offline_double:
                _mInstance.VideoPlayType = VIDEO_TYPE.Offline_double_suc;
                break;
            case VIDEO_TYPE.Chest_2_video:
                _mInstance.VideoPlayType = VIDEO_TYPE.Chest_2_video_suc;
                break;
            case VIDEO_TYPE.Chest_4_video:
                _mInstance.VideoPlayType = VIDEO_TYPE.Chest_4_video_suc;
                break;
        }
    }

    /// <summary>
    /// Restores audio like the finish callback and clears VideoPlayType so no reward is granted.
    /// </summary>
    public void OnRewardedVideoFailCallBack(string videoTag)
    {
        // Unlocks input that was blocked while the video was requested.
        MergeGlobalData.GetInstance().DelayUnlockCanClick(-1f);
        if(GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_11", true))
        {
            Single<ABAudioManagerDepend>.m_Instance.OpenSound();
        }

        if(GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_33", true))
        {
            Single<ABAudioManagerDepend>.m_Instance.OpenMusic();
        }

        Debug.Log("--------OnRewardedVideoFailCallBack---------");
        _mInstance.VideoPlayType = VIDEO_TYPE.NULL;
    }

    //IAP事件
    public void PurchaseCallBack(string retstr)
    {
        Debug.Log("------------PurchaseCallBack" + retstr);

        // The SDK joins six fields with ":::::"; empty fields are dropped, so a message with any
        // empty field has fewer than six parts and is ignored.
        string[] separator = {":::::"}; 
        StringSplitOptions splitOptions = StringSplitOptions.RemoveEmptyEntries;
        string[] strArray =  retstr.Split(separator, splitOptions);

        if (null == strArray)
        {
            return;
        }

        if (strArray.Length != 6)
        {
            return;
        }

        //参数安全性检查
        int tempIndex = 0;
        string productID = strArray[tempIndex++];
        string bRetsult = strArray[tempIndex++];
        string strMsg = strArray[tempIndex++];
        string receipt = strArray[tempIndex++];
        string transactionIdentifier = strArray[tempIndex++];
        string isRestore = strArray[tempIndex++];

        // Both flags must parse as integers, or the message is logged and dropped.
        int temp_bRetsult = 0;
        try
        {
            temp_bRetsult = int.Parse(bRetsult);
        }
        catch
        {
            Debug.LogError("Invalid params on [purchaseCallBack]:" + retstr);
            return;
        }

        int temp_isRestore = 0;
        try
        {
            temp_isRestore = int.Parse(isRestore);
        }
        catch
        {
            Debug.LogError("Invalid params on [purchaseCallBack]:" + retstr);
            return;
        }

        //获取到当前购买的ID枚举值
        MergeDef.IAP_ITEM_ID iapItemID = MergeDef.IAP_ITEM_ID.NULL;
        // Maps the store product ID back to the game's item ID; an unknown ID leaves NULL.
        foreach (KeyValuePair<MergeDef.IAP_ITEM_ID, string> iapItem in MergeDef.GetInstance().IapPurchaseId)
        {
            if(iapItem.Value == productID)
            {
                iapItemID = iapItem.Key;
                break;
            }
        }

        // A restore is checked first, so a restored item is never also counted as a new purchase.
        if(1 == temp_isRestore)
        {
            Debug.Log("-----PurchaseCallBack---isRestore------" + productID);
            MergeGlobalData.GetInstance().CurIapRestoreItem = iapItemID;

        }
        else if(1 == temp_bRetsult)
        {
            Debug.Log("--------ifpurchase_success------" + productID);
            MergeGlobalData.GetInstance().CurIapSuccessItem = iapItemID;

            //--------------TGA--------
            
            string[] tempWord = productID.Split(new char[] {'.'});
            if(tempWord.Length >= 1)
            {
                // The last dot-separated part names the product, so an ID ending in ".noads" gives
                // the event "Purchase_noads".
                string tempName = tempWord[tempWord.Length - 1];
                
                _mInstance.MyFireBaseEvent("Purchase_" + tempName);


                // Recomputed here with the same 1000 offset as in initSdkTool.
                string maxMiner = (1000 + UserFileData.GetInstance().GetIntForKey("id_8_" + MergeGlobalData.GetInstance().CurSceneIndex.ToString(), 1)).ToString();
                string maxPlayer = (1000 + MergeGlobalData.GetInstance().GetMergeScenePlayerLevel(MergeGlobalData.GetInstance().CurSceneIndex)).ToString();

                _mInstance.MyTGAEvent("Purchase",
                              new string[] {"ID", "MaxMiner", "PlayerLV"},
                              new string[] {tempName, maxMiner, maxPlayer});

            }

            float temp_price;
            // Uses the localized store price when every price is known, otherwise the built-in
            // default price.
            if(_mInstance.IfGetAllPrice == 1)
            {
                string tempPriceStr = MergeDef.GetInstance().IapPurchasePrice[iapItemID];

                // The character class keeps only digits and dots, so "$4.99" becomes "4.99".
                string temp_realPriceStr = System.Text.RegularExpressions.Regex.Replace(tempPriceStr, "[^\\d.\\d]", "");

                temp_price = float.Parse(temp_realPriceStr);
            }
            else
            {
                temp_price = MergeDef.GetInstance().IapPurchaseDefPrice[iapItemID];
            }

    		// Rounds to two decimals: 4.994 becomes 499 cents, then 4.99.
    		int tempPrice_int = (int)Math.Round(temp_price * 100);
			temp_price = tempPrice_int / 100f;

            Json.JsonObject tAGJsonObj = new Json.JsonObject();
            tAGJsonObj["Purchase"] = new Json.JsonProperty(temp_price);
            tAGJsonObj["PurchaseTimes"] = new Json.JsonProperty(1);

            // The amount and a count of 1 are added to the running totals started at zero in
            // initSdkTool.
            IxlatorIAPSDK.addTGAUserProperties(tAGJsonObj.ToString());
        }
    }

    /// <summary>
    /// Receives one price per product after getAllProductsInfo; each call stores that product's
    /// price and, once all are present, derives two bundle prices.
    /// </summary>
    public void GetPriceCallBack(string retstr)
    {
        Debug.Log("++++++++++++GetPriceCallBack:" + retstr);
        if (string.IsNullOrEmpty(retstr))
        {
            Debug.LogError("Invalid parameters on [getProductPriceCallBack]");
            return;
        }

        // Expects four colon-separated fields; a price string that itself holds a colon gives more
        // parts and is ignored.
        string[] strArray = retstr.Split(new char[] {':'});

        if (null == strArray)
        {
            return;
        }

        if (strArray.Length != 4)
        {
            return;
        }

        //参数安全性检查
        int tempIndex = 0;
        string productID = strArray[tempIndex++];
        string currency = strArray[tempIndex++];
        string price = strArray[tempIndex++];
        string isSucceded = strArray[tempIndex++];
        Debug.Log("++++++++++++++++++++GetPriceCallBack isSucceded:" + isSucceded);
        // Convert.ToInt32 throws on text that is not a number, which drops the message.
        int temp_bRetsult = -1;
        try
        {
            temp_bRetsult = System.Convert.ToInt32(isSucceded);
        }
        catch
        {
            Debug.LogError("Invalid parameters on [getProductPriceCallBack]");
            return;
        }

        //获取到当前购买的ID枚举值
        foreach (KeyValuePair<MergeDef.IAP_ITEM_ID, string> iapItem in MergeDef.GetInstance().IapPurchaseId)
        {
            // Only the first matching item gets the price.
            if(iapItem.Value == productID)
            {
                MergeDef.GetInstance().IapPurchasePrice.Add(iapItem.Key, price);
                Debug.Log("--------GetPriceCallBack------1111--");
                break;
            }
        }

        // Bundle prices are built only on a successful report after every product has a price.
        if(1 == temp_bRetsult && MergeDef.GetInstance().IapPurchasePrice.Count == MergeDef.GetInstance().IapPurchaseId.Count)
        {
            _mInstance.IfGetAllPrice = temp_bRetsult;
            string price_1oo = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER];
            string price_8oo = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_NOADS];
            string price_advance = MergeDef.GetInstance().IapPurchasePrice[MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500];

            // Strip currency text so the numbers can be added, for example "$1.99" to "1.99".
            string besNum_price_1oo = System.Text.RegularExpressions.Regex.Replace(price_1oo, "[^\\d.\\d]", "");
            string besNum_price_800 = System.Text.RegularExpressions.Regex.Replace(price_8oo, "[^\\d.\\d]", "");
            string besNum_price_advance = System.Text.RegularExpressions.Regex.Replace(price_advance, "[^\\d.\\d]", "");

            // Both bundles add the IAP_NOADS price: 1.99 + 2.99 gives 4.98.
            float sum_1oo_temp = float.Parse(besNum_price_1oo) + float.Parse(besNum_price_800);
            float sum_advance_temp = float.Parse(besNum_price_advance) + float.Parse(besNum_price_800);

            // Splitting the full price on its number leaves the currency text; "$1.99" gives "$".
            // Both bundles reuse this prefix from the IAP_MOBILIZE_FOREVER price.
            string[] strArr1 = price_1oo.Split(new string[]{besNum_price_1oo}, StringSplitOptions.RemoveEmptyEntries);
            MergeDef.GetInstance().IapPurchasePrice.Add(MergeDef.IAP_ITEM_ID.IAP_NOADS1oo, strArr1[0] + sum_1oo_temp.ToString());

            // The same prefix is joined to the advanced sum, so the result reads like "$4.98".
            MergeDef.GetInstance().IapPurchasePrice.Add(MergeDef.IAP_ITEM_ID.IAP_NOADS_adv, strArr1[0] + sum_advance_temp.ToString());
            Debug.Log("--------GetPriceCallBack------222222222--");
        }
    }

    /// <summary>
    /// Returns the SDK's readiness result for the chosen reward placement.
    /// </summary>
    public int IfHaveVideoWithPlace(VIDEO_PLACE_INDEX index = VIDEO_PLACE_INDEX.Def)
    {
        return IxlatorIAPSDK.ifSucFetchIncentivizedVideoWithPlacement(_rewardPlacements[(byte)index]);;
    }

    /// <summary>
    /// Mutes sound and music when their saved flags are on; the finish and fail callbacks turn them
    /// back on.
    /// </summary>
    public void ShowVideoWithPlace(VIDEO_PLACE_INDEX index = VIDEO_PLACE_INDEX.Def)
    {
        if(GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_11", true))
        {
            Single<ABAudioManagerDepend>.m_Instance.CloseSound();
        }

        if(GameFrameWork.UserFileData.GetInstance().GetBoolForKey("id_33", true))
        {
            Single<ABAudioManagerDepend>.m_Instance.CloseMusic();
        }

        // The index must be within _rewardPlacements, which holds one entry.
        IxlatorIAPSDK.showIncentivizedVideoWithPlacement(_rewardPlacements[(byte)index]);
    }
        

    //IAP购买调用API
    public void MyPurchase(MergeDef.IAP_ITEM_ID iapid)
    {
        // The SDK's second argument is 0 for these three items and 1 for every other ID.
        if(	iapid == MergeDef.IAP_ITEM_ID.IAP_ADVANCED_700_1500 || 
			iapid == MergeDef.IAP_ITEM_ID.IAP_NOADS ||
			iapid == MergeDef.IAP_ITEM_ID.IAP_MOBILIZE_FOREVER)
        {
            IxlatorIAPSDK.purchase(MergeDef.GetInstance().IapPurchaseId[iapid], 0);
        }
        else
        {
            IxlatorIAPSDK.purchase(MergeDef.GetInstance().IapPurchaseId[iapid], 1);
        }
    }


    //跳转RATE商店
    public void MyRate()
    {
        // Opens the store rating page using the package name and app ID.
        IxlatorIAPSDK.showRateApp(PACK_NAME, ANDROID_APP_ID);

    }
    public void MyFacebook()
    {
        IxlatorIAPSDK.faceBook(FACEBOOK_NAME, FACEBOOK_PAGE_ID);
    }

    public void MyEmail()
    {
        // The subject combines the platform and the GameVersion config value, so it needs
        // initSdkTool to have set _gamePlatform.
        IxlatorIAPSDK.emailTo("help@studio.example", "Happ_Miners_" + _gamePlatform + "_" + MergeGlobalData.GetInstance().GameConfig["1"].GetValue("GameVersion"));
    }

    public void MyFireBaseEvent(string eventStr)
    {
        IxlatorIAPSDK.firebaseEvent(eventStr);
        Debug.Log("-------MyFireBaseEvent------" + eventStr);
    }

    /// <summary>
    /// Keys and values are paired by index; keys without a value are skipped, and a null array
    /// sends an empty property string.
    /// </summary>
    public void MyTGAEvent(string eventStr, string[] keyProperty = null, string[] valueProperty = null)
    {
        string propertyStr = string.Empty;
        if(null != keyProperty && null != valueProperty)
        {
            Json.JsonObject tempObj = new JsonObject();
            for(int index = 0; index < keyProperty.Length; ++index)
            {
                if(index < valueProperty.Length)
                {
                    tempObj[keyProperty[index]] = new JsonProperty(valueProperty[index]);
                }
            }
            propertyStr = tempObj.ToString();
        }
        IxlatorIAPSDK.TGAEvent(eventStr, propertyStr);
        // Game_Start is sent right after the first event of this instance, not before it.
        if(false == _IfFirstSendTgaEvent)
        {
            _IfFirstSendTgaEvent = true;
            IxlatorIAPSDK.TGAEvent("Game_Start", string.Empty);
        }

        Debug.Log("-------GAME-TGA-----MyTGAEvent-" + eventStr + "-----------" + propertyStr);
    }
        

    /// <summary>
    /// Only records the press while a game is in progress; outside a game it does nothing.
    /// </summary>
    public void HomeCallBack()
    {
        if(MergeGlobalData.GetInstance().IfInGame)
        {
            Debug.Log("++++++++++++++HomeCallBack++++++++++++++");
            MergeGlobalData.GetInstance().IfClickPhoneHomeBt = true;
        }
    }
}
