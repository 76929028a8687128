/*
 * Shows the starter pack offer and grants its diamonds once the matching purchase succeeds. Start
 * picks one of two layouts from saved key "id_19". Any value other than 1 hides the no-ads part
 * and offers 1900 diamonds instead of 1500. BuyFunc only starts the purchase. Update checks the
 * shared purchase result every frame, then grants the reward, saves the pack state, resumes the
 * scene and removes the form.
 */
using UnityEngine;
using GameFrameWork;
using System;
using MergeLogic;
using UnityEngine.UI;
using GameProject;
using IxlaTorGame.Tools;

/// <summary>
/// One-time starter pack offer. Scene control is paused in Start and resumed by CloseFunc or a granted purchase.
/// </summary>
public class StarterPackLayer : BaseUIForm {

	private Text _starterPackTimeStr;
	/// <summary>
	/// The diamonds added on a successful purchase. Start raises it to 1900 in the layout without
	/// no-ads.
	/// </summary>
	private int getDiamond = 1500;

	void Awake () {
		CurrentUIType.UIForms_Type = UIFormType.PopUp;
		CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
		CurrentUIType.UI_IsCanBack = true;
	}

	public override void BackMsg ()
	{
		Debug.Log ("BackMsg_StarterPackLayer");
		CloseFunc (null);
	}

	void Start () {
		Single<SceneProcessManager>.m_Instance.PauseSceneCtrl (true);

		RigisterButtonObjectEvent("nobt", CloseFunc);
		RigisterButtonObjectEvent("yesbt", BuyFunc);

		// When "id_19" is 1 the pack keeps its no-ads item and the 1500 diamonds. Otherwise the
		// diamond art is enlarged and the amount becomes 1900.
		if (UserFileData.GetInstance ().GetIntForKey ("id_19", 0) != 1) 
		{
			UnityHelper.FindTheChildNode (this.gameObject, "noads").gameObject.SetActive (false);

			Transform daimondTrans = UnityHelper.FindTheChildNode (this.gameObject, "daimond");
			daimondTrans.localPosition = new Vector3 (0, 170f, 0);
			daimondTrans.localScale = Vector3.one * 1.5f;

			UnityHelper.FindTheChildNode (this.gameObject, "diamondNum").gameObject.GetComponent<Text>().text = "+1900";
			getDiamond = 1900;

			Transform daimondIconTrans = UnityHelper.FindTheChildNode (this.gameObject, "daimondIcon");
			daimondIconTrans.localPosition = new Vector3 (42f, 220f, -100f);
			daimondIconTrans.localScale = Vector3.one * 1.5f;
		} 
		else
		{
			UnityHelper.FindTheChildNode (this.gameObject, "name").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("store_noads");
		}

		_starterPackTimeStr = UnityHelper.FindTheChildNode (this.gameObject, "timeStr").gameObject.GetComponent<Text>();

		UnityHelper.FindTheChildNode (this.gameObject, "titleStr").gameObject.GetComponent<Text> ().text = LauguageMgr.GetInstance ().ShowText ("store_starterpack");

		// Real prices are shown only when IfGetAllPrice is 1. Otherwise the buy button shows a
		// generic label and the price text keeps its layout value.
		if (MySdkTool.GetInstance ().IfGetAllPrice == 1) 
		{
			UnityHelper.FindTheChildNode (this.gameObject, "price").gameObject.GetComponent<Text> ().text = MergeDef.GetInstance ().IapPurchasePrice [MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_OFF];
			UnityHelper.FindTheChildNode (this.gameObject, "yesStr").gameObject.GetComponent<Text> ().text = MergeDef.GetInstance ().IapPurchasePrice [MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500];
		} 
		else 
		{
			UnityHelper.FindTheChildNode (this.gameObject, "yesStr").gameObject.GetComponent<Text> ().text = LauguageMgr.GetInstance ().ShowText ("shop_item_buy_bt");
		}
	}

	void Update () {
		// The grant runs only when the last successful purchase is this pack and the layer index
		// has underlying value 0.
		if (MergeGlobalData.GetInstance ().CurIapSuccessItem == MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500 && (byte)MergeGlobalData.GetInstance().CurLayerIndex == 0) 
		{
			// The success marker is cleared first, so the grant cannot repeat on the next frame.
			MergeGlobalData.GetInstance ().CurIapSuccessItem = MergeDef.IAP_ITEM_ID.NULL;

			// Both keys become 2. Since "id_19" is then no longer 1, a later Start uses the 1900
			// layout.
			UserFileData.GetInstance ().SetIntForKey ("id_19", 2);
			UserFileData.GetInstance ().SetIntForKey ("id_21", 2);

			int myDiamo = MergeGlobalData.GetInstance ().GetPlayDiamond ();
			// With 300 diamonds and getDiamond at 1900, the saved total becomes 2200.
			MergeGlobalData.GetInstance ().SavePlayDiamond (myDiamo + getDiamond);
			Messenger.Broadcast<Vector3,int> ("MSG_GETMUCH_DIAMOND_ANIM_MAIN", UnityHelper.FindTheChildNode (this.gameObject, "diamondAnim").position, getDiamond);

			Messenger.Broadcast ("MSG_HIDE_STARTER_PACK");
			Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl ();
			RemoveUIForm ();
		}

		// The countdown text is refreshed every frame. This also runs in the frame the form is
		// removed.
		_starterPackTimeStr.text = MergeGlobalData.GetInstance ().GetPurchasePackTimeStr (1);
	}

	private void CloseFunc(GameObject obj)
	{
		Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl ();

		RemoveUIForm ();

		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);
	}

	private void BuyFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Buy_01, 1.0f);

		// Only starts the purchase. The reward is granted in Update when the purchase result
		// arrives.
		MySdkTool.GetInstance().MyPurchase (MergeDef.IAP_ITEM_ID.IAP_NEWPLAYER_400_1500);

		// When the layer index is STORE, the form is removed right after the purchase starts.
		if (MergeGlobalData.GetInstance ().CurLayerIndex == GameUIDef.UILAYERINDEX.STORE) 
		{
			RemoveUIForm ();
		}
	}
}
