/*
 * Shows the settings popup, where the player toggles sound and music, opens the rate, email,
 * social and miner-list actions, and closes the form. Start pauses scene control, wires every
 * button, and draws the sound and music icons from saved flags. Each toggle flips its saved flag,
 * switches the audio manager and redraws its icon, so the saved flag is the one source for both.
 * Closing plays the out animation, and only after it ends removes the form, resumes the scene and
 * sets the layer index back to MAIN.
 */
using UnityEngine;
using System;
using GameFrameWork;
using UnityEngine.UI;
using MergeLogic;
using IxlaTorGame.Tools;
using GameProject;

public class SetLayer : BaseUIForm {

	/// <summary>
	/// Cached in Start and used by SetSoundState and SetMusicState, so those methods must not run
	/// before Start assigns the fields.
	/// </summary>
	private GameObject soundBt;
	private GameObject musicBt;

	/// <summary>
	/// The form type, show mode and back-key flag are set in Awake so they are already in place
	/// when Start runs.
	/// </summary>
	void Awake () {
		CurrentUIType.UIForms_Type = UIFormType.PopUp;
		CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
		CurrentUIType.UI_IsCanBack = true;
	}
	
	void Start () {
		// Marks this form as the current layer. DelayClose sets it back to MAIN.
		MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.SET;
		
		// The scene stays paused while the popup is open. Every close path goes through CloseFunc
		// to DelayClose, which resumes it.
		Single<SceneProcessManager>.m_Instance.PauseSceneCtrl (true);

		// A click on the form's own root object also closes it, not just the close button.
		EventTriggerListener.Get (this.gameObject).onClick = CloseFunc;

		RigisterButtonObjectEvent("noadsbt", NoadsFunc);
		RigisterButtonObjectEvent("ratebt", RateFunc);
		RigisterButtonObjectEvent("listbt", MinerList);
		RigisterButtonObjectEvent("fbbt", FacebookFunc);
		RigisterButtonObjectEvent("soundbt", SoundFunc);
		RigisterButtonObjectEvent("musicbt", MusicFunc);
		RigisterButtonObjectEvent("emailbt", EmailFunc);
		RigisterButtonObjectEvent("restorebt", Restorebt);
		RigisterButtonObjectEvent("closebt", CloseFunc);

		// The button is looked up before SetSoundState, which reads the field.
		soundBt = UnityHelper.FindTheChildNode (this.gameObject, "soundbt").gameObject;
		SetSoundState ();

		musicBt = UnityHelper.FindTheChildNode (this.gameObject, "musicbt").gameObject;
		SetMusicState ();

		UnityHelper.FindTheChildNode (this.gameObject, "titleStr").gameObject.GetComponent<Text> ().text = LauguageMgr.GetInstance ().ShowText ("set_title");

		// The restore button is registered above but hidden here, so Restorebt cannot be reached
		// while it stays inactive.
		UnityHelper.FindTheChildNode(this.gameObject, "restorebt").gameObject.SetActive(false);

		Transform btRootTrans = UnityHelper.FindTheChildNode (this.gameObject, "btroot");
		Vector3 tempBtRootPos = btRootTrans.localPosition;
		// Shifts the button row 80 units right. A row at x = -40 becomes x = 40, and y and z stay
		// the same.
		btRootTrans.localPosition = new Vector3 (tempBtRootPos.x + 80f, tempBtRootPos.y, tempBtRootPos.z);
	}
	
	void Update () {
		
	}

	/// <summary>
	/// The back key reuses CloseFunc with a null object. No handler here reads its argument.
	/// </summary>
	public override void BackMsg ()
	{
		Debug.Log ("BackMsg_SetLayer");
		CloseFunc (null);
	}
	
	private void CloseFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		// OutScene starts the exit animation and returns its length. Invoke delays DelayClose by
		// that many seconds, so the form is removed only after the animation.
		float outsceneAnimTime = this.gameObject.GetComponent<InOutShowAnim> ().OutScene ();
		Invoke ("DelayClose", outsceneAnimTime);
	}

	private void DelayClose ()
	{
		// The form is removed before the scene resumes and the layer index is reset.
		RemoveUIForm ();
		Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl ();

		MergeGlobalData.GetInstance ().CurLayerIndex = GameUIDef.UILAYERINDEX.MAIN;
	}

	/// <summary>
	/// Plays the click sound and logs analytics events. Nothing else is done here.
	/// </summary>
	private void NoadsFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_NoAds");
		MySdkTool.GetInstance ().MyTGAEvent ("Setting_NoAds", null, null);
	}

	private void RateFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		MySdkTool.GetInstance ().MyRate ();

		MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_Rate");
		MySdkTool.GetInstance ().MyTGAEvent ("Setting_Rate", null, null);
	}

	private void FacebookFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		MySdkTool.GetInstance ().MyFacebook ();

		MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_FB");
		MySdkTool.GetInstance ().MyTGAEvent ("Setting_FB", null, null);
	}

	private void SoundFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		// The key "id_11" defaults to true, so sound counts as on until it is first saved. The
		// stored value is flipped and the audio manager is switched to match.
		if (UserFileData.GetInstance ().GetBoolForKey ("id_11", true)) 
		{
			UserFileData.GetInstance ().SetBoolForKey ("id_11", false);

			Single<ABAudioManagerDepend>.m_Instance.CloseSound ();

			MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_SoundOff");
			MySdkTool.GetInstance ().MyTGAEvent ("Setting_SoundOff", null, null);
		} 
		else 
		{
			UserFileData.GetInstance ().SetBoolForKey ("id_11", true);

			Single<ABAudioManagerDepend>.m_Instance.OpenSound ();

			MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_SoundOn");
			MySdkTool.GetInstance ().MyTGAEvent ("Setting_SoundOn", null, null);
		}
		// The icon is redrawn after the save, so SetSoundState reads the new value.
		SetSoundState ();
	}

	private void SetSoundState()
	{
		Sprite soundBtTex;
		// A true flag picks "set_sound" and a false flag picks "set_soundno". SetNativeSize then
		// resizes the button to the new sprite.
		if (UserFileData.GetInstance ().GetBoolForKey ("id_11", true)) 
		{
			soundBtTex = ResourcesMgr.GetInstance ().LoadSpResource ("merge_ui_tex", "game_mergetex_1", "set_sound", false, true, false);
		} 
		else 
		{
			soundBtTex = ResourcesMgr.GetInstance ().LoadSpResource ("merge_ui_tex", "game_mergetex_1", "set_soundno", false, true, false);
		}
		soundBt.GetComponent<Image> ().sprite = soundBtTex;
		soundBt.GetComponent<Image> ().SetNativeSize ();
	}

	private void EmailFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		MySdkTool.GetInstance ().MyEmail ();

		MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_Email");
		MySdkTool.GetInstance ().MyTGAEvent ("Setting_Email", null, null);
	}

	private void Restorebt(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		IxlatorIAPSDK.restorePurchase ();

		MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_Restore");
		MySdkTool.GetInstance ().MyTGAEvent ("Setting_Restore", null, null);
	}

	private void MinerList(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		// Opens the miner list as another form. The settings popup is not closed.
		UIManager.GetInstance ().ShowUIForms ("MinerListLayer", "merge_ui_1");

		MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_Miner");
		MySdkTool.GetInstance ().MyTGAEvent ("Setting_Miner", null, null);
	}

	private void SetMusicState()
	{
		Sprite musicBtTex;
		// Same pattern as SetSoundState, but for music under "id_33", also defaulting to on.
		if (UserFileData.GetInstance ().GetBoolForKey ("id_33", true)) 
		{
			musicBtTex = ResourcesMgr.GetInstance ().LoadSpResource ("merge_ui_tex", "game_mergetex_1", "set_music", false, true, false);
		} 
		else 
		{
			musicBtTex = ResourcesMgr.GetInstance ().LoadSpResource ("merge_ui_tex", "game_mergetex_1", "set_musicno", false, true, false);
		}
		musicBt.GetComponent<Image> ().sprite = musicBtTex;
		musicBt.GetComponent<Image> ().SetNativeSize ();
	}

	private void MusicFunc(GameObject obj)
	{
		Single<ABAudioManagerDepend>.m_Instance.AddSound (GameDef.Audio_UI_Button_01, 1.0f);

		// Mirrors SoundFunc using "id_33". Here the analytics events are sent before the music is
		// switched off or on.
		if (UserFileData.GetInstance ().GetBoolForKey ("id_33", true)) 
		{
			UserFileData.GetInstance ().SetBoolForKey ("id_33", false);

			MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_Sound_music_Off");
			MySdkTool.GetInstance ().MyTGAEvent ("Setting_Sound_music_Off", null, null);

			Single<ABAudioManagerDepend>.m_Instance.CloseMusic ();
		} 
		else 
		{
			UserFileData.GetInstance ().SetBoolForKey ("id_33", true);

			MySdkTool.GetInstance ().MyFireBaseEvent ("Setting_Sound_music_On");
			MySdkTool.GetInstance ().MyTGAEvent ("Setting_Sound_music_On", null, null);

			Single<ABAudioManagerDepend>.m_Instance.OpenMusic ();
		}
		SetMusicState();
	}
}
