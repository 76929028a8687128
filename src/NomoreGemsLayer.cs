/*
 * Popup form with two buttons and localized texts. The yes button removes it at once and opens
 * StoreLayer with IfAskEnter set. The no button and the back action both hide the glow, play the
 * exit animation and remove the form once that finishes.
 */
using UnityEngine;
using GameFrameWork;
using UnityEngine.UI;
using MergeLogic;
using GameProject;
using DG.Tweening;

public class NomoreGemsLayer : BaseUIForm
{
	// Use this for initialization
	private void Awake () 
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UI_IsCanBack = true;
	}

    private void Start() 
    {
        RigisterButtonObjectEvent("yesbt", ToshopBtFunc);
        RigisterButtonObjectEvent("nobt", NoBtFunc);


        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("tip_nogem");
        UnityHelper.FindTheChildNode(gameObject, "tip").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("nogems_tip");
        UnityHelper.FindTheChildNode(gameObject, "noStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_nothanks");
        UnityHelper.FindTheChildNode(gameObject, "yesStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_yes");
    }

    // Update is called once per frame
    private void Update () 
    {

	}
    /// <summary>
    /// The back action goes through NoBtFunc, so it also plays the button sound and closes with the
    /// animation.
    /// </summary>
    public override void BackMsg()
    {
        Debug.Log("BackMsg_NomoreGemsLayer");
        NoBtFunc(null);
    }
    private void ToshopBtFunc(GameObject obj) 
    {
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
        // The form is removed before StoreLayer is shown, and the flag is set on the StoreLayer
        // component of the returned object.
        RemoveUIForm();
        GameObject itemObj = UIManager.GetInstance().ShowUIForms("StoreLayer", "merge_ui_1");
        itemObj.GetComponent<StoreLayer>().IfAskEnter = true;
    }
    private void NoBtFunc(GameObject obj) 
    {
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1f);
        CloseLayer();
    }

    private void CloseLayer() 
    {
        UnityHelper.FindTheChildNode(gameObject, "glow").gameObject.SetActive(false);
        float time = gameObject.GetComponent<InOutShowAnim>().OutScene();
        // OutScene returns the exit animation's length, which serves as the delay before Invoke
        // calls DelayClose by name to remove the form.
        Invoke("DelayClose", time);
    }
    private void DelayClose() 
    {
        RemoveUIForm();
    }
}
