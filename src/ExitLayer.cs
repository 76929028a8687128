/*
 * Shows a popup asking whether to quit the application. Awake marks it as a popup that the back
 * key can close, and Start wires the yes and no buttons and fills four labels with localized text.
 * Yes plays a click sound and quits. No and the back key play the same sound, start the out
 * animation, and remove the form only after the delay the animation returns.
 */
using GameFrameWork;
using GameProject;
using UnityEngine;
using UnityEngine.UI;

public class ExitLayer : BaseUIForm {

    public ExitLayer()
    { }

    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UI_IsCanBack = true;
    }

    void Start ()
    {
        RigisterButtonObjectEvent("yesbt", ExitBtFunc);
        RigisterButtonObjectEvent("nobt", NoBtFunc);

        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("exit_title");
        UnityHelper.FindTheChildNode(gameObject, "tip").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("exit_tip");
        UnityHelper.FindTheChildNode(gameObject, "noStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_no");
        UnityHelper.FindTheChildNode(gameObject, "yesStr").gameObject.GetComponent<Text>().text = LauguageMgr.GetInstance().ShowText("bt_yes");
    }
	
	void Update ()
    {}
    /// <summary>
    /// 返回键执行关闭UI窗口
    /// </summary>
    public override void BackMsg()
    {
        Debug.Log("BackMsg_ExitLayer");
        // The back key reuses the No handler, so it gets the same sound and animated close; the
        // argument is not read.
        NoBtFunc(null);
    }

    private void ExitBtFunc(GameObject obj)
    {
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01,1);
        Application.Quit();
    }

    private void NoBtFunc(GameObject obj)
    {
        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);
        CloseLayer();
    }


    private void CloseLayer()
    {
        float timeTouse = gameObject.GetComponent<InOutShowAnim>().OutScene();
        // Invoke finds DelayClose by its string name, so renaming that method stops the form from
        // being removed, with no compile error.
        Invoke("DelayClose", timeTouse);
    }

    private void DelayClose()
    {
        RemoveUIForm();
    }
}
